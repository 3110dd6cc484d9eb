/*
 * Holds the level HUD controller, outfit shop and stunt icons behind a static instance set in
 * Awake.
 */
using UnityEngine;

public class CanvasManager : MonoBehaviour
{
	public static CanvasManager instance;

	public InGameCanvasController inGameCanvasController;

	public OutfitCanvasManager outfitCanvasManager;

	public StuntIcon[] stuntIcons;

	private void Awake()
	{
		instance = this;
	}

	private void OnDestroy()
	{
		// Keeps an older instance being destroyed from clearing a newer one.
		if (instance == this)
		{
			instance = null;
		}
	}
}
