/*
 * Sends one run start input event; later clicks are ignored until LevelReset is called.
 */
using UnityEngine;

public class RunStartButton : MonoBehaviour
{
	private bool used;

	public void HandleClick()
	{
		if (used)
			return;
		used = true;
		InputManager.instance.TriggerRunStartInputEvent(new RunStartEventParams());
	}

	public void LevelReset()
	{
		used = false;
	}
}
