using UnityEngine;

/// <summary>
/// Base of every obstacle that ObstacleManager places. init records the starting pose; reset puts
/// the obstacle back there, at rest.
/// </summary>
public class Obstacle : MonoBehaviour
{
    /// <summary>
    /// One value per prefab of ObstacleManager._obstacleList, in the same order.
    /// </summary>
    public enum ObstacleType
    {
        CAN,
        CAN_WARNING,
        CANNON,
        DRUM,
        HTARGET,
        PARASUIT
    }

    public ObstacleType _obstacleType;
    public GameObject _extPos;
    public float _extraValue;
    public float _extraValue2;
    public float _extraValue3;

    private Vector3 _startPos;
    private Vector3 _startAngle;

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

    void Start()
    {
        init();
    }

    public virtual void init()
    {
        savePose();
    }

    public virtual void reset()
    {
        transform.position = _startPos;
        transform.eulerAngles = _startAngle;
        if (rBody != null)
        {
            rBody.velocity = Vector3.zero;
            rBody.angularVelocity = Vector3.zero;
        }
    }

    /// <summary>
    /// After extra data moves the obstacle, where it stands now is where reset returns it.
    /// </summary>
    public virtual void setExtraData()
    {
        savePose();
    }

    void savePose()
    {
        _startPos = transform.position;
        _startAngle = transform.eulerAngles;
    }
}
