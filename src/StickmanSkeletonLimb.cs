/*
 * A named stickman limb; virtual getters give its name, transform and limb type for lookup by
 * name.
 */
using UnityEngine;

public class StickmanSkeletonLimb : MonoBehaviour
{
	public string limbName;
	public PhysicsLimbType physicsLimbType;

	public virtual string GetLimbName()
	{
		return limbName;
	}

	public virtual Transform GetLimbTransform()
	{
		return transform;
	}

	public virtual PhysicsLimbType GetPhysicsLimbType()
	{
		return physicsLimbType;
	}
}
