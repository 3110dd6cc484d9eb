/// <summary>
/// Settings for playing a sound: pitch and volume, both 1 by default.
/// </summary>
public class SoundPlaySettings
{
	public float pitch = 1f;

	public float volume = 1f;
}
