using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Dresses the player's animation model in the outfit saved by the outfit shop.
/// </summary>
public class StickmanEquipmentHolder : MonoBehaviour
{
	private List<OutfitItem> equipedItems = new List<OutfitItem>();

	// The player starts a level in the outfit that was saved.
	private void Start()
	{
		EquipAnimationController();
	}

	public void EquipAnimationController()
	{
		for (int i = 0; i < equipedItems.Count; i++)
		{
			equipedItems[i].Unequip();
		}
		equipedItems.Clear();
		StickmanAnimationController model = GetComponent<StickmanPhysicsAnimation>().animationController;
		List<Transform> prefabs = CanvasManager.instance.outfitCanvasManager.PlayerCurrentEquipedItems();
		for (int i = 0; i < prefabs.Count; i++)
		{
			OutfitItem item = Instantiate(prefabs[i]).GetComponent<OutfitItem>();
			item.Equip(EquipTargetType.animation_model, model);
			equipedItems.Add(item);
		}
	}
}
