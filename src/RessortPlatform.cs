/*
 * Fires the linked spring when a body on a playerMask layer hits this platform.
 */
using UnityEngine;

public class RessortPlatform : MonoBehaviour
{
    public Ressort ressortRoot;
    public LayerMask playerMask;

    void OnCollisionEnter(Collision other)
    {
        // ORing in the layer bit leaves the mask unchanged only when that bit is already set.
        if (playerMask == (playerMask | (1 << other.gameObject.layer)))
        {
            ressortRoot.ActivateSpring();
        }
    }
}
