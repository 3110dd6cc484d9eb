/*
 * Helmet outfit piece; each override just calls the OutfitItem base, so equipping, saving and
 * unequipping behave exactly as for a plain OutfitItem.
 */
using UnityEngine;

public class HelmetItem : OutfitItem
{
	public override void Equip(EquipTargetType target, IStickmanSkeletonHolder skeleton, RectTransform rectTransform = null)
	{
		base.Equip(target, skeleton, rectTransform);
	}

	public override void Unequip()
	{
		base.Unequip();
	}

	public override void SaveConfiguration()
	{
		base.SaveConfiguration();
	}

	public override void SaveConfigurationAll()
	{
		base.SaveConfigurationAll();
	}

	protected override void EquipAnimation(IStickmanSkeletonHolder skeleton)
	{
		base.EquipAnimation(skeleton);
	}

	protected override void EquipPhysics(IStickmanSkeletonHolder skeleton)
	{
		base.EquipPhysics(skeleton);
	}
}
