using UnityEngine;

public class StickmanPhysicsController : MonoBehaviour, IStickmanSkeletonHolder
{
	public StickmanPhysicsLimb[] physicsLimbs;

	public StickmanSkeletonLimb[] GetSkeletonLimbs()
	{
		return physicsLimbs;
	}

	public void Ungrab(bool forced)
	{
		CanvasManager.instance.inGameCanvasController.ShowUngrabButton(false);
	}

	/// <summary>
	/// Puts each physics limb on the animation limb of the same name through the conversion infos
	/// (the animation controller's initialization group when null) and stops it.
	/// </summary>
	public void CloneLimbsToAnimationLimbs(StickmanPoseConvertionInfoGroup group)
	{
		StickmanAnimationController animationController = transform.GetComponentInParentRecursively<StickmanPhysicsAnimation>(false).animationController;
		if (group == null)
			group = animationController.GetInitializationConvertionGroup();
		foreach (StickmanPoseConvertionInfo info in group.convertionInfos)
		{
			StickmanPhysicsLimb limb = StickmanSkeletonUtils.GetPhysicsLimb(physicsLimbs, info.limbName);
			Transform anchor = StickmanSkeletonUtils.GetSkeletonLimb(animationController.animationLimbs, info.limbName).GetLimbTransform();
			limb.transform.position = anchor.position + info.relativePosition;
			limb.transform.rotation = info.relativeRotation * anchor.rotation;
			limb.rb.velocity = Vector3.zero;
			limb.rb.angularVelocity = Vector3.zero;
		}
	}
}
