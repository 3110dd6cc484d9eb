/*
 * Drives loaded level scenes through the in-game HUD's handlers and fixed engine runs, then checks
 * HUD objects, PlayerPrefs, the player's animator state and its spine1 rigidbody. The static
 * properties are expression-bodied, so every access re-reads the singletons and follows a scene
 * reload to the new instances. Play takes a level from before-start into play: run button, half a
 * second, jump, one second. LoadedScene and the reload loop step the engine one frame at a time
 * until a change shows, capped at 300 steps, and then let the new scene settle.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using ValdatixUtils.Monetization;
using Xunit;

public class LevelTests : GameTest
{
	static InGameCanvasController Hud => CanvasManager.instance.inGameCanvasController;
	static StickmanPlayer Player => GameControllerBase.instance.stickmanPlayer;
	/// <summary>
	/// The rigidbody of the physics limb named "spine1" stands in for the player's body in
	/// position, velocity and torque checks.
	/// </summary>
	static Rigidbody Body => StickmanSkeletonUtils.GetPhysicsLimb(Player.physicsAnimationController.physicsController.physicsLimbs, "spine1").GetComponent<Rigidbody>();
	/// <summary>
	/// Name of the current state on animator layer 0. The tests compare it with names such as
	/// "running", "jump" and "standing_idle".
	/// </summary>
	static string Anim => Player.physicsAnimationController.animationController.animator.GetCurrentState(0);

	static void LoadedScene(string name)
	{
		// A scene change takes several frames. If the name never matches, the loop stops after 300
		// steps and the caller's own assert reports it.
		for (int i = 0; i < 300 && SceneManager.GetActiveScene().name != name; i++)
			Engine.Step();
		Engine.Run(0.5f);
	}

	/// <summary>
	/// The final one-second run carries play past the window just after the jump in which a restart
	/// is ignored (see RestartInFirstHalfSecondOfPlayDoesNothing).
	/// </summary>
	static void Play()
	{
		Hud.runStartButton.HandleClick();
		Engine.Run(0.5f);
		Hud.SendJumpInput();
		Engine.Run(1f);
	}

	[Fact]
	public void ParkourStartShowsRunButtonLivesAndFollowsSpine0()
	{
		// The money key is set before loading, so the HUD's "40$" shows that it reads the saved
		// amount at level start.
		PlayerPrefs.SetInt("money", 40);
		Load("Parkour_0");
		Assert.True(Hud.runStartButton.gameObject.activeSelf);
		Assert.False(Hud.jumpStartButton.gameObject.activeSelf);
		Assert.True(Hud.parkourInfoBarLayoutGroup.activeSelf);
		Assert.False(Hud.killerInfoBarLayoutGroup.activeSelf);
		Assert.Equal("3/3", Hud.lifesCountParkourText.text);
		Assert.Equal("40$", Hud.moneyText.text);
		// The camera follows spine0 under the animation model, not under the physics model.
		Assert.Equal("spine0", CameraFollow.instance.target.name);
		Assert.Equal(Player.physicsAnimationController.animationController.transform, CameraFollow.instance.target.parent);
	}

	[Fact]
	public void KillerStartShowsJumpButtonAndEnemiesLeft()
	{
		Load("Killer_0");
		Assert.True(Hud.jumpStartButton.gameObject.activeSelf);
		Assert.True(Hud.killerInfoBarLayoutGroup.activeSelf);
		Assert.True(Hud.enemiesCountText.gameObject.activeSelf);
		Assert.Equal("2/2", Hud.enemiesCountText.text);
		// Each reported enemy death lowers the shown count, so two enemies go from "2/2" to "1/2".
		GameControllerBase.instance.OnEnemyDeath(Object.FindObjectOfType<StickmanEnemy>());
		Assert.Equal("1/2", Hud.enemiesCountText.text);
	}

	[Fact]
	public void RunStartThenJumpStartsGameplay()
	{
		Load("Parkour_0");
		Hud.runStartButton.HandleClick();
		Engine.Run(0.5f);
		Assert.False(Hud.beforeStartGroup.activeSelf);
		Assert.True(Hud.jumpDirectionChooseGroup.activeSelf);
		Assert.Equal("running", Anim);
		// Holding the right direction button for half a second turns the jump direction to 60–70
		// degrees. The check after a further half-second shows the angle changes only while the
		// button is held.
		var zone = GameControllerBase.instance.runZoneTrigger;
		Hud.rightJumpDirectionButton.OnPointerDown(null);
		Engine.Run(0.5f);
		Hud.rightJumpDirectionButton.OnPointerUp(null);
		float angle = Mathf.Atan2(zone.jumpDirection.y, zone.jumpDirection.x) * Mathf.Rad2Deg;
		Assert.InRange(angle, 60f, 70f);
		Engine.Run(0.5f);
		Assert.Equal(angle, Mathf.Atan2(zone.jumpDirection.y, zone.jumpDirection.x) * Mathf.Rad2Deg, 3);
		Hud.SendJumpInput();
		Assert.Equal("jump", Anim);
		// The jump impulse follows the chosen direction, so the body moves both up and right.
		Assert.True(Body.velocity.y > 0 && Body.velocity.x > 0);
		Engine.Run(0.5f);
		Assert.True(Hud.afterStartGroup.activeSelf);
		Assert.False(Hud.runStartButton.gameObject.activeSelf);
		Assert.False(Hud.jumpDirectionChooseGroup.activeSelf);
	}

	[Fact]
	public void JumpStartDoesMotionAndGameplayAtOnce()
	{
		Load("Killer_0");
		// In killer levels one click on the jump start button starts both motion and gameplay,
		// with no direction choice.
		Hud.jumpStartButton.HandleClick();
		Engine.Run(1f);
		Assert.Equal("jump", Anim);
		Assert.False(Hud.jumpStartButton.gameObject.activeSelf);
		Assert.False(Hud.beforeStartGroup.activeSelf);
		Assert.True(Hud.afterStartGroup.activeSelf);
		Assert.False(Hud.jumpDirectionChooseGroup.activeSelf);
		Hud.Restart();
		Engine.Run(0.5f);
		Assert.True(Hud.jumpStartButton.gameObject.activeSelf);
		// A restart costs one of three lives and brings back the jump start button.
		Assert.Equal("2/3", Hud.lifesCountKillerText.text);
	}

	[Theory]
	[InlineData(true, false, 1)]
	[InlineData(false, true, -1)]
	[InlineData(true, true, 0)]
	public void TorqueButtonsTurnBody(bool left, bool right, int sign)
	{
		Load("Parkour_0");
		Play();
		// Angular velocity is cleared first, so the sign measured after one step comes only from
		// the buttons: left alone gives a positive z, right alone a negative z, and both together
		// cancel to zero.
		Body.angularVelocity = Vector3.zero;
		if (left) Hud.leftRotationButton.OnPointerDown(null);
		if (right) Hud.rightRotationButton.OnPointerDown(null);
		Engine.Step();
		Assert.Equal(sign, System.Math.Sign(Body.angularVelocity.z));
	}

	[Fact]
	public void WeaponComesOutTurnsAndGoesAwayWithCooldown()
	{
		// The weapon comes out in Parkour_15. With use blocked, Parkour_0 shows "Unlocks at Level
		// 16".
		Load("Parkour_15");
		Play();
		var weapon = Player.playerWeaponSystem.playerWeapon;
		Hud.ActivatePlayerWeapon();
		Engine.Run(0.5f);
		Assert.True(weapon.gameObject.activeSelf);
		Assert.True(Hud.playerWeaponGroup.activeSelf);
		Assert.False(Hud.afterStartGroup.activeSelf);
		Hud.weaponRotateLeftButton.OnPointerDown(null);
		Engine.Run(0.5f);
		// A held left rotation turns the weapon's local z angle to 300–320 degrees within half a
		// second, that is 40–60 degrees below zero after wrapping.
		Assert.InRange(weapon.transform.localEulerAngles.z, 300f, 320f);
		Hud.ResetWeaponRotationButtonStates();
		Hud.DeactivatePlayerWeapon();
		Engine.Run(0.5f);
		Assert.False(weapon.gameObject.activeSelf);
		Assert.False(Hud.playerWeaponGroup.activeSelf);
		Assert.True(Hud.afterStartGroup.activeSelf);
		// Half a second after the weapon is put away, the cooldown image is 20–30% filled. A new
		// activation is refused one step later and accepted about 2.1 s after put-away, when it
		// shows at once with no engine step between.
		Assert.InRange(Hud.playerWeaponUseImage.fillAmount, 0.2f, 0.3f);
		Hud.ActivatePlayerWeapon();
		Engine.Step();
		Assert.False(weapon.gameObject.activeSelf);
		Engine.Run(1.6f);
		Hud.ActivatePlayerWeapon();
		Assert.True(weapon.gameObject.activeSelf);
	}

	[Theory]
	[InlineData("Parkour_0", "<size=20>Unlocks at</size>\nLevel 16")]
	[InlineData("Parkour_16", "Can't use\nweapon")]
	public void LockedWeaponShowsWhy(string scene, string text)
	{
		Load(scene);
		// canUseWeapon is cleared before play starts. The refusal text depends on the scene: it
		// names the unlock level in Parkour_0 and is a general message in Parkour_16. In both
		// scenes it shows within a second and is hidden 1.5 s later.
		GameControllerBase.instance.canUseWeapon = false;
		Play();
		Hud.ActivatePlayerWeapon();
		Engine.Run(1f);
		Assert.False(Player.playerWeaponSystem.playerWeapon.gameObject.activeSelf);
		Assert.Equal(text, Hud.weaponLockedNotification.text);
		Assert.True(Hud.weaponLockedNotification.gameObject.activeSelf);
		Engine.Run(1.5f);
		Assert.False(Hud.weaponLockedNotification.gameObject.activeSelf);
	}

	[Fact]
	public void InGameMenuOpensAndExits()
	{
		Load("Parkour_0");
		Hud.ActivateInGameMenu(true);
		Engine.Run(0.5f);
		Assert.True(Hud.gameMenuRoot.activeSelf);
		Hud.ExitMenu();
		Engine.Run(0.5f);
		Assert.False(Hud.gameMenuRoot.activeSelf);
		Hud.GotoMainMenu();
		// Returning to the main menu is a scene load, so the test waits for it frame by frame.
		LoadedScene("Menu");
		Assert.Equal("Menu", SceneManager.GetActiveScene().name);
	}

	[Theory]
	[InlineData(true, 2)]
	[InlineData(false, 0)]
	public void NextOrSkipUnlocksAndLoadsNextLevel(bool next, int saved)
	{
		Load("Killer_3");
		// Both paths move from Killer_3 to Killer_4. Next saves level 3 as 2, which the menu lists
		// as completed, while Skip leaves it at 0. Both save level 4 as 1, unlocked, and end with
		// the transition overlay disabled.
		if (next) Hud.NextLevel(); else Hud.SkipLevel();
		LoadedScene("Killer_4");
		Assert.Equal("Killer_4", SceneManager.GetActiveScene().name);
		Assert.Equal(saved, PlayerPrefs.GetInt(SerializedGameData.instance.GetKillerFormat(3)));
		Assert.Equal(1, PlayerPrefs.GetInt(SerializedGameData.instance.GetKillerFormat(4)));
		Assert.Equal(4, GameControllerBase.instance.levelID);
		Assert.Equal("transition-disable", SceneTransitionCanvas.instance.animator.GetCurrentState(0));
	}

	[Fact]
	public void SoftRestartTakesALifeAndResetsLevel()
	{
		Load("Parkour_0");
		var start = Body.transform.position;
		Play();
		// The body is moved by (1,1,1) so that the exact return to the start position can be
		// measured.
		Body.transform.position += Vector3.one;
		Hud.Restart();
		Engine.Run(0.5f);
		Assert.Equal("2/3", Hud.lifesCountParkourText.text);
		Assert.Equal(start, Body.transform.position);
		Assert.Equal(Vector3.zero, Body.velocity);
		Assert.True(Hud.beforeStartGroup.activeSelf);
		Assert.False(Hud.afterStartGroup.activeSelf);
		Assert.True(Hud.runStartButton.gameObject.activeSelf);
		Assert.Equal("standing_idle", Anim);
		// A soft restart takes a life, returns the body to its recorded position with zero
		// velocity, puts the HUD back before start and plays the lives animation on the info bar.
		// Play then works again.
		Assert.Equal("lifes_reduction", Hud.gameInfoBar.GetComponent<Animator>().GetCurrentState(0));
		Play();
		Assert.Equal("jump", Anim);
		Assert.True(Hud.afterStartGroup.activeSelf);
	}

	[Fact]
	public void RestartInFirstHalfSecondOfPlayDoesNothing()
	{
		Load("Parkour_0");
		Hud.runStartButton.HandleClick();
		Engine.Run(0.5f);
		Hud.SendJumpInput();
		// A restart 0.2 s after the jump is ignored: lives stay 3/3 and the HUD stays in play.
		Engine.Run(0.2f);
		Hud.Restart();
		Engine.Run(0.2f);
		Assert.Equal("3/3", Hud.lifesCountParkourText.text);
		Assert.True(Hud.afterStartGroup.activeSelf);
	}

	[Theory]
	[InlineData(1, 0)]
	[InlineData(3, 2)]
	public void RestartWithoutLivesReloadsScene(int total, int softRestarts)
	{
		Load("Parkour_0");
		// Both cases leave one life, either a total of 1 or 3 lives after two soft restarts. Play
		// is never called, so the guard just after a jump doesn't apply. SetLifesCount brings the
		// display in line with the overridden total.
		GameControllerBase.instance.totalLifes = total;
		Hud.SetLifesCount(total, total);
		for (int i = 0; i < softRestarts; i++) Hud.Restart();
		Assert.Equal(softRestarts == 0 ? "1/1" : "1/3", Hud.lifesCountParkourText.text);
		var gc = GameControllerBase.instance;
		Hud.Restart();
		// The scene name stays the same on reload, so the loop waits for a new controller instance
		// instead of a new name.
		for (int i = 0; i < 300 && GameControllerBase.instance == gc; i++)
			Engine.Step();
		Engine.Run(0.5f);
		// Unity objects compare false once destroyed, so this shows the old controller is gone.
		// Lives show 3/3 again after the reload.
		Assert.False(gc);
		Assert.Equal("3/3", Hud.lifesCountParkourText.text);
	}

	[Fact]
	public void HudInfoShowsValues()
	{
		Load("Parkour_0");
		Hud.SetHealthBarValue(0.4f);
		Assert.Equal(0.4f, Hud.playerHealthbar.fillImage.fillAmount);
		Hud.ShowUngrabButton(true);
		Assert.True(Hud.ungrabButton.activeSelf);
		Hud.HandleUngrabButtonClick();
		Engine.Run(0.5f);
		Assert.False(Hud.ungrabButton.activeSelf);
		Hud.ShowPlayerWeaponActivation(false);
		Assert.False(Hud.playerWeaponActivationGroup.activeSelf);
		Hud.PlayerWeaponMenuClick();
		Hud.CustomItemsMenuClick();
		// The weapon menu click shows its notification. The custom items click right after it
		// doesn't replace the text, which still starts with "Player weapons". Once the bar hides,
		// within 3.5 s, custom items gets its own notification.
		Assert.True(Hud.notificationBarRoot.activeSelf);
		Assert.StartsWith("\"Player weapons\"", Hud.notificationBarText.text);
		Engine.Run(3.5f);
		Assert.False(Hud.notificationBarRoot.activeSelf);
		Hud.CustomItemsMenuClick();
		Assert.StartsWith("\"Custom items\"", Hud.notificationBarText.text);
	}

	[Fact]
	public void LevelStartShowsSavedStuntCellsAndTapPlaysStunt()
	{
		PlayerPrefs.SetInt("purchase_backflip", 1);
		PlayerPrefs.SetInt("purchase_frontflip", 1);
		PlayerPrefs.SetString("cell_0", "backflip");
		PlayerPrefs.SetString("cell_1", "frontflip");
		Load("Killer_3");
		// The purchase flags and the cell_0 and cell_1 names fill the first two stunt buttons and
		// leave the third hidden. Button 1's sprite is the same object as stuntIcons[1].
		Assert.Equal(new[] { true, true, false }, Hud.inGameStuntButtons.Select(b => b.gameObject.activeSelf));
		Assert.Same(CanvasManager.instance.stuntIcons[1].stuntSprite, Hud.inGameStuntButtons[1].stuntImage.sprite);
		Hud.jumpStartButton.HandleClick();
		Engine.Run(1f);
		Hud.inGameStuntButtons[1].HandleClick();
		Assert.Equal("frontflip", Anim);
	}

	[Fact]
	public void RandomCoinsPaysTwiceRolledNumber()
	{
		Load("Parkour_0");
		// The rewarded result is not set to complete, so the reward panel stays hidden.
		Hud.GetRandomCoinsReward();
		Engine.Run(3f);
		Assert.False(Hud.randomCoinsRect.gameObject.activeSelf);
		AdManager.instance.nextRewardedResult = RewardedResult.complete;
		Hud.GetRandomCoinsReward();
		Assert.True(Hud.randomCoinsRect.gameObject.activeSelf);
		Engine.Run(5f);
		var digits = string.Concat(Hud.randomCoinsRect.randomSlots.Select(s => s.text));
		Assert.NotEqual('0', digits[0]);
		// The slot digits form one number with a nonzero first digit, and the reward is twice that
		// number. For example, slots "3" and "7" give 37, so "+74$" is shown and money goes from 0
		// to 74.
		int won = 2 * int.Parse(digits);
		Assert.Equal("+" + won + "$", Hud.randomCoinsRect.totalRewardText.text);
		Assert.Equal(won, GameData.instance.money);
		Assert.Equal(won + "$", Hud.moneyText.text);
		Engine.Run(2f);
		Assert.False(Hud.randomCoinsRect.gameObject.activeSelf);
	}

	[Fact]
	public void InputManagerEventsAndPositions()
	{
		Load("Parkour_0");
		int runs = 0, jumps = 0;
		InputManager.instance.OnRunStartInputEvent += p => runs++;
		InputManager.instance.OnRunJumpInputEvent += p => jumps++;
		InputManager.instance.TriggerRunStartInputEvent(new RunStartEventParams());
		InputManager.instance.TriggerRunJumpInputEvent(new JumpEventParams());
		Assert.Equal((1, 1), (runs, jumps));
		// Screen and canvas positions convert at a 3:2 ratio: (480,270) on screen is (320,180) on
		// the canvas, and the inverse conversion maps it back.
		Assert.Equal(new Vector2(320, 180), InputManager.instance.GetCanvasPositionFromScreenPosition(new Vector2(480, 270)));
		Assert.Equal(new Vector2(480, 270), InputManager.instance.GetScreenPositionFromCanvasPosition(new Vector2(320, 180)));
		EventSystem.current.pointerOverGameObject = true;
		Assert.True(InputManager.instance.PointerIsOverUIElement());
	}

	[Theory]
	[InlineData(true, CustomButton.CustomButtonState.hovered)]
	[InlineData(false, CustomButton.CustomButtonState.none)]
	public void ButtonStateAfterUp(bool over, CustomButton.CustomButtonState state)
	{
		Load("Parkour_0");
		var b = Hud.leftRotationButton;
		b.OnPointerEnter(null);
		b.OnPointerDown(null);
		if (!over) b.OnPointerExit(null);
		Assert.True(b.isPressed);
		b.OnPointerUp(null);
		// The button stays pressed even if the pointer leaves it. On release its state is hovered
		// if the pointer is still over it and none otherwise.
		Assert.Equal(state, b.customButtonState);
	}
}
