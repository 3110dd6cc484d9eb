/*
 * Drives the in-game HUD. Each frame it turns held buttons into torque, weapon-rotation and
 * jump-direction input for the player, and it fills the weapon cooldown image. It switches UI
 * groups by fading them in or out through the shared UIFader singleton. Initialize picks the start
 * button and info bar layout from the player's motion start type and the game type, and it
 * subscribes once to the start-motion and start-gameplay events, which move the UI from the
 * before-start group to the after-start group. The remaining public methods forward clicks to the
 * game controller, show timed messages through coroutines that refuse to overlap, and restyle menu
 * objects looked up by name.
 */
using ValdatixUtils;
using ValdatixUtils.Monetization;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class InGameCanvasController : MonoBehaviour
{
	public RunStartInputType runStartInputType;
	public StuntShopManager stuntsManager;
	public InGameStuntButton[] inGameStuntButtons;
	public GameObject afterStartGroup;
	public GameObject beforeStartGroup;
	public GameObject jumpDirectionChooseGroup;
	public GameObject playerWeaponGroup;
	public CustomButton weaponRotateLeftButton;
	public CustomButton weaponRotateRightButton;
	public RunStartButton runStartButton;
	public JumpStartButton jumpStartButton;
	public GameObject ungrabButton;
	[Header("GameMenu")]
	public GameObject gameMenuRoot;
	[Header("InfoBar")]
	public GameInfoBar gameInfoBar;
	public GameObject infoBarGroup;
	public UIHealthbar playerHealthbar;
	public Text enemiesCountText;
	public Text lifesCountKillerText;
	public Text lifesCountParkourText;
	public GameObject killerInfoBarLayoutGroup;
	public GameObject parkourInfoBarLayoutGroup;
	public Text moneyText;
	[Header("TorqueInput")]
	public InGameRotationButton leftRotationButton;
	public InGameRotationButton rightRotationButton;
	[Header("JumpDirection")]
	public CustomButton leftJumpDirectionButton;
	public CustomButton rightJumpDirectionButton;
	[Header("PlayerWeapon")]
	public Image playerWeaponUseImage;
	public GameObject playerWeaponActivationGroup;
	public Text weaponLockedNotification;
	/// <summary>
	/// Holds the running locked-weapon message coroutine. It is non-null only while that message
	/// shows, so ActivatePlayerWeapon starts no second one.
	/// </summary>
	private Coroutine weaponLockedCoroutine = null;
	[Header("NotificationBar")]
	public Text notificationBarText;
	public GameObject notificationBarRoot;
	[Header("RandomCoins")]
	public RandomCoins randomCoinsRect;
	[Header("FadeSettings")]
	public CanvasRenderer[] fadeExceptions;
	/// <summary>
	/// Set in OnStartGameplay; Restart ignores soft restarts within 0.5 s of this time.
	/// </summary>
	private float gamePlayStartTime;
	private bool initialized;
	/// <summary>
	/// Starts at float.MinValue so the cooldown checks in Update and ActivatePlayerWeapon pass
	/// before the weapon group is first hidden.
	/// </summary>
	private float lastPlayerWeaponUseTime = float.MinValue;
	/// <summary>
	/// Non-null while the notification bar is shown; ShowNotificationBar drops new messages rather
	/// than queueing them.
	/// </summary>
	private Coroutine notificationBarShowCoroutine;

	/// <summary>
	/// Fading in goes from alpha 0 to 1 over UIFader.standartFadeInTime, and fading out goes from 1
	/// to 0 over 0.3 s. A null target falls back to beforeStartGroup, and null exceptions fall back
	/// to the fadeExceptions field.
	/// </summary>
	public void FadeAlpha(bool inOrOut, GameObject targetRoot = null, CanvasRenderer[] exceptions = null)
	{
		SinglentonMonoBehaviour<UIFader>.instance.Fade(new FadeSettings
		{
			fadeGroupRoot = (!targetRoot) ? beforeStartGroup : targetRoot,
			startAlpha = ((!inOrOut) ? 1f : 0f),
			endAlpha = ((!inOrOut) ? 0f : 1f),
			fadeTime = ((!inOrOut) ? 0.3f : UIFader.standartFadeInTime),
			fadeExceptions = ((exceptions != null) ? exceptions : fadeExceptions),
			activateRoot = inOrOut
		});
	}

	private void Update()
	{
		// Adds the direction of each pressed button. If both are held with opposite directions
		// they cancel to 0 and no torque is applied that frame.
		int torqueDirection = ((!leftRotationButton.isPressed) ? 0 : leftRotationButton.direction) + ((!rightRotationButton.isPressed) ? 0 : rightRotationButton.direction);
		if (torqueDirection != 0)
		{
			GameControllerBase.instance.stickmanPlayer.ApplyPhysicsTorque(torqueDirection);
		}
		// Left gives -1, right gives +1, and holding both gives 0. It is assigned every frame, so
		// releasing the buttons stops the rotation.
		int weaponRotationDirection = ((weaponRotateLeftButton.customButtonState != CustomButton.CustomButtonState.pressed) ? 0 : (-1)) + ((weaponRotateRightButton.customButtonState != CustomButton.CustomButtonState.pressed) ? 0 : 1);
		StickmanPlayer.instance.playerWeaponSystem.rotationDirection = weaponRotationDirection;
		// Computed the same way as the weapon direction, but the run zone trigger is only called
		// while the result is nonzero.
		int jumpDirection = ((leftJumpDirectionButton.customButtonState != CustomButton.CustomButtonState.pressed) ? 0 : (-1)) + ((rightJumpDirectionButton.customButtonState != CustomButton.CustomButtonState.pressed) ? 0 : 1);
		if (jumpDirection != 0)
		{
			GameControllerBase.instance.runZoneTrigger.GetJumpDirectionRotation(jumpDirection);
		}
		// Cooldown fill is elapsed time over the delay. For example, with a 4 s delay and 1 s
		// elapsed the fill is 0.25; once the delay passes the fill is no longer updated.
		if (Time.time <= lastPlayerWeaponUseTime + GameControllerBase.instance.stickmanPlayer.playerWeaponUseDelay)
		{
			playerWeaponUseImage.fillAmount = (Time.time - lastPlayerWeaponUseTime) / GameControllerBase.instance.stickmanPlayer.playerWeaponUseDelay;
		}
	}

	public void UpdateMoneyText()
	{
		moneyText.text = SinglentonMonoBehaviour<GameData>.instance.GetFormatedMoneyText();
	}

	/// <summary>
	/// Can run many times, since LevelReset calls it. Button and info bar activation repeat on
	/// every call, but the initialized flag keeps the event handlers from being registered twice.
	/// Enum values not listed in the switches leave the objects untouched.
	/// </summary>
	public void Initialize()
	{
		switch (GameControllerBase.instance.stickmanPlayer.motionStartType)
		{
		case StickmanMotionStartType.jump:
			jumpStartButton.gameObject.SetActive(true);
			jumpStartButton.Initialize();
			break;
		case StickmanMotionStartType.run:
			runStartButton.gameObject.SetActive(true);
			break;
		}
		switch (GameControllerBase.instance.GetGameType())
		{
		case GameType.killer:
			killerInfoBarLayoutGroup.SetActive(true);
			parkourInfoBarLayoutGroup.SetActive(false);
			break;
		case GameType.parkour:
			killerInfoBarLayoutGroup.SetActive(false);
			parkourInfoBarLayoutGroup.SetActive(true);
			break;
		}
		if (!initialized)
		{
			GameEvents.RegisterEvent(GameEvent.on_start_motion, OnStartMotion);
			GameEvents.RegisterEvent(GameEvent.on_start_gameplay, OnStartGameplay);
		}
		initialized = true;
		UpdateMoneyText();
	}

	public void ShowPlayerWeaponActivation(bool show)
	{
		playerWeaponActivationGroup.SetActive(show);
	}

	public void ShowEnemiesCount(bool show)
	{
		enemiesCountText.gameObject.SetActive(show);
	}

	public void SetEnemiesCount(int enemies, int totalEnemies)
	{
		// For example, 3 and 10 display as "3/10".
		enemiesCountText.text = enemies + "/" + totalEnemies;
	}

	public void SendJumpInput()
	{
		if (GameControllerBase.instance.runZoneTrigger)
		{
			GameControllerBase.instance.runZoneTrigger.GetJumpInput();
		}
	}

	/// <summary>
	/// Passes null event data to simulate pointer exit and release, which clears the held state so
	/// Update stops reading these buttons as pressed.
	/// </summary>
	public void ResetWeaponRotationButtonStates()
	{
		weaponRotateRightButton.OnPointerExit(null);
		weaponRotateRightButton.OnPointerUp(null);
		weaponRotateLeftButton.OnPointerExit(null);
		weaponRotateLeftButton.OnPointerUp(null);
	}

	public void PlayerWeaponMenuClick()
	{
		ShowNotificationBar("\"Player weapons\" system still WorkInProgress,\n it will be released beta v0.2.", 3f);
	}

	public void CustomItemsMenuClick()
	{
		ShowNotificationBar("\"Custom items\" system still WorkInProgress,\n it will be released beta v0.4.", 3f);
	}

	/// <summary>
	/// The text is set before the fade-in so the bar never shows the previous message.
	/// </summary>
	public void ShowNotificationBar(string text, float timeDelay)
	{
		if (notificationBarShowCoroutine == null)
		{
			notificationBarText.text = text;
			FadeAlpha(true, notificationBarRoot);
			notificationBarShowCoroutine = StartCoroutine(notificationBarShow(true, text, timeDelay));
		}
	}

	/// <summary>
	/// The show and text parameters are not read. The second wait matches FadeAlpha's 0.3 s
	/// fade-out, so the handle is cleared, allowing a new message, only after the bar has fully
	/// faded.
	/// </summary>
	private IEnumerator notificationBarShow(bool show, string text, float timeDelay)
	{
		yield return new WaitForSeconds(timeDelay);
		FadeAlpha(false, notificationBarRoot);
		yield return new WaitForSeconds(0.3f);
		notificationBarShowCoroutine = null;
	}

	/// <summary>
	/// Uses the same index into stuntCells, so stuntCells needs at least as many entries as
	/// inGameStuntButtons.
	/// </summary>
	public void UpdateStuntsValues()
	{
		for (int i = 0; i < inGameStuntButtons.Length; i++)
		{
			inGameStuntButtons[i].SetStunt(stuntsManager.stuntCells[i].currentCellStunt);
		}
	}

	public void HandleUngrabButtonClick()
	{
		GameControllerBase.instance.stickmanPlayer.physicsAnimationController.physicsController.Ungrab(false);
	}

	public void GotoMainMenu()
	{
		GameControllerBase.instance.GotoMainMenu();
	}

	public void ExitMenu()
	{
		FadeAlpha(false, gameMenuRoot, null);
	}

	/// <summary>
	/// The recoloring below runs whether activate is true or false. It addresses children purely by
	/// index, so the MenuGroup hierarchy order must match these paths.
	/// </summary>
	public void ActivateInGameMenu(bool activate)
	{
		if (activate)
		{
			FadeAlpha(true, gameMenuRoot, null);
		}
		// GameObject.Find returns only active objects, so MenuGroup must be active when this runs.
		GameObject menuGroup = GameObject.Find("MenuGroup").gameObject;
		menuGroup.transform.GetChild(0).gameObject.GetComponent<Image>().color = (new Color32(0, 0, 0, 165));
		menuGroup.transform.GetChild(1).gameObject.GetComponent<Image>().color = (new Color32(134, 13, 116, 255));
		menuGroup.transform.GetChild(1).gameObject.transform.GetChild(0).gameObject.GetComponent<Image>().color = (new Color32(40, 47, 48, 255));
		menuGroup.transform.GetChild(1).gameObject.transform.GetChild(1).gameObject.GetComponent<Text>().color = (Color.white);
		menuGroup.transform.GetChild(1).gameObject.transform.GetChild(2).gameObject.GetComponent<Image>().color = (Color.white);
		menuGroup.transform.GetChild(1).gameObject.transform.GetChild(2).gameObject.transform.GetChild(0).GetComponent<Text>().color = (new Color32(40, 47, 48, 255));
		menuGroup.transform.GetChild(1).gameObject.transform.GetChild(3).gameObject.GetComponent<Image>().color = (Color.white);
		menuGroup.transform.GetChild(1).gameObject.transform.GetChild(3).gameObject.transform.GetChild(0).GetComponent<Text>().color = (new Color32(40, 47, 48, 255));
	}


	public void SkipLevel()
	{
		GameControllerBase.instance.SkipLevel();
	}

	public void ShowUngrabButton(bool show)
	{
		FadeAlpha(show, ungrabButton);
	}

	/// <summary>
	/// Runs on the start-gameplay event, after OnStartMotion has shown the jump direction chooser
	/// in run mode; here it is hidden again if still active.
	/// </summary>
	private void OnStartGameplay()
	{
		gamePlayStartTime = Time.time;
		if (GameControllerBase.instance.stickmanPlayer.motionStartType == StickmanMotionStartType.run)
		{
			FadeAlpha(false, runStartButton.gameObject);
		}
		FadeAlpha(true, afterStartGroup);
		if (jumpDirectionChooseGroup != null && jumpDirectionChooseGroup.activeSelf)
		{
			FadeAlpha(false, jumpDirectionChooseGroup);
		}
	}

	/// <summary>
	/// Runs on the start-motion event and hides the pre-start UI.
	/// </summary>
	private void OnStartMotion()
	{
		FadeAlpha(false, beforeStartGroup);
		if (GameControllerBase.instance.stickmanPlayer.motionStartType == StickmanMotionStartType.run)
		{
			FadeAlpha(true, jumpDirectionChooseGroup);
		}
	}

	/// <summary>
	/// Writes only the text for the current game type. For example, parkour with (2, 3) sets
	/// lifesCountParkourText to "2/3"; other game types write nothing.
	/// </summary>
	public void SetLifesCount(int current, int total)
	{
		if (GameControllerBase.instance.GetGameType() == GameType.parkour)
		{
			lifesCountParkourText.text = current + "/" + total;
		}
		else if (GameControllerBase.instance.GetGameType() == GameType.killer)
		{
			lifesCountKillerText.text = current + "/" + total;
		}
	}

	public void SetHealthBarValue(float value)
	{
		playerHealthbar.SetValue(value);
	}

	public void NextLevel()
	{
		GameControllerBase.instance.NextLevel();
	}

	public void RestartHard()
	{
		GameControllerBase.instance.RestartLevelHard();
	}

	/// <summary>
	/// Reads the lives text from the object named "LifesCountText". "1/1" forces a hard restart;
	/// otherwise a soft restart happens only more than 0.5 s after gameplay started. The camera is
	/// retargeted to the "spine0" limb in every case, even when no restart runs.
	/// </summary>
	public void Restart()
	{
		if (GameObject.Find("LifesCountText").gameObject.GetComponent<Text>().text == "1/1")
		{
			GameControllerBase.instance.RestartLevelHard();
		}
		else if (Time.time > gamePlayStartTime + 0.5f)
		{
			GameControllerBase.instance.RestartLevel();
		}
		CameraFollow.instance.SetCameraTarget(StickmanSkeletonUtils.GetSkeletonLimb(GameObject.Find("StickmanPlayer").gameObject.GetComponent<StickmanPhysicsAnimation>().animationController.GetSkeletonLimbs(), "spine0").GetLimbTransform());
	}

	/// <summary>
	/// Returns the UI to its before-start state. Initialize runs again but does not re-register
	/// events. Jump direction buttons are released so Update stops sending jump directions, and the
	/// lives reduction animation plays last.
	/// </summary>
	public void LevelReset()
	{
		FadeAlpha(true, beforeStartGroup);
		FadeAlpha(false, afterStartGroup);
		Initialize();
		jumpStartButton.LevelReset();
		runStartButton.LevelReset();
		if (GameControllerBase.instance.stickmanPlayer.motionStartType == StickmanMotionStartType.run)
		{
			runStartButton.gameObject.SetActive(true);
			FadeAlpha(true, runStartButton.gameObject);
		}
		leftJumpDirectionButton.OnPointerExit(null);
		leftJumpDirectionButton.OnPointerUp(null);
		rightJumpDirectionButton.OnPointerExit(null);
		rightJumpDirectionButton.OnPointerUp(null);
		gameInfoBar.PlayLifesReductionAnimation();
	}

	/// <summary>
	/// Clears both rotation buttons so Update applies no leftover torque, then swaps the
	/// after-start group with the weapon group. Hiding the weapon group records the time that
	/// starts the cooldown.
	/// </summary>
	public void ShowPlayerWeaponGroup(bool show)
	{
		leftRotationButton.customButtonState = CustomButton.CustomButtonState.none;
		rightRotationButton.customButtonState = CustomButton.CustomButtonState.none;
		FadeAlpha(!show, afterStartGroup);
		FadeAlpha(show, playerWeaponGroup);
		if (!show)
		{
			lastPlayerWeaponUseTime = Time.time;
		}
	}

	/// <summary>
	/// Coins are granted only when the ad callback reports complete; any other result does nothing.
	/// </summary>
	public void GetRandomCoinsReward()
	{
		AdManager.instance.ShowRewarded(new RewardedParams
		{
			placement = "coinsReward",
			callback = delegate(RewardedResult t)
			{
				if (t == RewardedResult.complete)
				{
					FadeCoinsRandomAlpha(true);
					randomCoinsRect.GetCoinsValue();
				}
			}
		});
	}

	public void FadeCoinsRandomAlpha(bool show)
	{
		FadeAlpha(show, randomCoinsRect.gameObject);
	}

	public void DeactivatePlayerWeapon()
	{
		GameControllerBase.instance.stickmanPlayer.playerWeaponSystem.DeactivatePlayerWeapon();
	}

	/// <summary>
	/// When weapons are allowed, activation also waits out the cooldown since
	/// lastPlayerWeaponUseTime. When they are not, a message shows unless one is already running,
	/// and it is chosen by whether levelID is below 15.
	/// </summary>
	public void ActivatePlayerWeapon()
	{
		if (GameControllerBase.instance.canUseWeapon)
		{
			if (Time.time > lastPlayerWeaponUseTime + GameControllerBase.instance.stickmanPlayer.playerWeaponUseDelay)
			{
				GameControllerBase.instance.stickmanPlayer.playerWeaponSystem.ActivatePlayerWeapon();
			}
		}
		else if (weaponLockedCoroutine == null)
		{
			if (GameControllerBase.instance.levelID < 15)
			{
				weaponLockedNotification.text = "<size=20>Unlocks at</size>\nLevel 16";
			}
			else
			{
				weaponLockedNotification.text = "Can't use\nweapon";
			}
			weaponLockedCoroutine = StartCoroutine(runWeaponLockedNotification());
		}
	}

	/// <summary>
	/// Fades the message in, holds it for 2 s, then starts the fade-out and clears the handle at
	/// once, so a new message may begin during the fade.
	/// </summary>
	private IEnumerator runWeaponLockedNotification()
	{
		FadeAlpha(true, weaponLockedNotification.gameObject);
		yield return new WaitForSeconds(2f);
		FadeAlpha(false, weaponLockedNotification.gameObject);
		weaponLockedCoroutine = null;
	}
	/// <summary>
	/// Recolors the objects named "MenuButton" and "HardRestartButton" and their first children.
	/// Both must exist and be active when the scene starts, or Find returns null.
	/// </summary>
	public void Start()
    {
		GameObject menuButton = GameObject.Find("MenuButton").gameObject;
		menuButton.GetComponent<Image>().color = (new Color32(40, 47, 48, 255));
		menuButton.transform.GetChild(0).gameObject.GetComponent<Image>().color = (Color.white);
		GameObject hardRestartButton = GameObject.Find("HardRestartButton").gameObject;
		hardRestartButton.GetComponent<Image>().color = (new Color32(40, 47, 48, 255));
		hardRestartButton.transform.GetChild(0).gameObject.GetComponent<Image>().color = (Color.white);
    }

	/// <summary>
	/// Same as the completed-ad branch of GetRandomCoinsReward, but without showing an ad.
	/// </summary>
	public void Wait()
    {
		FadeCoinsRandomAlpha(true);
		randomCoinsRect.GetCoinsValue();
	}
}
