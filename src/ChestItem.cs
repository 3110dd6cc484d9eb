/*
 * Chest outfit piece that carries two more pieces, spine1Item and spine2Item, and passes equip,
 * unequip and save on to them so all three follow the chest.
 */
using UnityEngine;

public class ChestItem : OutfitItem
{
	public OutfitItem spine1Item;

	public OutfitItem spine2Item;

	public override void Equip(EquipTargetType target, IStickmanSkeletonHolder skeleton, RectTransform rectTransform = null)
	{
		base.Equip(target, skeleton, rectTransform);
	}

	public override void Unequip()
	{
		// The spine pieces go first because base.Unequip destroys this object's GameObject.
		spine1Item.Unequip();
		spine2Item.Unequip();
		base.Unequip();
	}

	public override void SaveConfiguration()
	{
		base.SaveConfiguration();
	}

	public override void SaveConfigurationAll()
	{
		// Calls the plain SaveConfiguration rather than the All variant, then reparents the spine
		// pieces under the chest so they are kept with it.
		base.SaveConfiguration();
		spine1Item.SaveConfiguration();
		spine2Item.SaveConfiguration();
		spine1Item.transform.SetParent(base.transform);
		spine2Item.transform.SetParent(base.transform);
	}

	protected override void EquipAnimation(IStickmanSkeletonHolder skeleton)
	{
		base.EquipAnimation(skeleton);
		spine1Item.Equip(EquipTargetType.animation_model, skeleton);
		spine2Item.Equip(EquipTargetType.animation_model, skeleton);
	}

	protected override void EquipPhysics(IStickmanSkeletonHolder skeleton)
	{
		base.EquipPhysics(skeleton);
		spine1Item.Equip(EquipTargetType.physics_model, skeleton);
		spine2Item.Equip(EquipTargetType.physics_model, skeleton);
	}
}
