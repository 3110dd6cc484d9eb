/*
 * Tests for the stickman's animation rig, run against the Parkour_0 level, which xUnit reloads
 * through the constructor for each test. Most tests read state through the animation controller
 * and its Animator, and compare animation-skeleton limbs with their physics-skeleton counterparts
 * looked up by limb name. They cover initialization, stunt playback with custom transitions,
 * layered animation, jump-direction mapping, pose saving and applying, and the limb lookup
 * helpers.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using T = StickmanAnimationController.CustomStuntAnimationTransition;

public class SkeletonTests : GameTest
{
	/// <summary>
	/// Player's physics-animation controller, set in the constructor after the level loads; the
	/// helper properties below depend on it.
	/// </summary>
	StickmanPhysicsAnimation pa;
	StickmanAnimationController Anim => pa.animationController;
	Animator An => pa.animationController.animator;
	/// <summary>
	/// Both limb helpers dereference the lookup result, so an unknown name throws here;
	/// FindLimbsByName calls the utils directly to see the null.
	/// </summary>
	Transform ALimb(string n) => StickmanSkeletonUtils.GetSkeletonLimb(Anim.animationLimbs, n).transform;
	Transform PLimb(string n) => StickmanSkeletonUtils.GetPhysicsLimb(pa.physicsController.physicsLimbs, n).transform;

	public SkeletonTests()
	{
		// The scene must load first because StickmanPlayer.instance is read on the next line.
		Load("Parkour_0");
		pa = StickmanPlayer.instance.physicsAnimationController;
	}

	[Fact]
	public void InitializeSetsOrderSpeedPosesAndConvertionInfos()
	{
		Assert.Equal(7, Anim.animationLimbs.First(l => l.limbName == "head").spriteRenderer.sortingOrder);
		// The transition speed parameter is the reciprocal of the 0.35 s stunt cross-fade, about
		// 2.857, compared to four decimals.
		Assert.Equal(1 / 0.35f, An.GetFloat("stunt_transition_speed"), 4);
		Assert.Contains(Anim.posesHolder.poses, p => p.poseName == "[initializationPose]");
		var infos = Anim.GetInitializationConvertionGroup().convertionInfos;
		// Exactly twelve conversion infos are expected; each relativePosition is physics minus
		// animation position, e.g. physics head (0,1,0) and animation head (0,0.5,0) give
		// (0,0.5,0).
		Assert.Equal(12, infos.Count);
		var head = infos.Single(i => i.limbName == "head");
		Assert.Equal(PLimb("head").position - ALimb("head").position, head.relativePosition);
	}

	[Fact]
	public void InitializeAppliesDefaultPoseBeforeMeasuring()
	{
		// Saving a "default" pose with the head at (1,2,0) and then moving the head away checks
		// that Initialize applies that pose before measuring offsets.
		ALimb("head").localPosition = new Vector3(1, 2, 0);
		Anim.posesHolder.SavePose("default", Anim);
		ALimb("head").localPosition = Vector3.zero;
		Anim.Initialize(pa);
		Assert.Equal(new Vector3(1, 2, 0), ALimb("head").localPosition);
		Assert.Equal(PLimb("head").position - ALimb("head").position, Anim.GetInitializationConvertionGroup().convertionInfos.Single(i => i.limbName == "head").relativePosition);
		// The initialization pose still puts the head at zero, so it was captured before the
		// default pose was applied.
		Anim.posesHolder.ApplyPose("[initializationPose]", Anim);
		Assert.Equal(Vector3.zero, ALimb("head").localPosition);
	}

	[Fact]
	public void StuntButtonPlaysStuntCrossFaded()
	{
		// The first HUD button gets backflip; clicking it must cross-fade layer 0 into that state
		// over 0.35 s.
		var b = CanvasManager.instance.inGameCanvasController.inGameStuntButtons[0];
		b.SetStunt("backflip");
		b.HandleClick();
		Assert.Equal("backflip", An.GetCurrentState(0));
		Assert.Equal(0.35f, An.lastCrossFadeDuration);
	}

	[Theory]
	[InlineData("backflip", "frontflip", "b2f", 2f)]
	[InlineData("backflip", "corkscrew", "corkscrew", 1 / 0.35f)]
	[InlineData("frontflip", "frontflip", "frontflip", 1 / 0.35f)]
	public void CustomTransitionFromLastStuntPlaysAtOnce(string first, string second, string state, float speed)
	{
		// The [none] entry cannot match once a stunt has played; of the two backflip-to-frontflip
		// entries the first, b2f, wins, and its transitionTime 0.5 gives speed 1/0.5 = 2.
		Anim.customTransitions = new[]
		{
			new T { startStunt = "[none]", endStunt = "frontflip", transitionAnimation = "in" },
			new T { startStunt = "backflip", endStunt = "frontflip", transitionAnimation = "b2f", transitionTime = 0.5f },
			new T { startStunt = "backflip", endStunt = "frontflip", transitionAnimation = "other" },
		};
		Anim.PlayStuntAnimation(first);
		// Setting the recorded fade to -1 reveals whether the second call cross-faded: a custom
		// transition plays at once and leaves -1, while a plain stunt records 0.35.
		An.lastCrossFadeDuration = -1;
		Anim.PlayStuntAnimation(second);
		Assert.Equal(state, An.GetCurrentState(0));
		Assert.Equal(speed, An.GetFloat("stunt_transition_speed"), 4);
		Assert.Equal(state == second ? 0.35f : -1, An.lastCrossFadeDuration);
	}

	[Theory]
	[InlineData(-1, -1f)]
	[InlineData(0.2f, 0.2f)]
	public void PlayAnimationsOnLayers(float fade, float recorded)
	{
		An.lastCrossFadeDuration = -1;
		// A negative fade plays without cross-fading, so the recorded value stays -1; a positive
		// fade is recorded as given. Layer 0 gets PlayAnimation, layer 1 the joints animation.
		Anim.PlayAnimation("a", fade);
		Assert.Equal(recorded, An.lastCrossFadeDuration);
		Anim.PlayJointsFrequencyAnimation("j", fade);
		Assert.Equal("a", An.GetCurrentState(0));
		Assert.Equal("j", An.GetCurrentState(1));
		Assert.Equal(recorded, An.lastCrossFadeDuration);
	}

	[Fact]
	public void RunStartSetsRunSpeedAndResetPlaysIdle()
	{
		CanvasManager.instance.inGameCanvasController.runStartButton.HandleClick();
		// One engine step lets the run start take effect before RunSpeed is read.
		Engine.Step();
		Assert.Equal(StickmanPlayer.instance.runSpeed, An.GetFloat("RunSpeed"));
		GameControllerBase.instance.RestartLevel();
		Assert.Equal("standing_idle", An.GetCurrentState(0));
	}

	/// <summary>
	/// The direction's angle from +x maps 0..90 degrees onto 0..1 and is clamped: (1,1) is 45
	/// degrees and gives 0.5, (1,-1) is -45 and gives 0, (-1,0.2) is about 169 and gives 1.
	/// </summary>
	[Theory]
	[InlineData(1, 1, 0.5f)]
	[InlineData(1, -1, 0)]
	[InlineData(-1, 0.2f, 1)]
	[InlineData(0, 1, 1)]
	public void JumpDirectionClampedTo90Degrees(float x, float y, float value)
	{
		Anim.SetJumpFromPositionDirection(new Vector2(x, y));
		Assert.Equal(value, An.GetFloat("JumpFromPositionDirection"), 4);
	}

	[Fact]
	public void RunZoneTurnSetsJumpDirection()
	{
		GameControllerBase.instance.runZoneTrigger.GetJumpDirectionRotation(1);
		// Above 0.5 means steeper than 45 degrees under the mapping tested above.
		Assert.True(An.GetFloat("JumpFromPositionDirection") > 0.5f);
	}

	[Fact]
	public void PoseRoundTrip()
	{
		ALimb("upperArmL").localPosition = new Vector3(0.1f, 0.2f, 0);
		ALimb("upperArmL").localRotation = Quaternion.Euler(0, 0, 30);
		Anim.posesHolder.SavePose("p", Anim);
		ALimb("upperArmL").localPosition = Vector3.one;
		ALimb("upperArmL").localRotation = Quaternion.identity;
		Anim.posesHolder.ApplyPose("p", Anim);
		Assert.Equal(new Vector3(0.1f, 0.2f, 0), ALimb("upperArmL").localPosition);
		// Rotation is compared through the euler z angle within three decimals rather than as a
		// quaternion.
		Assert.Equal(30, ALimb("upperArmL").localRotation.eulerAngles.z, 3);
	}

	[Fact]
	public void SetInitializationPosePlacesPhysicsLimbs()
	{
		// a is the animation limb's world position and start the animation-minus-physics offset,
		// both taken before the limbs are scrambled and the rigidbody is given velocity.
		Vector3 a = ALimb("lowerLegR").position, start = a - PLimb("lowerLegR").position;
		ALimb("lowerLegR").localPosition = Vector3.one;
		PLimb("lowerLegR").position = new Vector3(9, 9, 0);
		PLimb("lowerLegR").GetComponent<Rigidbody>().velocity = Vector3.one;
		// Must restore the animation limb, put the physics limb back at the original offset and
		// zero its velocity.
		Anim.SetInitializationPose();
		Assert.Equal(a, ALimb("lowerLegR").position);
		Assert.Equal(start, ALimb("lowerLegR").position - PLimb("lowerLegR").position);
		Assert.Equal(Vector3.zero, PLimb("lowerLegR").GetComponent<Rigidbody>().velocity);
	}

	[Fact]
	public void ShowAllGraphicsTogglesSprites()
	{
		Anim.ShowAllGraphics(false);
		// Every SpriteRenderer under the controller must be disabled, not only the ones on limbs.
		Assert.All(Anim.GetComponentsInChildren<SpriteRenderer>(), s => Assert.False(s.enabled));
	}

	[Fact]
	public void AnimationLimbTakesChildRenderer()
	{
		var g = new GameObject("limb");
		var s = Scenes.Go("Sprite", g, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
		// Adding the limb component must pick up the existing child SpriteRenderer and tint it to
		// RGBA 40,47,48,255.
		var limb = g.AddComponent<StickmanAnimationLimb>();
		Assert.Same(s, limb.spriteRenderer);
		Assert.Equal((Color)new Color32(40, 47, 48, 255), s.color);
	}

	[Fact]
	public void FindLimbsByName()
	{
		Assert.Equal("spine2", StickmanSkeletonUtils.GetPhysicsLimb(pa.physicsController.physicsLimbs, "spine2").name);
		Assert.Null(StickmanSkeletonUtils.GetSkeletonLimb(Anim.animationLimbs, "tail"));
	}
}
