/*
 * Holds a set of Fruits children and passes its extra values to them as launch power, speed and
 * hide delay. setFruits shows at most one fruit at a time. ObstacleManager calls setFruits or
 * setBomb. A hit fruit calls setFruits(-1) to clear the selection, and each landing fruit calls
 * checkCannonType so EveryTime cannons draw a fresh random delay.
 */
using UnityEngine;

public class Cannon : Obstacle
{
    [SerializeField] private Fruits[] _fruits;

    private enum CannonType
    {
        Normal,
        NextFruits,
        EveryTime
    }

    [SerializeField] private CannonType _type;
    
    public bool _isBomb = false;
    public int _selectFruits = -1;

    public override void init()
    {
        base.init();
    }

    public override void reset()
    {
        base.reset();
        foreach (Fruits fruits in _fruits)
        {
            fruits.reset();
        }
    }

    public void setFruits(int type)
    {
        switch (type)
        {
            case 0:
                // Types 0, 1 and 2 pick index 0–1, 2–3 or 4–5, because integer Random.Range
                // excludes its upper bound. Any other type gives -1, which hides every fruit and
                // marks the cannon free for ObstacleManager.setFruits.
                _selectFruits = Random.Range(0, 2);
                break;
            case 1:
                _selectFruits = Random.Range(2, 4);
                break;
            case 2:
                _selectFruits = Random.Range(4, 6);
                break;
            default:
                _selectFruits = -1;
                break;
        }
        
        for (int i = 0; i < _fruits.Length; i++)
        {
            if (i == _selectFruits)
            {
                _fruits[i].gameObject.SetActive(true);
                // Normal cannons use _extraValue3 as a fixed delay; the other types draw a random
                // one.
                if (_type == CannonType.Normal)
                {
                    _fruits[i].setPower(_extraValue, _extraValue2, _extraValue3);
                }
                else
                {
                    _fruits[i].setPower(_extraValue, _extraValue2, getRandomHideTime());
                }
                _fruits[i].reset();
            }
            else
            {
                _fruits[i].gameObject.SetActive(false);
            }
        }
    }

    public void setBomb()
    {
        // The bomb is expected at index 0; only its power is set, and its active state is left as
        // it is.
        _fruits[0].setPower(_extraValue, _extraValue2, _extraValue3);
    }

    public void checkCannonType(Fruits fruits)
    {
        if (_type == CannonType.EveryTime)
        {
            fruits.setPower(_extraValue, _extraValue2, getRandomHideTime());
        }
    }

    float getRandomHideTime()
    {
        // The delay lies between 0.2 s and _extraValue3.
        return Random.Range(0.2f, _extraValue3);
    }
}
