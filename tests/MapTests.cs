/*
 * Builds map elements from bare GameObjects or from a registered scene and checks their physics,
 * reset and layer-mask behaviour, along with the helper extensions for input, transforms and
 * components. Hit sends OnCollisionEnter with a collision from a fresh object on a chosen layer,
 * so mask filtering can be tested without physical contact. MakeRope and MakeBlade set up the
 * child layout and fields those components read when they start.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using Xunit;

public class MapTests : GameTest
{
	/// <summary>
	/// Each call leaves a new object named "Body" in the scene. Only its layer matters to the
	/// receiver.
	/// </summary>
	static void Hit(Component target, int layer) => target.SendMessage("OnCollisionEnter", new Collision(new GameObject("Body") { layer = layer }));

	static Rope MakeRope(int pieces)
	{
		var rope = Scenes.Go("Rope", (Transform)null).AddComponent<Rope>();
		rope.minMaxPiecesMass = new Vector2(1, 5);
		rope.massCurve = new AnimationCurve(new Keyframe(0, 0, 1, 1), new Keyframe(1, 1, 1, 1));
		// The first child is an anchor without a rigidbody, and the rope lists only the rigidbody
		// pieces after it. With the linear curve and the 1–5 mass range, four pieces weigh 1, 2, 3
		// and 4.
		Scenes.Go("Anchor", rope.gameObject);
		for (int i = 0; i < pieces; i++)
			Scenes.Go("Piece " + i, rope.gameObject, typeof(Rigidbody)).GetComponent<Rigidbody>().isKinematic = true;
		return rope;
	}

	static RotatingBlade MakeBlade()
	{
		var g = new GameObject("Blade");
		// The object stays inactive while the razors are assigned, so the component's start-up
		// code, which Unity defers until activation, already finds them when SetActive(true) runs.
		g.SetActive(false);
		var blade = g.AddComponent<RotatingBlade>();
		var razors = Enumerable.Range(0, 2).Select(i => Scenes.Go("Razor " + i, g, typeof(BoxCollider), typeof(Rigidbody))).ToArray();
		blade.razorsColliders = razors.Select(r => (Collider)r.GetComponent<BoxCollider>()).ToArray();
		blade.razorsRb = razors.Select(r => r.GetComponent<Rigidbody>()).ToArray();
		blade.rotationSpeed = 90;
		g.SetActive(true);
		return blade;
	}

	[Fact]
	public void SpringFiresOnPlayerLayerIgnoresLandingsAndRearms()
	{
		var ressort = Scenes.Go("Ressort", (Transform)null, typeof(HingeJoint)).AddComponent<Ressort>();
		var joint = ressort.platformJoint = ressort.GetComponent<HingeJoint>();
		var platform = Scenes.Go("Platform", ressort.gameObject).AddComponent<RessortPlatform>();
		platform.ressortRoot = ressort;
		platform.playerMask = 1 << Scenes.PlayerLayer;
		Hit(platform, 0);
		Engine.Run(1f);
		// A hit from layer 0 doesn't match the player mask, so nothing happens for a full second.
		Assert.False(joint.useMotor || ressort.activated);
		Hit(platform, Scenes.PlayerLayer);
		// After a player hit the motor engages between 0.7 and 0.8 s later, at force 1750 and
		// target velocity -450. Two seconds on, it switches to 437.5 (a quarter of 1750) and
		// +112.5 (-450 times -0.25).
		Engine.Run(0.7f);
		Assert.False(joint.useMotor);
		Engine.Run(0.1f);
		Assert.True(joint.useMotor);
		Assert.Equal((1750f, -450f), (joint.motor.force, joint.motor.targetVelocity));
		Engine.Run(2f);
		Assert.Equal((437.5f, 112.5f), (joint.motor.force, joint.motor.targetVelocity));
		Hit(platform, Scenes.PlayerLayer);
		Engine.Run(1f);
		// A hit during the second motor phase doesn't fire again: a second later the spring is
		// idle, and the next player hit fires it within 0.8 s.
		Assert.False(joint.useMotor || ressort.activated);
		Hit(platform, Scenes.PlayerLayer);
		Engine.Run(0.8f);
		Assert.True(joint.useMotor);
	}

	[Fact]
	public void RopeWeighsPiecesFreesOnceAndResetsToItsPose()
	{
		var rope = MakeRope(4);
		// One step lets the rope collect its pieces and give them their masses.
		Engine.Step();
		Assert.Equal(new[] { 1f, 2f, 3f, 4f }, rope.ropePieces.Select(p => p.mass));
		rope.ActivateRope();
		Assert.All(rope.ropePieces, p => Assert.False(p.isKinematic));
		rope.ropePieces[0].isKinematic = true;
		// The rope frees its pieces only once: a piece made kinematic again stays kinematic on the
		// second call.
		rope.ActivateRope();
		Assert.True(rope.ropePieces[0].isKinematic);
		rope.ropePieces[2].transform.localPosition = new Vector3(3, -2, 0);
		rope.ropePieces[2].isKinematic = false;
		// The reset puts each piece back at the pose it had when collected and makes every piece
		// kinematic again, and the rope can then be freed again. With useLevelReset off, the reset
		// leaves the pieces as they are.
		rope.LevelReset();
		Assert.Equal(Vector3.zero, rope.ropePieces[2].transform.localPosition);
		Assert.All(rope.ropePieces, p => Assert.True(p.isKinematic));
		rope.ActivateRope();
		Assert.False(rope.ropePieces[0].isKinematic);
		rope.useLevelReset = false;
		rope.LevelReset();
		Assert.False(rope.ropePieces[0].isKinematic);
	}

	[Fact]
	public void BladeRazorsIgnoreEachOtherAndTurnOnlyWhileUsed()
	{
		var blade = MakeBlade();
		Assert.True(Physics.GetIgnoreCollision(blade.razorsColliders[0], blade.razorsColliders[1]));
		// Ten steps of 0.02 s make 0.2 s, and 90 degrees per second for 0.2 s gives 18 degrees.
		// There is no turn before StartUse and no further turn after StopUse.
		Engine.Run(0.2f, 0.02f);
		Assert.Equal(0f, blade.razorsRb[0].rotation.eulerAngles.z, 3);
		blade.StartUse();
		Engine.Run(0.2f, 0.02f);
		Assert.Equal(18f, blade.razorsRb[1].rotation.eulerAngles.z, 2);
		blade.StopUse();
		Engine.Run(0.2f, 0.02f);
		Assert.Equal(18f, blade.razorsRb[1].rotation.eulerAngles.z, 2);
	}

	[Fact]
	public void LevelStartsMapElementsWithGameplayAndSoftRestartStopsAndResetsThem()
	{
		RotatingBlade blade = null;
		Rope rope = null;
		UnityEngine.SceneManagement.SceneManager.RegisterScene("MapLevel", () =>
		{
			Scenes.BuildLevel(GameType.parkour, 0);
			blade = MakeBlade();
			rope = MakeRope(2);
		});
		Load("MapLevel");
		var hud = CanvasManager.instance.inGameCanvasController;
		Assert.False(blade.IsUsed());
		hud.runStartButton.HandleClick();
		Engine.Run(0.5f);
		hud.SendJumpInput();
		Engine.Run(0.5f);
		Assert.True(blade.IsUsed());
		rope.ActivateRope();
		// RestartLevel stops the blade and makes the rope's pieces kinematic at once, with no
		// engine run needed.
		GameControllerBase.instance.RestartLevel();
		Assert.False(blade.IsUsed());
		Assert.All(rope.ropePieces, p => Assert.True(p.isKinematic));
	}

	[Theory]
	[InlineData(ColliderEventSender.ColliderEventType.single, 1)]
	[InlineData(ColliderEventSender.ColliderEventType.reusable, 2)]
	public void ColliderEventFiresForMaskLayerOnceOrEveryTime(ColliderEventSender.ColliderEventType type, int expected)
	{
		var sender = new GameObject("Trigger").AddComponent<ColliderEventSender>();
		sender.eventType = type;
		sender.collisionMask = (1 << Scenes.PlayerLayer) | (1 << Scenes.EnemyLayer);
		sender.collisionEvent = new UnityEvent();
		int count = 0;
		sender.collisionEvent.AddListener(() => count++);
		Hit(sender, 0);
		// Layer 0 is outside the mask, so nothing fires. The single type then fires once for two
		// matching hits, while the reusable type fires on each.
		Assert.Equal(0, count);
		Hit(sender, Scenes.PlayerLayer);
		Hit(sender, Scenes.EnemyLayer);
		Assert.Equal(expected, count);
	}

	[Theory]
	[InlineData(TouchPhase.Ended, true)]
	[InlineData(TouchPhase.Canceled, true)]
	[InlineData(TouchPhase.Moved, false)]
	public void TouchUpReadsFirstTouch(TouchPhase phase, bool up)
	{
		Assert.False(new Input().GetTouchUp());
		// Only the first touch counts: Ended or Canceled report true, Moved reports false even
		// though the second touch has ended.
		Input.SetTouches(new Touch { phase = phase }, new Touch { phase = TouchPhase.Ended });
		Assert.Equal(up, new Input().GetTouchUp());
	}

	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void DestroyAllChildrenEndsEveryChildAtFrameEndOrAtOnceInEditMode(bool playing)
	{
		var root = new GameObject("Root");
		for (int i = 0; i < 3; i++) Scenes.Go("Child " + i, root);
		Application.isPlaying = playing;
		// The finally block resets Application.isPlaying, so later tests still run in play mode.
		try { root.transform.DestroyAllChildren(); }
		finally { Application.isPlaying = true; }
		// In play mode all three children remain until the end of the frame. Otherwise they are
		// removed at once.
		Assert.Equal(playing ? 3 : 0, root.transform.childCount);
		Engine.Step();
		Assert.Equal(0, root.transform.childCount);
	}

	[Fact]
	public void ComponentLookupsIncludeSelfAndWalkUp()
	{
		var root = Scenes.Go("Root", (Transform)null, typeof(Rigidbody));
		var mid = Scenes.Go("Mid", root, typeof(Rigidbody));
		var leaf = Scenes.Go("Leaf", mid, typeof(Rigidbody), typeof(BoxCollider));
		// The lookup counts the object itself and its children, so mid finds its own rigidbody and
		// leaf's.
		Assert.Equal(2, mid.GetComponentsInChildrenIncludeSelf<Rigidbody>().Length);
		Assert.Single(leaf.transform.GetComponentsInChildrenIncludeSelf<BoxCollider>());
		Assert.Same(leaf.GetComponent<Rigidbody>(), leaf.transform.GetComponentInParentRecursively<Rigidbody>());
		// By default the upward search starts at the object itself. With false it starts at the
		// parent, so leaf finds mid and mid finds root. It returns null when no object up the
		// chain has the component.
		Assert.Same(mid.GetComponent<Rigidbody>(), leaf.transform.GetComponentInParentRecursively<Rigidbody>(false));
		Assert.Same(root.GetComponent<Rigidbody>(), mid.transform.GetComponentInParentRecursively<Rigidbody>(false));
		Assert.Null(leaf.transform.GetComponentInParentRecursively<Camera>());
	}

	[Fact]
	public void TransformInfoRestoresLocalPose()
	{
		var t = new GameObject("T").transform;
		t.localPosition = new Vector3(1, 2, 3);
		t.localScale = new Vector3(2, 2, 2);
		t.localRotation = Quaternion.Euler(0, 0, 30);
		var info = new TransformInfo(t);
		t.localPosition = Vector3.zero;
		t.localScale = Vector3.one;
		t.localRotation = Quaternion.identity;
		info.Apply(t);
		Assert.Equal((new Vector3(1, 2, 3), new Vector3(2, 2, 2)), (t.localPosition, t.localScale));
		// The rotation is checked by its z angle to three decimals, because it comes back through
		// a quaternion.
		Assert.Equal(30f, t.localRotation.eulerAngles.z, 3);
	}
}
