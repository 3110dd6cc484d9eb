/*
 * Carries one bullet hit's direction, damage amount and raycast data.
 */
using UnityEngine;

public class BulletDamageArgs
{
	public Vector3 bulletDirection;
	public float damage;
	public RaycastHit hitInfo;
}
