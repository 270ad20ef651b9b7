/*
 * Target whose back board eases its x angle from _startAngle to _targetAngle over 0.3 s. After
 * reset it falls from 75° to 0°. A hit sets a new target, and an angle above 60° is snapped to 75°
 * and held there, adding one point when reached. A board that ends a move below 60° falls back to
 * 0. HTargetManager reads isHit to see which boards are held at 75°.
 */
using UnityEngine;

public class HTarget : MonoBehaviour {
    /// <summary>
    /// Angles are the back board's x rotation in degrees; hits are clamped to between 0 and 75.
    /// </summary>
    private float _startAngle = 75;
    private float _targetAngle = 0;
    private float _time = 0;
    private const float MOVE_TIME = 0.3f;
    private const float LIMIT_ANGLE = 60f;

    /// <summary>
    /// True while the board eases back toward 0, false while it moves to a hit's target.
    /// </summary>
    private bool _isPingPong = true;

    [SerializeField] private Mesh _smallTarget;
    [SerializeField] private MeshFilter _meshFilter;
    [SerializeField] private MeshCollider _meshCollider;
    [SerializeField] private MeshCollider _backBoard;

    [SerializeField] AudioClip _soundHitHTarget;
    
    private Rigidbody _rBody;
    protected Rigidbody rBody
    {
        get
        {
            if (_rBody == null)
            {
                _rBody = GetComponent<Rigidbody>();
            }

            return _rBody;
        }
    }

    void Start () {
        init();
    }

    public void init()
    {
        
    }

    public void reset()
    {
        rBody.isKinematic = true;
        _backBoard.transform.eulerAngles = new Vector3(75,0,0);
        _startAngle = 75;
        _targetAngle = 0;
        _time = 0;
        _isPingPong = true;
    }
    
    void Update()
    {
        Vector3 rotate = _backBoard.transform.eulerAngles;
        // Equal start and target angles mean the board is idle.
        if (_startAngle != _targetAngle)
        {
            _time += Time.deltaTime;
            if (_isPingPong)
            {
                rotate.x = Ease.In(_startAngle, _targetAngle, _time / MOVE_TIME);
                if (_time >= MOVE_TIME)
                {
                    _time = 0;
                    _isPingPong = !_isPingPong;
                    // At the end of a fall, start equals target, so the board goes idle at that
                    // angle.
                    _startAngle = _targetAngle;
                }
            }
            else
            {
                
                // Below 60° the board only bounces: it eases up to the target, then the next phase
                // drops it from there back to 0.
                if (_targetAngle < LIMIT_ANGLE)
                {
                    rotate.x = Ease.Out(_startAngle, _targetAngle, _time / MOVE_TIME);
                    if (_time >= MOVE_TIME)
                    {
                        _time = 0;
                        _isPingPong = !_isPingPong;
                        _targetAngle = 0;
                        _startAngle = rotate.x;
                    }
                }
                else
                {
                    rotate.x = Ease.In(_startAngle, _targetAngle, _time / MOVE_TIME);
                    if (_time >= MOVE_TIME)
                    {
                        _time = 0;
                        _startAngle = _targetAngle;
                        // Reaching a held angle scores one point. Start then equals target, and
                        // the idle branch does not rearm angles of 60° or more, so the board stays
                        // up.
                        Game.Instance.score++;
                    }
                }
            }

            _backBoard.transform.eulerAngles = rotate;
        }
        else
        {
            // An idle board below 60° is rearmed to fall from its current angle; at 0 this leaves
            // it idle at 0.
            if (_targetAngle < LIMIT_ANGLE)
            {
                _startAngle = _backBoard.transform.eulerAngles.x;
                _targetAngle = 0;
                _time = 0;
                _isPingPong = true;
            }
        }
    }

    void OnCollisionEnter(Collision collision)
    {
        if ((1 << collision.gameObject.layer & LayerMask.GetMask("Ball", "Fireball")) == 0)
        {
            return;
        }
        Ball ball = collision.gameObject.GetComponent<Ball>();
        int _ballLv = ball.power;
        // A ball that has already touched the ground hits with the lowest strength, 1.
        if (ball.isHitGround)
        {
            _ballLv = 1;
        }

        // Each ball counts only for its first contact with a target.
        if (ball.isHit == false)
        {
            ball.isHit = true;
        }
        else
        {
            return;
        }
        SoundManager.PlaySound(_soundHitHTarget);
        float _rotate = 0;

        // Power 1 to 5 gives 10, 15, 30, 70 or 80 degrees; any other value falls to the default
        // and counts as 10.
        switch (_ballLv)
        {
            default:
            case 1:
                _rotate += 10;
                break;
            case 2:
                _rotate += 15;
                break;
            case 3:
                _rotate += 30;
                break;
            case 4:
                _rotate += 70;
                break;
            case 5:
                _rotate += 80;
                break;
        }

        float _height = collision.transform.position.y - transform.position.y;
        float _maxHeight = _meshCollider.bounds.max.y - transform.position.y;
        // Hits at 60% of collider height or above add 20°; at 30% or above add 5°. A high power-3
        // hit gives 50°.
        if (_height >= _maxHeight * 0.6f)
        {
            _rotate += 20;
        }
        else if (_height >= _maxHeight * 0.3f)
        {
            _rotate += 5;
        }

        // A hit while the board is still moving is weakened by 10° if the board was falling, and
        // strengthened by 10° if it was still moving to an earlier hit's target.
        if (_time != 0)
        {
            if (_isPingPong)
            {
                _rotate -= 10;
            }
            else
            {
                _rotate += 10;
            }
        }

        // The new motion starts from the current angle. For example, a low power-2 hit on a board
        // falling at 20° gives 15 − 10 = 5, so the target is 25°, which bounces and then falls
        // back.
        _startAngle = _backBoard.transform.eulerAngles.x;
        _targetAngle = _startAngle + _rotate;
        _targetAngle = Mathf.Clamp(_targetAngle, 0, 75);

        _isPingPong = false;
        _time = 0;

        // Anything past 60° becomes 75°, so a power-4 hit from 0 (70°) ends held at 75°.
        if (_targetAngle > LIMIT_ANGLE)
        {
            _targetAngle = 75;
        }
    }

    public bool isHit()
    {
        // True only once the board has finished easing to 75° and stays there.
        if (_targetAngle == 75 && _startAngle == _targetAngle)
            return true;
        else
            return false;
    }

    public void setSmallTarget()
    {
        // Swaps the visible mesh and both colliders to the small mesh; reset does not undo this.
        _meshFilter.mesh = _smallTarget;
        _meshCollider.sharedMesh = _smallTarget;
        _backBoard.sharedMesh = _smallTarget;
    }
}
