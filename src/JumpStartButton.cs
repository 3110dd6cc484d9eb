using UnityEngine;

public class JumpStartButton : MonoBehaviour
{
	private bool used;

	public void Initialize()
	{
		used = false;
	}

	public void HandleClick()
	{
		if (used)
			return;
		used = true;
		InputManager.instance.TriggerJumpInputEvent(new JumpEventParams());
	}

	public void LevelReset()
	{
		used = false;
	}
}
