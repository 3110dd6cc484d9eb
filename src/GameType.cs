/// <summary>
/// The level mode; it picks level key format and scene name prefix.
/// </summary>
public enum GameType
{
	killer,
	parkour
}
