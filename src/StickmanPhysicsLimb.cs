using UnityEngine;

public class StickmanPhysicsLimb : StickmanSkeletonLimb, IDamageable
{
	public Rigidbody rb;

	void Awake()
	{
		rb = GetComponent<Rigidbody>();
	}

	/// <summary>
	/// The hit is passed on to the stickman (player or enemy) this limb belongs to.
	/// </summary>
	public void GetBulletDamage(BulletDamageArgs args)
	{
		StickmanPlayer player = transform.GetComponentInParentRecursively<StickmanPlayer>();
		if (player != null)
		{
			player.GetBulletDamage(args);
			return;
		}
		StickmanEnemy enemy = transform.GetComponentInParentRecursively<StickmanEnemy>();
		if (enemy != null)
			enemy.GetBulletDamage(args);
	}
}
