/*
 * Serializable shop record of a stunt: technical and user names, description, price, state.
 */
using System;

[Serializable]
public class StuntInfo
{
	public string technicalStuntName;

	public string userStuntName;

	public string description;

	public int price;

	public StuntPurchaseState purchaseState;
}
