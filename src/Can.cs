/*
 * Moves a can back and forth between its start position and its _extPos marker until a contact
 * with it ends, then stops the scripted motion. A can that leaves the PlayArea either flags game
 * over (CAN_WARNING) or counts as cleared. init and setExtraData both capture the two endpoints,
 * so the can must be placed before either runs.
 */
using UnityEngine;

public class Can : Obstacle
{
    private bool _isPingPong = false;
    private float _time = 0f;
    private bool _isHit = false;

    private Vector3 _originPos = Vector3.zero;
    private Vector3 _targetPos = Vector3.zero;

    [SerializeField] AudioClip _soundCanHit;

    public override void init()
    {
        base.init();
        _originPos = transform.position;
        _targetPos = _extPos.transform.position;
    }

    public override void reset()
    {
        base.reset();
        this.gameObject.SetActive(true);
        _isHit = false;
    }

    public void Update()
    {
        if (_isHit)
            return;
        // Equal endpoints mean no motion path was set, so the can stays still.
        if (_targetPos.Equals(_originPos))
            return;

        _time += Time.deltaTime;
        // _extraValue is the length of one leg in seconds: with 2, percent is 0.5 after 1 s and
        // the can sits halfway. Vector3.Lerp clamps percent above 1, so overshooting in a frame
        // lands exactly on the endpoint.
        float percent = _time / _extraValue;
        if (_isPingPong)
        {
            transform.position = Vector3.Lerp(_targetPos, _originPos, percent);
        }
        else
        {
            transform.position = Vector3.Lerp(_originPos, _targetPos, percent);
        }

        // At the end of a leg the direction flips and the timer restarts, so the can shuttles
        // origin, target, origin.
        if (percent >= 1)
        {
            _isPingPong = !_isPingPong;
            _time = 0;
        }
    }

    void OnCollisionEnter(Collision collision)
    {
        if ((1 << collision.gameObject.layer & LayerMask.GetMask("Ball", "Fireball")) == 0)
        {
            return;
        }
        SoundManager.PlaySound(_soundCanHit);
    }

    private void OnCollisionExit(Collision collision)
    {
        // Any contact that ends, not only a ball's, stops the shuttle motion until reset clears
        // the flag.
        _isHit = true;
    }

    void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("PlayArea"))
        {
            if (_obstacleType == ObstacleType.CAN_WARNING)
            {
                // A warning can that leaves the area sets the game-over flag before checkGameOver
                // runs.
                Game.Instance.isGameOver = true;
                this.gameObject.SetActive(false);
                Game.Instance.checkGameOver();
            }
            else
            {
                // Other cans add a point only in challenge mode.
                if (GameManager.Instance.gameMode == GameManager.GameMode.CHALLENGE)
                {
                    Game.Instance.score++;
                }
                this.gameObject.SetActive(false);
                Game.Instance.checkGameOver();
            }
        }
    }

    public override void setExtraData()
    {
        base.setExtraData();
        _originPos = transform.position;
        _targetPos = _extPos.transform.position;
    }
}
