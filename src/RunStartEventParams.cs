/// <summary>
/// Empty argument object sent with the run start input event.
/// </summary>
public class RunStartEventParams
{
}
