using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Modal text with up to buttons.Length buttons (each an Image with a Text child). A press closes the
/// window and runs that button's action; the back key only closes it.
/// </summary>
public class DialogWindow : MonoBehaviour, ICloseEventHandler
{
	public static DialogWindow instance;

	public GameObject root;

	public Text dialogText;

	public GameObject[] buttons;

	public Color defaultNoColor = new Color(0.53f, 0.05f, 0.45f, 1f);

	public Color defaultYesColor = new Color(0.01f, 0.56f, 0.56f, 1f);

	private DialogButtonSettings[] currentButtons;

	private void Awake()
	{
		instance = this;
	}

	private void OnDestroy()
	{
		if (instance == this)
		{
			instance = null;
		}
	}

	public void ShowWindow(string text, params DialogButtonSettings[] buttonSettings)
	{
		currentButtons = buttonSettings;
		root.SetActive(true);
		dialogText.text = text;
		for (int i = 0; i < buttons.Length; i++)
		{
			buttons[i].SetActive(i < buttonSettings.Length);
			if (i < buttonSettings.Length)
			{
				buttons[i].GetComponent<Image>().color = buttonSettings[i].buttonColor;
				buttons[i].GetComponentInChildren<Text>().text = buttonSettings[i].buttonText;
			}
		}
		KeyEventHandler.instance.SetCloseEventHandler(this);
	}

	public void ShowDefaultNotification(string text, string buttonText, System.Action action)
	{
		ShowWindow(text, new DialogButtonSettings
		{
			buttonText = buttonText,
			buttonColor = defaultYesColor,
			action = action
		});
	}

	/// <summary>
	/// Called by the scene's button number index.
	/// </summary>
	public void PressButton(int index)
	{
		DialogButtonSettings pressed = currentButtons != null && index < currentButtons.Length ? currentButtons[index] : null;
		CloseWindow();
		if (pressed != null && pressed.action != null)
		{
			pressed.action();
		}
	}

	public void CloseEvent()
	{
		CloseWindow();
	}

	private void CloseWindow()
	{
		currentButtons = null;
		root.SetActive(false);
		if (KeyEventHandler.instance.currentCloseHandler == (ICloseEventHandler)this)
		{
			KeyEventHandler.instance.SetCloseEventHandler(null);
		}
	}
}
