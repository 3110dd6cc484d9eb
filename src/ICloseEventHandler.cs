/// <summary>
/// Something that can be told to close through CloseEvent.
/// </summary>
public interface ICloseEventHandler
{
	void CloseEvent();
}
