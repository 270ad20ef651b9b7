using UnityEngine;

/// <summary>
/// Two balls take turns: one waits at the throw point until throwBall launches it; once it is used
/// up, refillBall readies the other.
/// </summary>
public class BallManager : MonoBehaviour
{
    [SerializeField] private Ball[] _balls;
    [SerializeField] private GameObject[] _fireballEffects;

    [HideInInspector] public int throwBallCount = 0;

    private int _index = 0;
    private bool _isInPlay = false;
    private Vector3 _readyPos;

    void Start()
    {
        _readyPos = _balls[0].transform.position;
        reset();
    }

    public void reset()
    {
        throwBallCount = 0;
        _isInPlay = false;
        _index = 0;
        _balls[1].gameObject.SetActive(false);
        setFireballEffect(0, false);
        setFireballEffect(1, false);
        ready(_balls[0]);
    }

    /// <summary>
    /// Launches the ready ball with velocity direction × speed. While Game.isFireball it flies on
    /// the "Fireball" layer with its fire effect.
    /// </summary>
    public void throwBall(Vector3 direction, int speed, int power)
    {
        Ball ball = _balls[_index];
        ready(ball);
        ball.isHit = false;
        ball.isHitGround = false;
        ball.power = power;
        ball.gameObject.layer = LayerMask.NameToLayer(Game.Instance.isFireball ? "Fireball" : "Ball");
        setFireballEffect(_index, Game.Instance.isFireball);

        Rigidbody rBody = ball.GetComponent<Rigidbody>();
        rBody.isKinematic = false;
        rBody.velocity = direction * speed;

        throwBallCount++;
        _isInPlay = true;
    }

    /// <summary>
    /// The ball in play is used up (a fireball burns out with it): the other ball is made ready,
    /// the round is checked for its end, and in turn modes the turn passes.
    /// </summary>
    public void refillBall()
    {
        _isInPlay = false;
        if (_balls[_index].gameObject.layer == LayerMask.NameToLayer("Fireball"))
        {
            Game.Instance.isFireball = false;
        }
        setFireballEffect(_index, false);

        _index = 1 - _index;
        ready(_balls[_index]);

        Game.Instance.checkGameOver();
        Game.Instance.nextTurn();
    }

    /// <summary>
    /// True while a ball is in play or the map's limit allows another throw.
    /// </summary>
    public bool isBallLeft()
    {
        return _isInPlay || throwBallCount < Game.Instance.mapTool._limit;
    }

    public void setFireballEffect(int index, bool isOn)
    {
        _fireballEffects[index].SetActive(isOn);
    }

    void ready(Ball ball)
    {
        ball.gameObject.SetActive(true);
        ball.transform.position = _readyPos;
        Rigidbody rBody = ball.GetComponent<Rigidbody>();
        rBody.velocity = Vector3.zero;
        rBody.isKinematic = true;
    }
}
