/// <summary>
/// A custom button with a direction; isPressed is true while it is held down.
/// </summary>
public class InGameRotationButton : CustomButton
{
	public int direction;

	public bool isPressed
	{
		get { return customButtonState == CustomButtonState.pressed; }
	}
}
