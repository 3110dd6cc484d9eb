using UnityEngine;

public class StickmanEnemy : MonoBehaviour
{
	public StickmanPhysicsAnimation physicsAnimation;
	public EnemyWeapon weapon;
	public float health = 100;
	public bool dead;

	void Update()
	{
		StickmanPlayer player = StickmanPlayer.instance;
		if (dead || player == null)
			return;
		// Aims at the player's spine1 limb; the weapon itself drops shots that are off target or out of range.
		weapon.weaponIK.currentIKTarget.target = StickmanSkeletonUtils.GetPhysicsLimb(player.physicsAnimationController.physicsController.physicsLimbs, "spine1").GetLimbTransform();
		weapon.ShootInput();
	}

	public void GetBulletDamage(BulletDamageArgs args)
	{
		if (dead)
			return;
		health -= args.damage;
		if (health <= 0)
		{
			dead = true;
			CameraFollow.instance.TempFollowEnemyDeath(this);
			GameControllerBase.instance.OnEnemyDeath(this);
		}
	}
}
