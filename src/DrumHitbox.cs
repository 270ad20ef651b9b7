/*
 * Trigger hitbox for a Drum. A ball or fireball entering it is used up as with a direct body hit,
 * and, unless the ball already touched the ground, it sets off the drum's explosion.
 */
using UnityEngine;

public class DrumHitbox : MonoBehaviour {
    [SerializeField] private Drum _drum;

    private void OnCollisionEnter(Collision collision)
    {
    }

    private void OnTriggerEnter(Collider other)
    {
        if ((1 << other.gameObject.layer & LayerMask.GetMask("Ball", "Fireball")) == 0)
        {
            return;
        }

        Ball ball = other.gameObject.GetComponent<Ball>();
        if(ball.isHit)
            return;
        ball.isHit = true;
        ball.gameObject.SetActive(false);
        Game.Instance.ballManager.refillBall();
        if (!ball.isHitGround)
        {
            _drum.setExplosion();
        }
    }
}
