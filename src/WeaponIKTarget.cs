/*
 * Serializable wrapper holding the transform that WeaponIK turns toward.
 */
using System;
using UnityEngine;

[Serializable]
public class WeaponIKTarget
{
	public Transform target;
}
