/*
 * Keeps named poses as lists of limb local positions and rotations. A pose is saved from any
 * skeleton holder and applied to any skeleton holder, with limbs matched by name, so one pose can
 * be put on another skeleton that uses the same limb names.
 */
using System.Collections.Generic;
using UnityEngine;

public class StickmanSkeletonPoseHolder : MonoBehaviour
{
	public List<StickmanSkeletonPose> poses;

	/// <summary>
	/// Stores every limb's local position and rotation, replacing a pose of the same name.
	/// </summary>
	public void SavePose(string poseName, IStickmanSkeletonHolder skeleton)
	{
		// A new pose object each time, so a replaced pose's list is left untouched.
		StickmanSkeletonPose pose = new StickmanSkeletonPose();
		pose.poseName = poseName;
		pose.limbsLocations = new List<StickmanSkeletonLimbLocationHolder>();
		foreach (StickmanSkeletonLimb limb in skeleton.GetSkeletonLimbs())
		{
			Transform t = limb.GetLimbTransform();
			pose.limbsLocations.Add(new StickmanSkeletonLimbLocationHolder { limbName = limb.GetLimbName(), localPosition = t.localPosition, localRotation = t.localRotation });
		}
		// Saving "idle" twice keeps a single entry, the newer one, at the older one's index.
		int index = poses.FindIndex(p => p.poseName == poseName);
		if (index >= 0)
			poses[index] = pose;
		else
			poses.Add(pose);
	}

	/// <summary>
	/// Does nothing when no pose has that name.
	/// </summary>
	public void ApplyPose(string poseName, IStickmanSkeletonHolder skeleton)
	{
		// Takes the first pose with that name.
		StickmanSkeletonPose pose = poses.Find(p => p.poseName == poseName);
		if (pose == null)
			return;
		foreach (StickmanSkeletonLimbLocationHolder location in pose.limbsLocations)
		{
			StickmanSkeletonLimb limb = StickmanSkeletonUtils.GetSkeletonLimb(skeleton.GetSkeletonLimbs(), location.limbName);
			// Pose limbs the skeleton lacks are skipped; skeleton limbs missing from the pose keep
			// their current transforms.
			if (limb == null)
				continue;
			limb.GetLimbTransform().localPosition = location.localPosition;
			limb.GetLimbTransform().localRotation = location.localRotation;
		}
	}
}
