/*
 * One limb's saved local position and rotation inside a named pose.
 */
using System;
using UnityEngine;

[Serializable]
public class StickmanSkeletonLimbLocationHolder
{
	public string limbName;
	public Vector3 localPosition;
	public Quaternion localRotation;
}
