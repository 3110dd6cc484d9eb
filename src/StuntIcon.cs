/*
 * Pairs a stunt name with the sprite shown for it.
 */
using UnityEngine;

[System.Serializable]
public class StuntIcon
{
	public string stuntName;

	public Sprite stuntSprite;
}
