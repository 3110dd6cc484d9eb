/// <summary>
/// Way a stickman's motion starts: by jumping or by running.
/// </summary>
public enum StickmanMotionStartType
{
	jump,
	run
}
