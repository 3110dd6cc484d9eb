/// <summary>
/// How a run start can be given: by a button or by touch.
/// </summary>
public enum RunStartInputType
{
	button,
	touch
}
