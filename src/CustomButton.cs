/*
 * Keeps a polled state of none, hovered or pressed from EventSystem pointer callbacks. pointerOver
 * records whether the pointer is over the button so that release can fall back to hovered or none.
 * Enter and exit change the state only while the button is not pressed.
 */
using UnityEngine;
using UnityEngine.EventSystems;

// A pressed button stays pressed while the pointer is held, also outside it.
public class CustomButton : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler
{
	public enum CustomButtonState
	{
		none,
		hovered,
		pressed
	}

	public CustomButtonState customButtonState;
	private bool pointerOver;

	public void OnPointerEnter(PointerEventData eventData)
	{
		pointerOver = true;
		if (customButtonState != CustomButtonState.pressed)
			customButtonState = CustomButtonState.hovered;
	}

	public void OnPointerExit(PointerEventData eventData)
	{
		pointerOver = false;
		if (customButtonState != CustomButtonState.pressed)
			customButtonState = CustomButtonState.none;
	}

	public void OnPointerDown(PointerEventData eventData)
	{
		// A press implies the pointer is over the button, even if no enter event came first.
		pointerOver = true;
		customButtonState = CustomButtonState.pressed;
	}

	public void OnPointerUp(PointerEventData eventData)
	{
		// Example: press, drag out, release gives none; press and release in place gives hovered.
		customButtonState = pointerOver ? CustomButtonState.hovered : CustomButtonState.none;
	}
}
