/*
 * Owns the jump direction that StickmanPlayer.Jump uses. The rotation input turns it within 0-90
 * degrees and shows it on the model, and GetJumpInput sends a run-jump event.
 */
using UnityEngine;

public class RunZoneTrigger : MonoBehaviour
{
	public Vector2 jumpDirection = new Vector2(1f, 1f).normalized;
	// Degrees a second.
	public float rotationSpeed = 45f;

	// Turns the jump direction within 0-90 degrees.
	public void GetJumpDirectionRotation(int dir)
	{
		// For example, at 45° with dir 1, speed 45 and a 0.1 s frame, the new angle is 49.5°.
		float angle = Mathf.Clamp(Mathf.Atan2(jumpDirection.y, jumpDirection.x) * Mathf.Rad2Deg + dir * rotationSpeed * Time.deltaTime, 0f, 90f) * Mathf.Deg2Rad;
		jumpDirection = new Vector2(Mathf.Cos(angle), Mathf.Sin(angle));
		GameControllerBase.instance.stickmanPlayer.physicsAnimationController.animationController.SetJumpFromPositionDirection(jumpDirection);
	}

	public void GetJumpInput()
	{
		InputManager.instance.TriggerRunJumpInputEvent(new JumpEventParams());
	}
}
