using System.Collections.Generic;
using UnityEngine;

public class GameData : SinglentonMonoBehaviour<GameData>
{
	public List<string> outfitItemsPropertiesNames = new List<string>();

	public List<StuntInfo> stuntsInfo = new List<StuntInfo>();

	/// <summary>
	/// Kept in PlayerPrefs and saved on every change, so it lasts across scenes and runs.
	/// </summary>
	public int money
	{
		get
		{
			return PlayerPrefs.GetInt("money", 0);
		}
		set
		{
			PlayerPrefs.SetInt("money", value);
			PlayerPrefs.Save();
		}
	}

	public string GetFormatedMoneyText()
	{
		return money + "$";
	}

	public List<StuntInfo> GetStuntsInfo()
	{
		return stuntsInfo;
	}
}
