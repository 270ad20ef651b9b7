/*
 * Owns the obstacles under this object. It collects the Obstacle children present at Start and
 * instantiates new ones from the prefab list. It resets them all and reports whether any scoring
 * target is left for the current game type. It also assigns a fruit or a bomb to each free cannon,
 * taking fruit types from Game's mission counters in the order missionFruitB, missionFruitM,
 * missionFruitS.
 */
using System.Collections.Generic;
using UnityEngine;

public class ObstacleManager : MonoBehaviour {
    [SerializeField] private GameObject[] _obstacleList;

    [HideInInspector] public List<Obstacle> _obstacles = new List<Obstacle>();

    void Start () {
        // Only obstacles present at Start are listed here; createObstacle adds the later ones.
        Obstacle[] list = transform.GetComponentsInChildren<Obstacle>();
        for (int i = 0; i < list.Length; i++)
        {
            _obstacles.Add(list[i]);
        }
    }

    public void reset()
    {
        foreach (Obstacle obstacle in _obstacles)
        {
            obstacle.reset();
        }
    }

    public bool isLeftObstacle()
    {
        // Game types other than CAN and FRUITS fall through the default label into the can check.
        bool isLeft = false;
        switch (GameManager.Instance.gameType)
        {
            case GameManager.GameType.CAN:
            default:
                Can[] canList = gameObject.GetComponentsInChildren<Can>();
                foreach (Can can in canList)
                {
                    if (can.gameObject.activeSelf)
                    {
                        // Active warning cans do not count as remaining; any other active can
                        // does.
                        if (can._obstacleType == Obstacle.ObstacleType.CAN_WARNING)
                            continue;
                        isLeft = true;
                        break;
                    }
                }

                break;
            case GameManager.GameType.FRUITS:
                Fruits[] fruitsList = gameObject.GetComponentsInChildren<Fruits>();
                foreach (Fruits fruits in fruitsList)
                {
                    if (fruits.gameObject.activeSelf)
                    {
                        // Bombs never count as remaining fruit.
                        if (fruits.isBomb == false)
                        {
                            isLeft = true;
                        }
                    }
                }

                break;
        }

        return isLeft;
    }

    public int getLeftFruitsCount()
    {
        int count = 0;
        Fruits[] fruitsList = gameObject.GetComponentsInChildren<Fruits>();
        foreach (Fruits fruits in fruitsList)
        {
            if (fruits.gameObject.activeSelf)
            {
                if (fruits.isBomb == false)
                {
                    count++;
                }
            }
        }

        return count;
    }

    public GameObject createObstacle(Obstacle.ObstacleType type
        , Vector3 pos
        , Vector3 rotate
        , Vector3 scale
        , Vector3 extPos
        , float extValue
        , float extValue2
        , float extValue3)
    {
        // The prefab index is the numeric value of the ObstacleType, so _obstacleList must follow
        // the enum order.
        GameObject obstacle = Instantiate(_obstacleList[(int)type]
            ,pos
            , Quaternion.Euler(rotate)
            , transform);
        obstacle.transform.localScale = scale;
        // These values are written after Instantiate, so code run during Awake sees the prefab
        // defaults. Can, for example, reads _extPos only in init or setExtraData, which must run
        // after this.
        obstacle.GetComponent<Obstacle>()._extPos.transform.position = extPos;
        obstacle.GetComponent<Obstacle>()._extraValue = extValue;
        obstacle.GetComponent<Obstacle>()._extraValue2 = extValue2;
        obstacle.GetComponent<Obstacle>()._extraValue3 = extValue3;
        _obstacles.Add(obstacle.GetComponent<Obstacle>());

        return obstacle;
    }

    public void setFruits()
    {
        Cannon[] cannonList = GetComponentsInChildren<Cannon>();
        Debug.Log("child : "+transform.childCount);
        foreach (Cannon cannon in cannonList)
        {
            // Cannons with a disabled component or still holding a fruit are skipped.
            if(cannon.enabled == false)
                continue;
            if(cannon._selectFruits != -1)
                continue;
            // Bomb cannons only get their power set; the others draw the next fruit type from the
            // mission counters.
            if (cannon._isBomb)
            {
                cannon.setBomb();
            }
            else
            {
                cannon.setFruits(getFruitsType());
            }
        }
    }

    int getFruitsType()
    {
        // Each call spends one unit of the first non-zero counter, so with B=0 and M=2 it returns
        // 1 and leaves M=1. When all counters are zero it returns -1, which leaves the cannon
        // empty and still free on the next call.
        if (Game.Instance.missionFruitB > 0)
        {
            Game.Instance.missionFruitB--;
            return 0;
        }
        else if (Game.Instance.missionFruitM > 0)
        {
            Game.Instance.missionFruitM--;
            return 1;
        }
        else if (Game.Instance.missionFruitS > 0)
        {
            Game.Instance.missionFruitS--;
            return 2;
        }
        else
        {
            return -1;
        }
    }

    public void setRTargetSize()
    {
        
    }
}
