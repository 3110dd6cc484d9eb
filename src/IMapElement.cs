/// <summary>
/// A map trap the level starts when gameplay starts and stops on a soft restart.
/// </summary>
public interface IMapElement
{
	bool IsUsed();
	void StartUse();
	void StopUse();
}
