/// <summary>
/// Purchase stage of an outfit item: locked, unlocked or equipped.
/// </summary>
public enum OutfitItemPurchaseState
{
	locked,
	unlocked,
	equiped
}
