/// <summary>
/// on_start_motion fires when the player starts moving, on_start_gameplay on the jump.
/// </summary>
public enum GameEvent
{
	on_start_motion,
	on_start_gameplay
}
