/*
 * Object fired straight up from its Cannon. It waits _hide seconds, snaps to the cannon's local
 * origin and launches with upward speed _power, then is slowed by an extra pull each physics step.
 * When it drops below the origin, it stops and waits again. A non-bomb fruit hit by a ball or
 * fireball makes its cannon drop the selection and makes ObstacleManager refill the free cannons.
 */
using UnityEngine;

public class Fruits : MonoBehaviour
{
    private bool _isWait = false;
    private float _time = 0;
    private float _power = 0;
    private float _speed = 2;
    private float _hide = 0;

    [SerializeField] private Cannon _cannon;
    public bool isBomb = false;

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

    [SerializeField] GameObject _effectFruits;
    
    [SerializeField] AudioClip _soundCannonHit;
    [SerializeField] AudioClip _soundFruitHit;
    [SerializeField] AudioClip _soundCannonFire;
    [SerializeField] AudioClip _soundFruitFire;

    public void init()
    {
        _isWait = true;
        _time = 0;
        // Unlike reset, init does not move the object back to the cannon's origin; it only clears
        // the timer and motion.
        rBody.velocity = Vector3.zero;
        rBody.angularVelocity = Vector3.zero;
    }

    public void reset()
    {
        _isWait = true;
        _time = 0;
        transform.localPosition = Vector3.zero;
        transform.localEulerAngles = Vector3.zero;
        rBody.velocity = Vector3.zero;
        rBody.angularVelocity = Vector3.zero;
    }

    private void FixedUpdate()
    {
        if (_isWait)
        {
            _time += Time.deltaTime;
            // A _hide of 0 fires on the first physics step.
            if (_time >= _hide)
            {
                _isWait = false;
                transform.localPosition = Vector3.zero;
                rBody.velocity = new Vector3(0, _power, 0);
                if (isBomb)
                {
                    SoundManager.PlaySound(_soundCannonFire);
                }
                else
                {
                    SoundManager.PlaySound(_soundFruitFire);
                }
            }

            return;
        }

        Vector3 _velocity = rBody.velocity;
        // Each step removes _power·_speed·dt of upward speed, and setPower already multiplied
        // _power by speed. With power 3 and speed 2, the launch is 6 and it loses 12 per second,
        // so it peaks after 0.5 s, leaving aside any rigidbody gravity.
        _velocity.y -= _power * Time.deltaTime * _speed;
        rBody.velocity = _velocity;
        // Falling half a unit below the cannon origin ends the flight, and the cannon may then
        // draw a new delay.
        if (transform.localPosition.y < -0.5f)
        {
            rBody.velocity = Vector3.zero;
            _isWait = true;
            _time = 0;
            _cannon.checkCannonType(this);
        }
    }

    private void OnCollisionEnter(Collision collision)
    {
        if ((1 << collision.gameObject.layer & LayerMask.GetMask("Ball", "Fireball")) == 0)
        {
            return;
        }

        if (isBomb)
        {
            SoundManager.PlaySound(_soundCannonHit);
        }
        else
        {
            SoundManager.PlaySound(_soundFruitHit);
            Instantiate(_effectFruits, transform.position, transform.rotation);
            // Clearing the selection to -1 first lets ObstacleManager.setFruits treat this cannon
            // as free and refill it at once.
            _cannon.setFruits(-1);
            Game.Instance.obstacleManager.setFruits();
        }
    }

    public void setPower(float power, float speed, float hide)
    {
        _speed = speed;
        _power = power * speed;
        _hide = hide;
        
    }
}
