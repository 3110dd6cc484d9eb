using UnityEngine;

/// <summary>
/// PlayerPrefs keys of level progress: 0 locked, 1 unlocked, 2 completed.
/// </summary>
public class SerializedGameData
{
	private static SerializedGameData _instance;

	public static SerializedGameData instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new SerializedGameData();
			}
			// Level 0 of each mode is always open, also when nothing is saved yet.
			_instance.UnlockFirstLevel(_instance.GetParkourFormat(0));
			_instance.UnlockFirstLevel(_instance.GetKillerFormat(0));
			return _instance;
		}
	}

	public string GetParkourFormat(int id)
	{
		return "parkour_level_" + id;
	}

	public string GetKillerFormat(int id)
	{
		return "killer_level_" + id;
	}

	private void UnlockFirstLevel(string key)
	{
		if (PlayerPrefs.GetInt(key, 0) == 0)
		{
			PlayerPrefs.SetInt(key, 1);
			PlayerPrefs.Save();
		}
	}
}
