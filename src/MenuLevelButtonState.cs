/// <summary>
/// Values match the saved level progress ints.
/// </summary>
public enum MenuLevelButtonState
{
	locked = 0,
	unlocked = 1,
	completed = 2
}
