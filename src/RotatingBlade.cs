/*
 * Rotates each razor rigidbody about z at rotationSpeed degrees per second while in use, and
 * StartUse and StopUse toggle that state. Awake turns off collisions between every pair of the
 * blade's own razor colliders.
 */
using UnityEngine;

public class RotatingBlade : MonoBehaviour, IMapElement
{
    public Collider[] razorsColliders;
    public Rigidbody[] razorsRb;
    public float rotationSpeed;
    bool isUsed;
    public bool IsUsed()
    {
        return isUsed;
    }
    public void StartUse()
    {
        isUsed = true;
    }
    public void StopUse()
    {
        isUsed = false;
    }
    void Awake()
    {
        for (int i = 0; i<razorsColliders.Length; i++)
        {
            for (int j = 0; j < razorsColliders.Length; j++)
            {
                Physics.IgnoreCollision(razorsColliders[i], razorsColliders[j], true);
            }
        }
    }

    void FixedUpdate()
    {
        if (isUsed)
        {
            for (int i = 0; i < razorsRb.Length; i++)
            {
                // The x and y angles are forced to 0. At speed 90 and a 0.02 s step, each call
                // adds 1.8 degrees.
                razorsRb[i].MoveRotation(Quaternion.Euler(0, 0, razorsRb[i].rotation.eulerAngles.z + (rotationSpeed) * Time.fixedDeltaTime));
            }
        }
    }
}
