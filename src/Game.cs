using System.Collections;
using UnityEngine;

/// <summary>
/// The round in play: scores, items, turns, and the check for its end.
/// </summary>
public class Game : MonoBehaviour
{
    public static Game Instance { get; private set; }

    // A turn in two player and multi lasts this long; UIIngame alerts from three quarters of it.
    private const float TURN_TIME = 10f;
    private const float FREEZE_TIME = 5f;

    public BallManager ballManager;
    public MapTool mapTool;
    public ObstacleManager obstacleManager;

    [HideInInspector] public int score = 0;
    [HideInInspector] public int enemyScore = 0;
    [HideInInspector] public float playTime = 0;
    [HideInInspector] public bool isGameOver = false;
    [HideInInspector] public bool isIngame = false;
    [HideInInspector] public bool isMyTurn = true;
    [HideInInspector] public bool isFreeze = false;
    [HideInInspector] public bool isFireball = false;

    // With isInfinityBall, balls are unlimited and mapTool._limit is the round's seconds.
    public bool isInfinityBall = false;
    public float wind = 0;
    public int missionFruitB = 0;
    public int missionFruitM = 0;
    public int missionFruitS = 0;

    private int[] _missionFruits;

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        // The mission quotas are kept for reset; the first fruits are dealt from them.
        _missionFruits = new int[] { missionFruitB, missionFruitM, missionFruitS };
        obstacleManager.setFruits();
    }

    void Update()
    {
        if (!isIngame)
        {
            return;
        }
        playTime += Time.deltaTime;
        if (isTurnMode())
        {
            if (playTime >= TURN_TIME)
            {
                nextTurn();
            }
        }
        else if (isInfinityBall && playTime >= mapTool._limit)
        {
            checkGameOver();
        }
    }

    /// <summary>
    /// Ends the round in play: lost on isGameOver, cleared when no obstacle that counts is left,
    /// lost when the balls (or, with isInfinityBall, the seconds) have run out.
    /// </summary>
    public void checkGameOver()
    {
        if (!isIngame)
        {
            return;
        }
        if (isGameOver)
        {
            endRound(false);
        }
        else if (!obstacleManager.isLeftObstacle())
        {
            endRound(true);
        }
        else if (isInfinityBall ? playTime >= mapTool._limit : !ballManager.isBallLeft())
        {
            endRound(false);
        }
    }

    void endRound(bool isClear)
    {
        isIngame = false;
        isGameOver = !isClear;
        if (GameManager.Instance.gameMode == GameManager.GameMode.CHALLENGE
            && score > PlayerInfo.Instance.challengeBestScore)
        {
            PlayerInfo.Instance.challengeBestScore = score;
        }
    }

    /// <summary>
    /// The round starts again as it began: scores, time, items, balls, obstacles and the fruits
    /// dealt anew from the mission quotas.
    /// </summary>
    public void reset()
    {
        score = 0;
        enemyScore = 0;
        playTime = 0;
        isGameOver = false;
        isIngame = true;
        isMyTurn = true;
        isFreeze = false;
        isFireball = false;
        missionFruitB = _missionFruits[0];
        missionFruitM = _missionFruits[1];
        missionFruitS = _missionFruits[2];

        ballManager.reset();
        obstacleManager.reset();
        foreach (Cannon cannon in obstacleManager.GetComponentsInChildren<Cannon>())
        {
            if (!cannon._isBomb)
            {
                cannon.setFruits(-1);
            }
        }
        obstacleManager.setFruits();
    }

    /// <summary>
    /// In two player and multi, the other side's turn starts with the turn popup.
    /// </summary>
    public void nextTurn()
    {
        if (!isIngame || !isTurnMode())
        {
            return;
        }
        isMyTurn = !isMyTurn;
        playTime = 0;
        UIManager.Instance.showPopup("TurnPopup", 0, true);
    }

    /// <summary>
    /// The next ball thrown is a fireball, until it is used up.
    /// </summary>
    public void itemFireball()
    {
        isFireball = true;
    }

    public void itemFreeze()
    {
        isFreeze = true;
        StartCoroutine(freeze());
    }

    IEnumerator freeze()
    {
        yield return new WaitForSeconds(FREEZE_TIME);
        isFreeze = false;
    }

    bool isTurnMode()
    {
        return GameManager.Instance.gameMode == GameManager.GameMode.TWO_PLAYER
            || GameManager.Instance.gameMode == GameManager.GameMode.MULTI;
    }
}
