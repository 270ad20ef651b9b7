/*
 * Deactivates the parent object when anything on the Fireball layer enters this trigger.
 */
using UnityEngine;

public class FireballTag : MonoBehaviour {

    void OnTriggerEnter(Collider other)
    {
        if ((1 << other.gameObject.layer & LayerMask.GetMask("Fireball") ) == 0) {
            return;
        }
        transform.parent.gameObject.SetActive(false);
    }
}
