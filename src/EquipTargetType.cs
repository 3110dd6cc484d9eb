/// <summary>
/// Chooses which target OutfitItem.Equip dresses; the player's equipment holder passes
/// animation_model.
/// </summary>
public enum EquipTargetType
{
	animation_model,
	physics_model,
	ui_image
}
