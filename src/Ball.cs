using UnityEngine;

/// <summary>
/// A thrown ball. isHit makes it count once; isHitGround marks a ball that touched the ground, so
/// it scores less or nothing. BallManager throws it and readies it again.
/// </summary>
public class Ball : MonoBehaviour
{
    public bool isHit = false;
    public bool isHitGround = false;
    public int power = 1;

    private void FixedUpdate()
    {
        // While flying, the wind pushes the ball sideways; a fireball or freeze turns it off.
        Rigidbody rBody = GetComponent<Rigidbody>();
        if (rBody.isKinematic || Game.Instance.isFireball || Game.Instance.isFreeze)
        {
            return;
        }
        Vector3 _velocity = rBody.velocity;
        _velocity.x += Game.Instance.wind * Time.deltaTime;
        rBody.velocity = _velocity;
    }

    private void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.CompareTag("Ground"))
        {
            isHitGround = true;
        }
    }

    void OnTriggerExit(Collider other)
    {
        // Leaving the play area uses the ball up.
        if (other.CompareTag("PlayArea"))
        {
            this.gameObject.SetActive(false);
            Game.Instance.ballManager.refillBall();
        }
    }
}
