/// <summary>
/// States a skill indicator can show: locked, unlocked or used.
/// </summary>
public enum SkillIndicatorState
{
	locked,
	unlocked,
	used
}
