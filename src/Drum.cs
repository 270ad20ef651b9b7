/*
 * Drum obstacle that scores when a ball hits its body or its hitbox. A direct body hit goes
 * through setHit. DrumHitbox triggers setExplosion, which scores this drum and then calls setHit
 * on every Drum found within a 4.5 radius. Both paths do nothing until isReady is set, and each
 * scoring drum deactivates itself. While the game is frozen the rigidbody is held asleep;
 * otherwise falling drums are sped up each physics step.
 */
using System.Collections.Generic;
using UnityEngine;

public class Drum : Obstacle {
    [SerializeField] private GameObject _effectNormal;
    [SerializeField] private GameObject _effectSplash;
    public bool isReady = false;

    [SerializeField] AudioClip _soundDrumHit;
    [SerializeField] AudioClip _soundDrumHitSplash;
    private bool _isHitGround = false;
    [SerializeField] AudioClip _soundDrumHitGround;

    public override void init()
    {
        base.init();
    }

    public override void reset()
    {
        base.reset();
        this.gameObject.SetActive(true);
        _isHitGround = false;
    }

    private void FixedUpdate()
    {
        // Putting the rigidbody to sleep on every step while frozen keeps the drum still; it is
        // woken again once the freeze ends.
        if (Game.Instance.isFreeze)
        {
            if (rBody.IsSleeping() == false)
            {
                rBody.Sleep();
            }
            return;
        }
        else
        {
            if(rBody.IsSleeping())
                rBody.WakeUp();
        }
        
        Vector3 _velocity = rBody.velocity;
        // Only when the drum moves both down and toward negative z does its velocity grow, by a
        // factor of 1 + dt·_extraValue per step. With dt 0.02 and _extraValue 5, that is 10% a
        // step.
        if (_velocity.z < 0 && _velocity.y < 0)
        {
            _velocity *= 1 + Time.deltaTime * _extraValue;
            rBody.velocity = _velocity;
        }
    }

    private void OnCollisionEnter(Collision collision)
    {
        if ((1 << collision.gameObject.layer & LayerMask.GetMask("Ball", "Fireball")) == 0)
        {
            // The ground sound plays on the first landing after each reset.
            if (_isHitGround == false)
            {
                _isHitGround = true;
                SoundManager.PlaySound(_soundDrumHitGround);
            }
            return;
        }
        // The isHit flag means a ball counts only on its first contact, and refillBall is called
        // for it. A ball that already touched the ground is used up without scoring.
        Ball ball = collision.gameObject.GetComponent<Ball>();
        if(ball.isHit)
            return;
        ball.isHit = true;
        ball.gameObject.SetActive(false);
        Game.Instance.ballManager.refillBall();
        if (!ball.isHitGround)
        {
            setHit(true);
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("PlayArea"))
        {
            this.gameObject.SetActive(false);
        }
    }

    public void setHit(bool isEffect)
    {
        if(isReady == false)
            return;
        if (isEffect)
        {
            GameObject effect = Instantiate(_effectNormal);
            effect.transform.position = transform.position;
            SoundManager.PlaySound(_soundDrumHit);
        }
        Game.Instance.score++;
        Game.Instance.checkGameOver();
        this.gameObject.SetActive(false);
    }

    public void setExplosion()
    {
        if(isReady == false)
            return;
        // This drum scores and deactivates before the sphere cast runs, so the cast does not find
        // it again. The splash effect still uses its position.
        setHit(false);

        GameObject effect = Instantiate(_effectSplash);
        effect.transform.position = transform.position;

        SoundManager.PlaySound(_soundDrumHitSplash);
        
        // A zero-distance sphere cast returns the colliders overlapping a 4.5-radius sphere. The
        // drums are collected first, then setHit(true) is called for each entry.
        RaycastHit[] hitList =
            Physics.SphereCastAll(transform.position, 4.5f, transform.forward, 0);
        List<Drum> drumList = new List<Drum>();
        foreach (RaycastHit hit in hitList)
        {
            Drum drum = hit.transform.GetComponent<Drum>();
            if (drum != null)
            {
                drumList.Add(drum);
            }
        }
        foreach (Drum drum in drumList)
        {
            drum.setHit(true);
        }
    }
}
