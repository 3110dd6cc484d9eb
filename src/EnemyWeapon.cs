/*
 * Holds an enemy weapon's scene references and shooting settings (range, recoil, shot force, angle
 * threshold, trail time); it declares no methods of its own.
 */
using UnityEngine;

public class EnemyWeapon : WeaponBase
{
	public Transform shootPoint;
	public WeaponIK weaponIK;
	public Rigidbody rb;
	public LayerMask shootLayerMask;
	public float maxShootRadius = 10;
	public float recoilForce = 50;
	public float shotForce = 200;
	public float minShotAngleThreshold = 15;
	public float shotTrailTime = 0.5f;
	protected Coroutine bullletLineCoroutine;
}
