/// <summary>
/// Whether a stunt has been bought, stored as 0 or 1.
/// </summary>
public enum StuntPurchaseState
{
	notPurchased = 0,
	purchased = 1
}
