using System;
using UnityEngine;

/// <summary>
/// Offset and rotation from an animation limb to the physics limb of the same name.
/// </summary>
[Serializable]
public class StickmanPoseConvertionInfo
{
	public string limbName;
	public Vector3 relativePosition;
	public Quaternion relativeRotation;
}
