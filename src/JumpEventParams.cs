/// <summary>
/// Empty argument object sent with the jump and run-jump input events.
/// </summary>
public class JumpEventParams
{
}
