/*
 * A level-select button that shows its number and sends clicks to its group with its stored id and
 * type. It also toggles child groups to show one of three states. Start recolours some objects
 * found by name, plus its own image and children at fixed indices.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuLevelButton : MonoBehaviour
{
	public GameObject[] completedGroup;

	public GameObject lockedGroup;

	public Text levelIDText;

	public MenuLevelButtonsGroup manager;

	/// <summary>
	/// This holds the last state passed to SetState. It is stored before the visuals change. A
	/// value outside the three handled cases changes no object.
	/// </summary>
	public MenuLevelButtonState state;

	public int levelID;

	public int levelType;

	/// <summary>
	/// Only the label changes here. levelID, which HandleClick sends, is a separate field and is
	/// left as it is.
	/// </summary>
	public void SetLevelID(int id)
	{
		levelIDText.text = id.ToString();
	}

	public void HandleClick()
	{
		manager.HandleButtonClick(levelID, levelType);
	}

	public void SetState(MenuLevelButtonState _state)
	{
		state = _state;
		switch (_state)
		{
			case MenuLevelButtonState.unlocked:
				{
					SetUnlocked();
					break;
				}
			case MenuLevelButtonState.locked:
				{
					SetLocked();
					break;
				}
			case MenuLevelButtonState.completed:
				{
					SetCompleted();
					break;
				}
		}
	}

	/// <summary>
	/// Completed shows every completed-group object. Unlocked and locked hide them all, and only
	/// locked shows the lock group.
	/// </summary>
	protected void SetCompleted()
	{
		for (int i = 0; i < completedGroup.Length; i++)
		{
			completedGroup[i].SetActive(true);
		}
		lockedGroup.SetActive(false);
	}

	protected void SetUnlocked()
	{
		for (int i = 0; i < completedGroup.Length; i++)
		{
			completedGroup[i].SetActive(false);
		}
		lockedGroup.SetActive(false);
	}

	protected void SetLocked()
	{
		for (int i = 0; i < completedGroup.Length; i++)
		{
			completedGroup[i].SetActive(false);
		}
		lockedGroup.SetActive(true);
	}
	public void Start()
	{
		// Rect, Rect2 and Handle are found scene-wide, so with several buttons each Start
		// recolours the same first match. Children 1, 4 and 5 must exist, or GetChild throws.
		GameObject.Find("Rect").gameObject.GetComponent<Image>().color = new Color32(134, 13, 116, 255);
		GameObject.Find("Rect2").gameObject.GetComponent<Image>().color = new Color32(2, 142, 143, 255);
		GameObject.Find("Handle").gameObject.GetComponent<Image>().color = Color.white;
		gameObject.GetComponent<Image>().color = new Color32(134, 13, 116, 255);
		gameObject.transform.GetChild(1).gameObject.GetComponent<Image>().color = new Color32(40, 47, 48, 255);
		gameObject.transform.GetChild(4).gameObject.GetComponent<Text>().color = Color.white;
		gameObject.transform.GetChild(5).gameObject.GetComponent<Image>().color = new Color32(40, 47, 48, 255);
		gameObject.transform.GetChild(5).gameObject.transform.GetChild(0).gameObject.GetComponent<Image>().color = Color.white;
	}
}
