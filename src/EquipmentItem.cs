/*
 * Base equipment state: Equip records the target type and sets isEquiped, Unequip clears it.
 */
using UnityEngine;

public class EquipmentItem : MonoBehaviour
{
	public bool isEquiped;

	public EquipTargetType targetType;

	public virtual void Unequip()
	{
		isEquiped = false;
	}

	public virtual void Equip(EquipTargetType target, IStickmanSkeletonHolder skeleton, RectTransform rectTransform = null)
	{
		isEquiped = true;
		targetType = target;
	}
}
