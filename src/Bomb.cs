/*
 * Passes ball and fireball collisions on to the linked Parasuit's setHit. When the bomb leaves the
 * PlayArea trigger, it hides that Parasuit and asks Game to re-check game over.
 */
using UnityEngine;

public class Bomb : MonoBehaviour {
    [SerializeField] private Parasuit _parasuit;

    private void OnCollisionEnter(Collision collision)
    {
        if ((1 << collision.gameObject.layer & LayerMask.GetMask("Ball","Fireball")) == 0)
        {
            return;
        }
        _parasuit.setHit();
    }

    void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("PlayArea"))
        {
            _parasuit.gameObject.SetActive(false);
            Game.Instance.checkGameOver();
        }
    }
}
