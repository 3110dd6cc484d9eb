/*
 * The player stickman. Start records every child transform and subscribes to three input events. A
 * run start begins the motion with the running animation; a jump start begins the motion and jumps
 * at once; a run-jump jumps once the motion has begun. Each is accepted once per life. The jump
 * fires on_start_gameplay, which starts the map elements. LevelReset undoes one life: it restores
 * health and the recorded transforms, stops every rigidbody, resets the animation model and puts
 * the weapon away.
 */
using UnityEngine;

public class StickmanPlayer : MonoBehaviour
{
	public static StickmanPlayer instance;
	public StickmanMotionStartType motionStartType;
	public PlayerWeaponSystem playerWeaponSystem;
	public float playerWeaponUseDelay = 2f;
	public StickmanPhysicsAnimation physicsAnimationController;
	public StickmanEquipmentHolder equipmentHolder;
	public float collisionDamageOutfitProtectionPercent;
	/// <summary>
	/// Used as a fraction: 0.25 takes a quarter off every bullet hit.
	/// </summary>
	public float bulletDamageOutfitProtectionPercent;
	/// <summary>
	/// Used as a fraction: 0.5 makes the turning torque 1.5 times as strong.
	/// </summary>
	public float agilityPercent;
	public float health = 100f;
	public float maxHealth = 100f;
	// A bullet's damage (its shot force, 200 by default) is divided by this.
	public float bulletDamageScale = 10f;
	public float torque = 10f;
	public float jumpForce = 500f;
	public float runSpeed = 1f;
	// Jump start direction where the level has no run zone trigger.
	public Vector2 jumpStartDirection = new Vector2(1f, 1f).normalized;
	/// <summary>
	/// Both are set once per life and cleared only by LevelReset.
	/// </summary>
	private bool motionStarted;
	private bool jumped;
	private Transform[] parts;
	private TransformInfo[] startInfos;

	private void Awake()
	{
		instance = this;
	}

	private void OnDestroy()
	{
		if (instance == this)
			instance = null;
	}

	private void Start()
	{
		// Includes the player's own transform; startInfos[i] always belongs to parts[i].
		parts = GetComponentsInChildren<Transform>();
		startInfos = new TransformInfo[parts.Length];
		for (int i = 0; i < parts.Length; i++)
			startInfos[i] = new TransformInfo(parts[i]);
		// Subscribed once here; the handlers stay in place across soft restarts.
		InputManager.instance.OnRunStartInputEvent += OnRunStart;
		InputManager.instance.OnJumpInputEvent += OnJumpStart;
		InputManager.instance.OnRunJumpInputEvent += OnRunJump;
	}

	private void OnRunStart(RunStartEventParams p)
	{
		if (motionStarted)
			return;
		StartMotion();
		physicsAnimationController.animationController.SetRunSpeed(runSpeed);
		physicsAnimationController.animationController.PlayAnimation("running");
	}

	// A jump start is the motion start and the jump at once.
	private void OnJumpStart(JumpEventParams p)
	{
		if (motionStarted)
			return;
		StartMotion();
		Jump();
	}

	private void OnRunJump(JumpEventParams p)
	{
		// A run-jump works only after a run or jump start, and only once.
		if (motionStarted && !jumped)
			Jump();
	}

	private void StartMotion()
	{
		motionStarted = true;
		GameEvents.TriggerEvent(GameEvent.on_start_motion);
		CameraFollow.instance.OnStartRunning();
	}

	private void Jump()
	{
		jumped = true;
		RunZoneTrigger zone = GameControllerBase.instance.runZoneTrigger;
		physicsAnimationController.animationController.PlayAnimation("jump");
		// Uses the level's run zone direction when there is one; with jumpForce 500 along the
		// normalized (1,1), the force is about (354, 354).
		GetBody().AddForce((Vector3)((zone ? zone.jumpDirection : jumpStartDirection) * jumpForce));
		// GameControllerBase starts its map elements on this event.
		GameEvents.TriggerEvent(GameEvent.on_start_gameplay);
	}

	private Rigidbody GetBody()
	{
		return StickmanSkeletonUtils.GetPhysicsLimb(physicsAnimationController.physicsController.physicsLimbs, "spine1").GetComponent<Rigidbody>();
	}

	public void ApplyPhysicsTorque(int direction)
	{
		// For example, torque 10, agility 0.5 and direction -1 give -15 around z.
		GetBody().AddTorque(new Vector3(0f, 0f, direction * torque * (1f + agilityPercent)));
	}

	public void GetBulletDamage(BulletDamageArgs args)
	{
		// A dead player takes no more hits, so the death camera starts only once.
		if (health <= 0f)
			return;
		// A shot of force 200 with protection 0.25 and scale 10 deals 200 × 0.75 / 10 = 15, taking
		// health from 100 to 85 and the bar to 0.85; health never drops below 0.
		health = Mathf.Max(0f, health - args.damage * (1f - bulletDamageOutfitProtectionPercent) / bulletDamageScale);
		CanvasManager.instance.inGameCanvasController.SetHealthBarValue(health / maxHealth);
		if (health <= 0f)
			CameraFollow.instance.TempFollowPlayerDeath(this);
	}

	public void LevelReset()
	{
		health = maxHealth;
		CanvasManager.instance.inGameCanvasController.SetHealthBarValue(1f);
		motionStarted = jumped = false;
		// Puts back what each TransformInfo recorded from its part in Start.
		for (int i = 0; i < parts.Length; i++)
			startInfos[i].Apply(parts[i]);
		// Zeroing velocities keeps the restored bodies from carrying on with the motion they had
		// before the reset.
		foreach (Rigidbody rb in GetComponentsInChildren<Rigidbody>())
		{
			rb.velocity = Vector3.zero;
			rb.angularVelocity = Vector3.zero;
		}
		physicsAnimationController.animationController.LevelReset();
		playerWeaponSystem.DeactivatePlayerWeapon();
	}
}
