using UnityEngine;

public class MenuLevelButtonsGroup : MonoBehaviour
{
	public MenuCanvas menuCanvas;

	/// <summary>
	/// Sets every level button below from its saved progress and labels it with its id + 1.
	/// </summary>
	public void UpdateButtonStates()
	{
		foreach (MenuLevelButton button in GetComponentsInChildren<MenuLevelButton>())
		{
			string key = button.levelType == 0 ? SerializedGameData.instance.GetParkourFormat(button.levelID) : SerializedGameData.instance.GetKillerFormat(button.levelID);
			button.SetState((MenuLevelButtonState)PlayerPrefs.GetInt(key, 0));
			button.SetLevelID(button.levelID + 1);
		}
	}

	public void HandleButtonClick(int id, int type)
	{
		menuCanvas.HandleButtonClick(id, type);
	}
}
