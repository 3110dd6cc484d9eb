/*
 * Tests for weapons, bullet damage and the camera on the Killer_0 and Parkour_0 levels, plus
 * floating notifications built from prefabs at runtime. Gun loads Killer_0, moves the leftmost
 * enemy to a chosen x and activates the player's weapon, so each shot starts from a known
 * distance. Enemies are sorted by x, so index 0 is the leftmost. Engine.Step and Engine.Run
 * advance time so tracers, cooldowns, reloads and camera moves can play out.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class WeaponTests : GameTest
{
	class OneShotGun : WeaponBase
	{
		/// <summary>
		/// The ammo module is set in Awake, so it exists before the first ShootInput.
		/// </summary>
		void Awake() => _ammoSupplyModule = new LimitedAmmoSupplyModule(1, 1);
	}

	/// <summary>
	/// Vector equality within 0.001 in magnitude; the message shows both values.
	/// </summary>
	static void Near(Vector3 a, Vector3 b) => Assert.True((a - b).magnitude < 1e-3f, a + " != " + b);
	static StickmanEnemy[] Enemies() => Object.FindObjectsOfType<StickmanEnemy>().OrderBy(e => e.transform.position.x).ToArray();
	static Transform Limb(StickmanPhysicsAnimation pa, string n) => StickmanSkeletonUtils.GetPhysicsLimb(pa.physicsController.physicsLimbs, n).transform;
	static PlayerWeapon Gun(float enemyX)
	{
		Load("Killer_0");
		// The enemy's x sets the case: 5 is a hit, 50 a miss, 0.5 overlaps the muzzle.
		Enemies()[0].transform.position = new Vector3(enemyX, 0, 0);
		var w = StickmanPlayer.instance.playerWeaponSystem.playerWeapon;
		w.gameObject.SetActive(true);
		return w;
	}

	[Fact]
	public void PlayerWeaponHitsEnemyWithTracerAndImpact()
	{
		Gun(5);
		var enemy = Enemies()[0];
		StickmanPlayer.instance.playerWeaponSystem.ActivatePlayerWeapon();
		Engine.Step();
		var w = StickmanPlayer.instance.playerWeaponSystem.playerWeapon;
		Assert.True(enemy.dead);
		Assert.True(Limb(enemy.physicsAnimation, "spine2").GetComponent<Rigidbody>().velocity.x > 0);
		// The impact lands at x 4.9, 0.1 short of the enemy at 5, at height 0.6.
		Assert.Equal(new Vector3(4.9f, 0.6f, 0), Object.FindObjectOfType<BulletImpactParticle>().transform.position);
		Assert.True(w.bulletLine.gameObject.activeSelf);
		Engine.Run(0.3f);
		// After 0.3 s the tracer's start has moved toward the impact but not past it, while its
		// end stays on the impact.
		Assert.InRange(w.bulletLine.GetPosition(0).x, 0.6f, 4.9f);
		Assert.Equal(4.9f, w.bulletLine.GetPosition(1).x, 3);
	}

	[Fact]
	public void WeaponPutAwayMidTracerDrawsAgainWhenOut()
	{
		var w = Gun(5);
		var ws = StickmanPlayer.instance.playerWeaponSystem;
		ws.ActivatePlayerWeapon();
		Engine.Run(0.2f);
		// Putting the weapon away mid-tracer hides the line; with the enemy then out of range, the
		// next activation draws a full 10-unit miss tracer.
		ws.DeactivatePlayerWeapon();
		Assert.False(w.bulletLine.gameObject.activeSelf);
		Enemies()[0].transform.position = new Vector3(50, 0, 0);
		Engine.Run(2f);
		ws.ActivatePlayerWeapon();
		Engine.Step();
		Assert.True(w.bulletLine.gameObject.activeSelf);
		Near(w.shootPoint.position + Vector3.right * 10, w.bulletLine.GetPosition(1));
		ws.DeactivatePlayerWeapon();
		w.gameObject.SetActive(true);
		w.ShootInput();
		// 2.6 s after a fresh shot the tracer is hidden again.
		Engine.Run(2.6f);
		Assert.False(w.bulletLine.gameObject.activeSelf);
	}

	[Fact]
	public void PlayerWeaponCooldownAndMiss()
	{
		var w = Gun(50);
		Assert.True(w.ShootInput());
		// A second shot right away is refused; after 0.51 s the cooldown has passed and it fires.
		Assert.False(w.ShootInput());
		Engine.Run(0.51f);
		Assert.True(w.ShootInput());
		Near(w.shootPoint.position + Vector3.right * 10, w.bulletLine.GetPosition(1));
		Engine.Run(2.6f);
		Assert.False(w.bulletLine.gameObject.activeSelf);
	}

	/// <summary>
	/// A hit adds 4 to the spine's x velocity only below 15: 14.9 becomes 18.9 while 15 stays 15.
	/// Each shot costs 200 health, 1000 to 800.
	/// </summary>
	[Theory]
	[InlineData(15, 15)]
	[InlineData(14.9f, 18.9f)]
	public void HitBodyPushedOnlyBelowVelocityCap(float speed, float after)
	{
		var w = Gun(5);
		var enemy = Enemies()[0];
		enemy.health = 1000;
		var rb = Limb(enemy.physicsAnimation, "spine2").GetComponent<Rigidbody>();
		rb.velocity = new Vector3(speed, 0, 0);
		w.ShootInput();
		Assert.Equal(after, rb.velocity.x, 3);
		Assert.Equal(800, enemy.health);
	}

	[Fact]
	public void MuzzleOverlapDamages()
	{
		var w = Gun(0.5f);
		Enemies()[0].health = 1000;
		// With the enemy 0.5 away the muzzle overlaps it, and the shot still deals 200.
		w.ShootInput();
		Assert.Equal(800, Enemies()[0].health);
	}

	[Fact]
	public void LimitedAmmoReloadsThenFires()
	{
		var w = new GameObject("gun").AddComponent<OneShotGun>();
		// Fires once; after 0.6 s the next input starts a reload and returns false, the next is
		// refused too, and the third fires.
		Assert.True(w.ShootInput());
		Engine.Run(0.6f);
		Assert.False(w.ShootInput());
		Assert.Equal(WeaponState.reloading, w.weaponState);
		Assert.False(w.ShootInput());
		Assert.True(w.ShootInput());
	}

	[Fact]
	public void BrokenJointBreaksWeapon()
	{
		var w = Gun(5);
		// Sends the joint-break message by hand; a second later the weapon reports broken and
		// refuses to shoot.
		w.SendMessage("OnJointBreak", 100f);
		Engine.Run(1);
		Assert.False(w.ShootInput());
		Assert.Equal(WeaponState.broken, w.weaponState);
	}

	[Fact]
	public void EnemyShootsPlayerInRange()
	{
		Load("Killer_0");
		var player = StickmanPlayer.instance;
		// At x 10 the player is shot within 3 s: health drops below 100 and some body rigidbody is
		// pushed left.
		player.transform.position = new Vector3(10, 0, 0);
		Engine.Run(3);
		Assert.True(player.health < 100);
		Assert.Contains(player.GetComponentsInChildren<Rigidbody>(), r => r.velocity.x < 0);
	}

	[Theory]
	[InlineData(5, 5, false)]
	[InlineData(11, 0, false)]
	[InlineData(5, 0, true)]
	public void ShotgunDropsUnalignedOrFarShots(float dx, float dy, bool fired)
	{
		Load("Killer_0");
		var enemy = Enemies()[0];
		enemy.dead = true;
		var gun = (EnemyShotgun)enemy.weapon;
		gun.transform.rotation = Quaternion.identity;
		gun.weaponIK.currentIKTarget.target = new GameObject("t").transform;
		// Target offset picks the case: (5,5) is off the gun's line, (11,0) too far, (5,0) in line
		// and near; all end in cooldown, but only the last recoils the gun left and shows tracers.
		gun.weaponIK.currentIKTarget.target.position = gun.shootPoint.position + new Vector3(dx, dy, 0);
		gun.Shoot();
		Assert.Equal(WeaponState.cooldown, gun.weaponState);
		Assert.Equal(fired, gun.rb.velocity.x < 0);
		Assert.Equal(fired, gun.lineRenderes[0].gameObject.activeSelf);
		if (!fired)
			return;
		// Four pellet tracers spread 5 degrees apart, -7.5 to 7.5, all hidden after 5 s.
		var angles = gun.lineRenderes.Select(l => PhysicsUtils.GetSignedAngle(l.GetPosition(1) - l.GetPosition(0)));
		Assert.Equal(new[] { -7.5f, -2.5f, 2.5f, 7.5f }, angles.Select(a => (float)System.Math.Round(a, 3)));
		Engine.Run(5);
		Assert.All(gun.lineRenderes, l => Assert.False(l.gameObject.activeSelf));
	}

	[Theory]
	[InlineData(0, true)]
	[InlineData(1, false)]
	public void EnemyDeathCountsAndZoomsWhenNear(int index, bool zoom)
	{
		Load("Killer_0");
		var enemy = Enemies()[index];
		var limb = Limb(enemy.physicsAnimation, "head").GetComponent<StickmanPhysicsLimb>();
		// 60 damage leaves 40, so enemies start at 100; the second hit kills, the counter reads
		// 1/2, and only index 0 starts the camera's temp follow and slow time.
		limb.GetBulletDamage(new BulletDamageArgs { damage = 60 });
		Assert.Equal(40, enemy.health);
		limb.GetBulletDamage(new BulletDamageArgs { damage = 60 });
		Assert.Equal("1/2", CanvasManager.instance.inGameCanvasController.enemiesCountText.text);
		Assert.Equal(!zoom, CameraFollow.instance.TempCoroutineStoped());
		Engine.Run(0.3f);
		Assert.Equal(zoom, Time.timeScale < 1);
	}

	[Theory]
	[InlineData(0, 80)]
	[InlineData(0.5f, 90)]
	public void PlayerBulletDamageAndDeath(float protection, float health)
	{
		Load("Killer_0");
		var player = StickmanPlayer.instance;
		player.bulletDamageOutfitProtectionPercent = protection;
		var limb = Limb(player.physicsAnimationController, "head").GetComponent<StickmanPhysicsLimb>();
		// 200 damage costs 20 health, or 10 at 50% protection: a tenth of the damage times (1 -
		// protection), e.g. 200 x 0.1 x 0.5 = 10. The 2000 hit kills, and the camera then follows
		// spine1.
		limb.GetBulletDamage(new BulletDamageArgs { damage = 200 });
		Assert.Equal(health, player.health, 3);
		limb.GetBulletDamage(new BulletDamageArgs { damage = 2000 });
		Assert.Same(Limb(player.physicsAnimationController, "spine1"), CameraFollow.instance.currentRunningSettings.target);
	}

	[Theory]
	[InlineData(false, false, 10, 4)]
	[InlineData(true, false, 0, 4)]
	[InlineData(false, true, 10, 0)]
	public void CameraFollowsTargetKeepingLockedAxes(bool lockX, bool lockY, float x, float y)
	{
		Load("Parkour_0");
		var f = CameraFollow.instance;
		f.lockX = lockX;
		f.lockY = lockY;
		StickmanPlayer.instance.transform.position = new Vector3(10, 3, 0);
		Engine.Step();
		// After one step the camera x is at most 10 x 7/60, about 1.167, so it eases rather than
		// snaps; after 3 s it settles at (10,4,-10), and a locked axis stays at 0.
		Assert.True(f.transform.position.x < 10 * 7 / 60f + 0.001f);
		Engine.Run(3);
		Near(new Vector3(x, y, -10), f.transform.position);
	}

	[Fact]
	public void ParalaxGeneratedAndMovesOppositeToCamera()
	{
		var prefab = GameObject.CreatePrefab("Cam");
		prefab.AddComponent<Camera>();
		var f = prefab.AddComponent<CameraFollow>();
		f.paralaxItemPrefab = GameObject.CreatePrefab("Item").AddComponent<SpriteRenderer>().transform;
		f.paralaxItemsHolder = new GameObject("Holder").transform;
		// Layers of 3 and 2 items give five children; with motion 0.5 and 1, a 10-unit camera move
		// shifts them by -5 and -10.
		f.paralaxLayers = new[] { new ParalaxLayer { motion = 0.5f, itemsCount = 3 }, new ParalaxLayer { motion = 1, itemsCount = 2 } };
		f.paralaxItemsSizeCurve = new AnimationCurve(new Keyframe(0, 1));
		// Instantiating the prepared prefab creates the live camera, which fills the holder with
		// items.
		var cam = Object.Instantiate(f);
		Assert.Equal(5, cam.paralaxItemsHolder.childCount);
		var items = cam.paralaxLayers.SelectMany(l => l.items).ToArray();
		var start = items.Select(i => i.position.x).ToArray();
		cam.target = new GameObject("Target").transform;
		cam.target.position = new Vector3(10, 0, 0);
		Engine.Run(3);
		Assert.Equal(-5, items[0].position.x - start[0], 2);
		Assert.Equal(-10, items[4].position.x - start[4], 2);
	}

	[Fact]
	public void RunStartZoomsOutAndBack()
	{
		Load("Parkour_0");
		var cam = CameraFollow.instance;
		CanvasManager.instance.inGameCanvasController.runStartButton.HandleClick();
		// Within 1.6 s the run start zooms out to size 10 with camera x at 5.73; after 3 more
		// seconds it is back at 5 and the temp coroutine has stopped.
		Engine.Run(1.6f);
		Assert.Equal(10, cam.cam.orthographicSize);
		Assert.Equal(5.73f, cam.transform.position.x, 3);
		Engine.Run(3);
		Assert.Equal(5, cam.cam.orthographicSize);
		Assert.True(cam.TempCoroutineStoped());
	}

	[Fact]
	public void TempFollowDropsSecondAndTakesNewTarget()
	{
		Load("Parkour_0");
		var cam = CameraFollow.instance;
		var a = new TempFollowSettings { target = cam.target, targetCamSize = 2, inTransitionTime = 1, followTime = 1, outTransitionTime = 1 };
		cam.TempFollow(a);
		// A second TempFollow during a running one is dropped, so the first settings stay current.
		cam.TempFollow(new TempFollowSettings());
		Assert.Same(a, cam.currentRunningSettings);
		var t = new GameObject("T").transform;
		t.position = new Vector3(-7, 2, 0);
		// A new target set during the temp follow is taken up: at 1.5 s the camera is over (-7,2)
		// at size 2.
		cam.SetCameraTarget(t);
		Engine.Run(1.5f);
		Near(new Vector3(-7, 2, -10), cam.transform.position);
		Assert.Equal(2, cam.cam.orthographicSize);
	}

	/// <summary>
	/// Builds a notification prefab with icon and line children whose alpha falls linearly from 1
	/// to 0 over time seconds, then instantiates it with a target at the given position.
	/// </summary>
	static FloatingInGameNotification Note(Vector3 target, bool follow = false, float time = 5)
	{
		var n = GameObject.CreatePrefab("Note").AddComponent<FloatingInGameNotification>();
		n.icon = Scenes.Go("Icon", n.gameObject, typeof(SpriteRenderer)).transform;
		n.line = Scenes.Go("Line", n.gameObject, typeof(SpriteRenderer)).transform;
		n.lineSr = n.line.GetComponent<SpriteRenderer>();
		n.alphaCurve = new AnimationCurve(new Keyframe(0, 1), new Keyframe(1, 0));
		n.alphaCurveTime = time;
		n.enableFollowingTarget = follow;
		n = Object.Instantiate(n);
		n.target = new GameObject("T").transform;
		n.target.position = target;
		return n;
	}

	[Fact]
	public void NotificationFadesAndDestroysItself()
	{
		var n = Note(Vector3.right, time: 0.5f);
		Engine.Run(0.25f);
		// Halfway through a 0.5 s curve alpha is about 0.5; by 0.55 s the object has destroyed
		// itself, which == null reports.
		Assert.Equal(0.5f, n.icon.GetComponent<SpriteRenderer>().color.a, 1);
		Engine.Run(0.3f);
		Assert.True(n == null);
	}

	[Theory]
	[InlineData(FloatingInGameNotification.TargetRelativeOffset.world, 3, 0)]
	[InlineData(FloatingInGameNotification.TargetRelativeOffset.local, 2, 1)]
	public void NotificationLineReachesTargetOffset(FloatingInGameNotification.TargetRelativeOffset type, float x, float y)
	{
		var n = Note(new Vector3(2, 0, 0));
		// Target at (2,0) rotated 90 degrees: a world offset right ends the line at (3,0), while a
		// local one turns into up and ends at (2,1).
		n.target.rotation = Quaternion.Euler(0, 0, 90);
		n.offsetType = type;
		n.lineTargetOffset = Vector3.right;
		Engine.Step();
		var end = new Vector3(x, y, 0);
		// The line runs from the origin to that end: the sprite height equals its length, its
		// centre is at half and its up axis points along it.
		Assert.Equal(end.magnitude, n.lineSr.size.y, 3);
		Near(end / 2, n.line.position);
		Near(end.normalized, n.line.up);
	}

	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void NotificationFollowsOrDiesWhenTargetFar(bool follow)
	{
		// Target 10 away: after 2 s a following notification is still alive with its icon near x
		// 7, and a non-following one has destroyed itself.
		var n = Note(new Vector3(10, 0, 0), follow);
		Engine.Run(2);
		Assert.Equal(follow, n != null);
		if (follow)
			Assert.Equal(7, n.icon.position.x, 1);
	}
}
