/*
 * Serializable shop record of one outfit item: name, id, price, purchase state, prefab and float
 * properties.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class OutfitItemData
{
	public string outfitItemName;

	public int outfitItemID;

	public int price;

	public OutfitItemPurchaseState state;

	public Transform outfitPrefab;

	public List<OutfitSerializableFloatProperty> properties;
}
