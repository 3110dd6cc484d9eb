using UnityEngine;

/// <summary>
/// Joins a stickman's animation model and physics model.
/// </summary>
public class StickmanPhysicsAnimation : MonoBehaviour
{
	public StickmanAnimationController animationController;
	public StickmanPhysicsController physicsController;

	void Awake()
	{
		animationController.Initialize(this);
	}
}
