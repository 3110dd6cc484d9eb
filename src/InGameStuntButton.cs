/*
 * A HUD stunt button: it holds a stunt name ("none" until set) and, on click, asks the player's
 * animation controller to play that stunt.
 */
using UnityEngine;
using UnityEngine.UI;

public class InGameStuntButton : MonoBehaviour
{
	public Image stuntImage;
	private string stuntName = "none";

	public void SetStunt(string stunt)
	{
		stuntName = stunt;
	}

	public void SetStuntIcon(Sprite icon)
	{
		stuntImage.sprite = icon;
	}

	public void ActivateButton(bool activate)
	{
		gameObject.SetActive(activate);
	}

	public void HandleClick()
	{
		StickmanPlayer.instance.physicsAnimationController.animationController.PlayStuntAnimation(stuntName);
	}
}
