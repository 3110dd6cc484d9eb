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
		// Nothing else hides it; the HUD's Initialize shows it again on a level reset.
		gameObject.SetActive(false);
		InputManager.instance.TriggerJumpInputEvent(new JumpEventParams());
	}

	public void LevelReset()
	{
		used = false;
	}
}
