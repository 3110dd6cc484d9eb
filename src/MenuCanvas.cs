/*
 * Drives the main menu. On Start it starts music, initialises ads, adds a banner object and shows
 * a one-time hint group. It then finds scene objects by name and restyles, moves, hides, clones or
 * destroys them. The level groups are shown and hidden by fading the main group one way and a
 * level-button group the other, using the shared UIFader singleton. HandleButtonClick takes a
 * level id and a mode type and checks that level's PlayerPrefs value. Only when the value is
 * positive does it stop fades, slow motion, events and coroutines, then load the matching scene.
 */
using ValdatixUtils;
using ValdatixUtils.Monetization;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MenuCanvas : MonoBehaviour
{
	public GameObject mainGroup;

	public MenuLevelButtonsGroup parkourButtonsGroup;

	public MenuLevelButtonsGroup killerButtonsGroup;

	public GameObject spawnClickGroup;

	/// <summary>
	/// Every fade this canvas starts passes these renderers to the fader as exceptions.
	/// </summary>
	[Header("FadeSettings")]
	public CanvasRenderer[] fadeExceptions;

	/// <summary>
	/// When inOrOut is true, alpha goes from 0 to 1 and the fader is told to activate the root.
	/// When false, alpha goes from 1 to 0 with activateRoot off. With no target the whole canvas
	/// object fades. Every fade lasts 0.3 seconds.
	/// </summary>
	public void FadeAlpha(bool inOrOut, GameObject targetGo = null)
	{
		FadeSettings fadeSetting = new FadeSettings()
		{
			fadeGroupRoot = (targetGo == null ? base.gameObject : targetGo),
			startAlpha = (inOrOut ? 0f : 1f),
			endAlpha = (inOrOut ? 1f : 0f),
			fadeTime = 0.3f,
			fadeExceptions = fadeExceptions,
			activateRoot = inOrOut
		};
		SinglentonMonoBehaviour<UIFader>.instance.Fade(fadeSetting);
	}

	private void Start()
	{
		SinglentonMonoBehaviour<EffectsManager>.instance.PlayMusic();
		AdManager.instance.Initialize();
		(new GameObject("AdsNIA")).AddComponent<MopubBanner>();
		// The hint group is shown only while this key is missing or 0. This method never writes
		// the key.
		if (PlayerPrefs.GetInt("showed-menu-spawn-click", 0) == 0)
		{
			spawnClickGroup.SetActive(true);
		}
		SceneTransitionCanvas.instance.DisableTransition();
		// GameObject.Find returns only active objects with an exact name match. If a name is
		// missing or inactive, the chained access below throws and the rest of Start is skipped.
		GameObject logoHolder = GameObject.Find("LogoHolder").gameObject;
		// A top-centre anchor and pivot make anchoredPosition measure from the top edge. So y -45
		// puts the logo 45 units below it.
		logoHolder.GetComponent<RectTransform>().anchorMax = new Vector2(0.5f, 1f);
		logoHolder.GetComponent<RectTransform>().anchorMin = new Vector2(0.5f, 1f);
		logoHolder.GetComponent<RectTransform>().pivot = new Vector2(0.5f, 1f);
		logoHolder.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, -45f);
		GameObject subtitle = GameObject.Find("Stickman (1)").gameObject;
		subtitle.GetComponent<RectTransform>().anchorMax = new Vector2(0.5f, 1f);
		subtitle.GetComponent<RectTransform>().anchorMin = new Vector2(0.5f, 1f);
		subtitle.GetComponent<RectTransform>().pivot = new Vector2(0.5f, 1f);
		subtitle.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, -122f);
		subtitle.GetComponent<RectTransform>().sizeDelta = new Vector2(405f, 112f);
		Text subtitleText = subtitle.GetComponent<Text>();
		subtitleText.text = "4 PRO";
		// Best fit lets the text scale up to size 200 inside the 405 by 112 box set above.
		subtitleText.resizeTextForBestFit = true;
		subtitleText.resizeTextMaxSize = 200;
		subtitleText.color = new Color32(134, 13, 116, 255);
		// All three social buttons are found before any is deactivated, because Find cannot see an
		// object once it is inactive.
		GameObject vkButton = GameObject.Find("VK");
		GameObject youtubeButton = GameObject.Find("Youtube");
		GameObject facebookButton = GameObject.Find("Facebook");
		GameObject versionText = GameObject.Find("version-text").gameObject;
		versionText.GetComponent<Text>().text = "v0.3.0";
		versionText.GetComponent<Text>().color = new Color32(2, 142, 143, 255);
		facebookButton.transform.parent.GetComponent<Image>().enabled = false;
		vkButton.transform.parent.GetComponent<Image>().enabled = false;
		facebookButton.SetActive(false);
		vkButton.SetActive(false);
		youtubeButton.SetActive(false);
		GameObject.Find("MoreGames").SetActive(false);
		GameObject restartButton = GameObject.Find("Restart");
		restartButton.GetComponent<RectTransform>().localPosition = new Vector3(0f, -135f, 0f);
		restartButton.GetComponent<Image>().color = new Color32(40, 47, 48, 255);
		restartButton.GetComponent<Image>().type = Image.Type.Simple;
		restartButton.GetComponent<Image>().preserveAspect = true;
		// The first child's image is tinted white against the dark grey button.
		restartButton.transform.GetChild(0).gameObject.GetComponent<Image>().color = Color.white;
		GameObject title = GameObject.Find("Stickman").gameObject;
		title.GetComponent<RectTransform>().anchorMax = new Vector2(0.5f, 1f);
		title.GetComponent<RectTransform>().anchorMin = new Vector2(0.5f, 1f);
		title.GetComponent<RectTransform>().pivot = new Vector2(0.5f, 1f);
		title.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, 10f);
		title.GetComponent<RectTransform>().sizeDelta = new Vector2(1000f, 125f);
		title.GetComponent<Text>().resizeTextForBestFit = true;
		title.GetComponent<Text>().resizeTextMaxSize = 300;
		// Camera.main needs a camera tagged MainCamera, or the next line throws. The solid clear
		// colour is the same as the version text colour.
		Camera mainCamera = Camera.main;
		mainCamera.clearFlags = CameraClearFlags.Color;
		mainCamera.backgroundColor = new Color32(2, 142, 143, 255);
		// Both mode buttons get the same treatment. The first child is hidden, the image becomes a
		// simple dark grey one sized 176 by 160, and the second child is resized to 100 by 100.
		// The buttons sit mirrored at x -130 and 130.
		GameObject parkourModeButton = GameObject.Find("ParkourModeButton").gameObject;
		parkourModeButton.transform.GetChild(0).gameObject.SetActive(false);
		Image parkourModeImage = parkourModeButton.GetComponent<Image>();
		parkourModeImage.color = new Color32(40, 47, 48, 255);
		parkourModeImage.type = Image.Type.Simple;
		parkourModeImage.preserveAspect = true;
		parkourModeButton.GetComponent<RectTransform>().sizeDelta = new Vector2(176f, 160f);
		parkourModeButton.GetComponent<RectTransform>().localPosition = new Vector3(-130f, -27f, 0f);
		GameObject parkourModeIcon = parkourModeButton.transform.GetChild(1).gameObject;
		parkourModeIcon.GetComponent<RectTransform>().sizeDelta = new Vector2(100f, 100f);
		parkourModeIcon.GetComponent<RectTransform>().localPosition = new Vector3(5f, 0f, 0f);
		parkourModeIcon.GetComponent<Image>().color = Color.white;
		GameObject.Find("Disclaimer").gameObject.SetActive(false);
		GameObject killerModeButton = GameObject.Find("KillerModeButton").gameObject;
		killerModeButton.transform.GetChild(0).gameObject.SetActive(false);
		Image killerModeImage = killerModeButton.GetComponent<Image>();
		killerModeImage.color = new Color32(40, 47, 48, 255);
		killerModeImage.type = Image.Type.Simple;
		killerModeImage.preserveAspect = true;
		killerModeButton.GetComponent<RectTransform>().sizeDelta = new Vector2(176f, 160f);
		killerModeButton.GetComponent<RectTransform>().localPosition = new Vector3(130f, -27f, 0f);
		GameObject killerModeIcon = killerModeButton.transform.GetChild(1).gameObject;
		killerModeIcon.GetComponent<RectTransform>().sizeDelta = new Vector2(100f, 100f);
		killerModeIcon.GetComponent<RectTransform>().localPosition = new Vector3(0f, 0f, 0f);
		killerModeIcon.GetComponent<Image>().color = Color.white;
		// The three ground sprites use the same dark grey as the buttons.
		GameObject.Find("Ground").gameObject.GetComponent<SpriteRenderer>().color = new Color32(40, 47, 48, 255);
		GameObject.Find("Ground (1)").gameObject.GetComponent<SpriteRenderer>().color = new Color32(40, 47, 48, 255);
		GameObject.Find("Ground (2)").gameObject.GetComponent<SpriteRenderer>().color = new Color32(40, 47, 48, 255);
		// Destroy is deferred to the end of the frame, so the object is still in the scene for the
		// rest of Start.
		UnityEngine.Object.Destroy(GameObject.Find("Truck").gameObject);
		// Clones are copies of whatever active objects carry these names, placed at fixed world
		// positions. All three barrels are copies of the same source object.
		UnityEngine.Object.Instantiate(GameObject.Find("Tower"), new Vector3(-18f, -11f, 0f), Quaternion.identity);
		UnityEngine.Object.Instantiate(GameObject.Find("Barrel"), new Vector3(-17f, -9f, 0f), Quaternion.identity);
		UnityEngine.Object.Instantiate(GameObject.Find("Barrel"), new Vector3(-18.7f, -9f, 0f), Quaternion.identity);
		UnityEngine.Object.Instantiate(GameObject.Find("Barrel"), new Vector3(-18.3f, -6.9f, 0f), Quaternion.identity);
		GameObject.Find("StickmanEnemy (7)").transform.position = new Vector3(-18f, -1.6f, 0f);
		GameObject.Find("StickmanEnemy (7)").transform.rotation = new Quaternion(0f, 180f, 0f, 1f);
		// Destroy is deferred, so GetChild(1) still returns the original second child. The indices
		// do not shift after the first destroy.
		GameObject boxCopy = UnityEngine.Object.Instantiate(GameObject.Find("Box_2"), new Vector3(-14.9f, -9.32f, 0f), Quaternion.identity);
		UnityEngine.Object.Destroy(boxCopy.transform.GetChild(0).gameObject);
		UnityEngine.Object.Destroy(boxCopy.transform.GetChild(1).gameObject);
		UnityEngine.Object.Instantiate(GameObject.Find("Box_2"), new Vector3(-14.9f, -6.2f, 0f), Quaternion.identity);
		GameObject.Find("StickmanEnemy (5)").transform.position = new Vector3(-12f, -8.42f, 0f);
		UnityEngine.Object.Destroy(GameObject.Find("StickmanEnemy (2)").gameObject);
	}

	public void OpenMoreGames()
	{
	}

	public void OpenYoutube()
	{
	}

	public void OpenFacebook()
	{
	}

	public void OpenVK()
	{
	}

	/// <summary>
	/// With activate true, the main group fades out and the parkour group fades in. With false, the
	/// reverse happens, so one handler both opens and closes the group. Button states are refreshed
	/// on every call, closing included.
	/// </summary>
	public void ActivateParkourLevelsGroup(bool activate)
	{
		FadeAlpha(!activate, mainGroup);
		FadeAlpha(activate, parkourButtonsGroup.gameObject);
		parkourButtonsGroup.UpdateButtonStates();
	}

	public void ActivateKillerLevelsGroup(bool activate)
	{
		FadeAlpha(!activate, mainGroup);
		FadeAlpha(activate, killerButtonsGroup.gameObject);
		killerButtonsGroup.UpdateButtonStates();
	}

	/// <summary>
	/// Reloading the active scene by name runs Start again, along with all its scene edits, on
	/// fresh objects.
	/// </summary>
	public void RestartMenu()
	{
		SceneTransitionCanvas.instance.LoadScene(SceneManager.GetActiveScene().name);
	}

	/// <summary>
	/// Type 0 means parkour and type 1 means killer. Any other type does nothing, and so does a
	/// level whose stored value is 0 or missing. Example: id 3, type 1, stored value 1 loads
	/// "Killer_3".
	/// </summary>
	public void HandleButtonClick(int id, int type)
	{
		if (type == 0)
		{
			if (PlayerPrefs.GetInt(SerializedGameData.instance.GetParkourFormat(id), 0) > 0)
			{
				// Fades, slow motion, event registrations and coroutines are cleared before the
				// scene transition starts.
				SinglentonMonoBehaviour<UIFader>.instance.StopFade();
				SinglentonMonoBehaviour<SlowmotionManager>.instance.StopSlowmotion();
				GameEvents.UnregisterAllEvents();
				SinglentonMonoBehaviour<CoroutineManager>.instance.StopAllCoroutines();
				SceneTransitionCanvas.instance.LoadScene(string.Concat("Parkour_", id));
			}
		}
		else if (type == 1 && PlayerPrefs.GetInt(SerializedGameData.instance.GetKillerFormat(id), 0) > 0)
		{
			SinglentonMonoBehaviour<UIFader>.instance.StopFade();
			SinglentonMonoBehaviour<SlowmotionManager>.instance.StopSlowmotion();
			GameEvents.UnregisterAllEvents();
			SinglentonMonoBehaviour<CoroutineManager>.instance.StopAllCoroutines();
			SceneTransitionCanvas.instance.LoadScene(string.Concat("Killer_", id));
		}
	}
}
