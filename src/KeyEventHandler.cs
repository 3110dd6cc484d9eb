/*
 * Lazily created, scene-persistent handler that passes an Escape key press to the single
 * registered close handler.
 */
using UnityEngine;

public class KeyEventHandler : MonoBehaviour {

	private static KeyEventHandler _instance;

	public static KeyEventHandler instance
	{
		get
		{
			if(!_instance)
			{
				GameObject container = new GameObject("KeyEventsHandler");
				_instance = container.AddComponent<KeyEventHandler>();
				DontDestroyOnLoad(container);
			}
			return _instance;
		}

	}
	public ICloseEventHandler currentCloseHandler = null;

	public void SetCloseEventHandler(ICloseEventHandler handler)
	{
		currentCloseHandler = handler;
	}

	void Update () {
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			FireCloseEvent();
		}
	}

	void FireCloseEvent()
	{
		if(currentCloseHandler != null)
		{
			currentCloseHandler.CloseEvent();
			// The handler is cleared after firing, so one Escape press reaches it once and it must
			// register again to receive another.
			currentCloseHandler = null;
		}
	}
}
