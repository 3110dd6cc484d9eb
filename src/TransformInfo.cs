/*
 * Serializable snapshot of a transform's local position, scale and rotation, which Apply copies
 * back onto any transform.
 */
using UnityEngine;
using System;

#region Info Classes
[System.Serializable]
public class TransformInfo
{
	public Vector3 localPosition;
	public Vector3 localScale;
	public Quaternion localRotation;

	public TransformInfo(Transform copy)
	{
		this.localPosition = copy.localPosition;
		this.localScale = copy.localScale;
		this.localRotation = copy.localRotation;
	}

	public void Apply(Transform target)
	{
		target.localPosition = this.localPosition;
		target.localScale = this.localScale;
		target.localRotation = this.localRotation;
	}
}
#endregion
