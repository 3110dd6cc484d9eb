using UnityEngine;

/// <summary>
/// Turns the weapon's x axis toward the current target by at most followRotation degrees per second.
/// </summary>
public class WeaponIK : MonoBehaviour
{
	public WeaponIKTarget currentIKTarget = new WeaponIKTarget();
	public float followRotation = 180;

	public Vector3 GetTargetDirection()
	{
		return (currentIKTarget.target.position - transform.position).normalized;
	}

	void Update()
	{
		if (!currentIKTarget.target)
			return;
		float angle = Mathf.MoveTowardsAngle(transform.rotation.eulerAngles.z, PhysicsUtils.GetSignedAngle(GetTargetDirection()), followRotation * Time.deltaTime);
		transform.rotation = Quaternion.Euler(0, 0, angle);
	}
}
