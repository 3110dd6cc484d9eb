/// <summary>
/// Whether a shop stunt button shows its lock image.
/// </summary>
public enum StuntButtonState
{
	locked,
	unlocked
}
