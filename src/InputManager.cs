/*
 * Singleton hub that passes jump, run-start and run-jump input to subscribed delegates. It also
 * converts positions between screen pixels and the reference resolution of the first CanvasScaler
 * found in the scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;

public class InputManager : SinglentonMonoBehaviour<InputManager>
{
	#region Delegates
	public delegate void JumpInputEvent(JumpEventParams input);
	public delegate void RunJumpInputEvent(JumpEventParams input);
	public delegate void RunStartInputEvent(RunStartEventParams runStartInputParams);
	#endregion

	public JumpInputEvent OnJumpInputEvent;
	public RunStartInputEvent OnRunStartInputEvent;
	public RunJumpInputEvent OnRunJumpInputEvent;

	private UnityEngine.UI.CanvasScaler _defaultCanvasScaler;
	private UnityEngine.UI.CanvasScaler defaultCanvasScaler
	{
		get
		{
			if(_defaultCanvasScaler == null)
			{
				_defaultCanvasScaler = FindObjectOfType<CanvasScaler>();
				// The modifier is computed once, when the scaler is first found, so later
				// screen-size changes are not picked up. A 1080x1920 reference on a 540x960 screen
				// gives (2, 2).
				_canvasToScreenModifier = new Vector2(defaultCanvasScaler.referenceResolution.x / Screen.width, defaultCanvasScaler.referenceResolution.y / Screen.height);
			}
			return _defaultCanvasScaler;
		}
	}

	private Vector2 _canvasToScreenModifier;
	private Vector2 canvasToScreenModifier
	{
		get
		{
			// Reading defaultCanvasScaler here is what fills _canvasToScreenModifier on first use.
			if(_defaultCanvasScaler == null)
			{
				Canvas canvas = defaultCanvasScaler.GetComponent<Canvas>();
			}
			return _canvasToScreenModifier;
		}
	}

	public bool PointerIsOverUIElement()
	{
		return EventSystem.current.IsPointerOverGameObject();
	}

	public void TriggerRunJumpInputEvent(JumpEventParams runJumpInput)
	{
		// The null check skips firing when no listener is subscribed.
		if(OnRunJumpInputEvent != null) OnRunJumpInputEvent(runJumpInput);
	}

	public void TriggerRunStartInputEvent(RunStartEventParams runStartInputParams)
	{
		if(OnRunStartInputEvent != null) OnRunStartInputEvent(runStartInputParams);
	}

	public void TriggerJumpInputEvent(JumpEventParams jumpInput)
	{
		if(OnJumpInputEvent != null) OnJumpInputEvent(jumpInput);
	}

	protected override void Awake()
	{
		base.Awake();
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
	}

	public Vector2 GetCanvasPositionFromScreenPosition(Vector2 screenPos)
	{
		return new Vector2(screenPos.x * canvasToScreenModifier.x, screenPos.y * canvasToScreenModifier.y);
	}

	public Vector2 GetScreenPositionFromCanvasPosition(Vector2 canvasPosition)
	{
		// Inverse of the conversion above: with modifier (2, 2), canvas point (200, 400) maps back
		// to screen point (100, 200).
		return new Vector2(canvasPosition.x / canvasToScreenModifier.x, canvasPosition.y / canvasToScreenModifier.y);
	}
}
