using UnityEngine;

public static class PhysicsUtils
{
	/// <summary>
	/// Angle in degrees from the x axis, -180..180, counter-clockwise positive.
	/// </summary>
	public static float GetSignedAngle(Vector2 direction)
	{
		return Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;
	}
}
