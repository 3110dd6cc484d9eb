/*
 * Moves one stunt button between the shop list and the cells. OnBeginDrag uses dragState to tell a
 * drag out of a cell from a drag out of the list (the list only when the manager allows it), then
 * registers the button with the manager. OnDrag makes it follow the pointer, and OnEndDrag hands
 * it back to the manager, which then moves it with ReturnToCellPosition, ReturnToStartPosition or
 * InstantlyReturnToCellPosition. Each move is a single coroutine, and starting a new move or drag
 * cancels the one running.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// A stunt of the shop list. It is dragged from the list onto a cell (or the buy area); once in a
/// cell its raycasts are off and the cell forwards the drag to it.
/// </summary>
public class ShopStuntButton : MonoBehaviour, IPointerDownHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
{
	public StuntShopManager manager;

	public string stuntName;

	public Image stuntImage;

	public GameObject lockImage;

	public GameObject notification;

	public StuntDragState dragState;

	public Vector2 startCellPosition;

	/// <summary>
	/// The button's place in the list, taken once by InitializeOnStart; ReturnToStartPosition moves
	/// the button back here.
	/// </summary>
	public Vector2 startPosition;

	/// <summary>
	/// While true, OnDrag leaves the position alone even during a drag.
	/// </summary>
	public bool freezePositionTracking;

	/// <summary>
	/// The running Move coroutine, or null when none is running; StopMotion cancels it.
	/// </summary>
	public Coroutine motionCoroutine;

	public float motionTime = 0.2f;

	private bool initialized;

	private Canvas canvas;

	public RectTransform rectTransform => GetComponent<RectTransform>();

	public void InitializeOnStart()
	{
		// The guard keeps a later call from overwriting the list spot with a position the button
		// was moved to.
		if (!initialized)
		{
			startPosition = rectTransform.anchoredPosition;
			initialized = true;
		}
	}

	public void OnPointerDown(PointerEventData eventData)
	{
		manager.UpdateStuntInfo(stuntName);
	}

	public void OnBeginDrag(PointerEventData eventData)
	{
		if (dragState == StuntDragState.seted_to_cell)
		{
			dragState = StuntDragState.draged_from_cell;
			manager.SetDragedStuntButtonFromCell(this);
		}
		else if (manager.CanBeDragged(this))
		{
			dragState = StuntDragState.draged_from_list;
			manager.SetDragedStuntButton(this);
		}
		else
		{
			// A drag that is not allowed changes nothing: the raycasts stay on, and OnDrag and
			// OnEndDrag ignore the button because it is not in a dragged state.
			return;
		}
		// Stops an unfinished return move so it does not fight the pointer.
		StopMotion();
		// Off while dragged, so the cells and areas under the pointer get its enter and exit.
		EnableRaycastTargets(false);
		canvas = transform.GetComponentInParentRecursively<Canvas>();
	}

	public void OnDrag(PointerEventData eventData)
	{
		if ((dragState == StuntDragState.draged_from_list || dragState == StuntDragState.draged_from_cell) && !freezePositionTracking)
		{
			// Screen delta is turned into canvas units: a 20 px move at scale factor 2 shifts the
			// button by 10; with no canvas found the delta is used as it is.
			rectTransform.anchoredPosition += eventData.delta / (canvas != null ? canvas.scaleFactor : 1f);
		}
	}

	public void OnEndDrag(PointerEventData eventData)
	{
		// dragState is not changed here; the manager decides where the button ends up.
		if (dragState == StuntDragState.draged_from_list)
		{
			manager.EndDragStuntButton(this);
		}
		else if (dragState == StuntDragState.draged_from_cell)
		{
			manager.EndDragStuntButtonFromCell(this);
		}
	}

	public void InstantlyReturnToCellPosition()
	{
		StopMotion();
		rectTransform.anchoredPosition = startCellPosition;
	}

	public void ReturnToCellPosition()
	{
		MoveTo(startCellPosition);
	}

	public void ReturnToStartPosition()
	{
		MoveTo(startPosition);
	}

	private void StopMotion()
	{
		if (motionCoroutine != null)
		{
			StopCoroutine(motionCoroutine);
			motionCoroutine = null;
		}
	}

	private void MoveTo(Vector2 target)
	{
		StopMotion();
		motionCoroutine = StartCoroutine(Move(target));
	}

	private IEnumerator Move(Vector2 target)
	{
		Vector2 from = rectTransform.anchoredPosition;
		// t grows by frame time: with motionTime 0.2 and 0.05 s frames the button sits at 0, 0.25,
		// 0.5 and 0.75 of the way, and the line after the loop lands it on the target exactly. A
		// motionTime of 0 skips the loop and jumps straight to the target.
		for (float t = 0f; t < motionTime; t += Time.deltaTime)
		{
			rectTransform.anchoredPosition = Vector2.Lerp(from, target, t / motionTime);
			yield return null;
		}
		rectTransform.anchoredPosition = target;
		// Clearing the handle keeps StopMotion from stopping a coroutine that has already
		// finished.
		motionCoroutine = null;
	}

	public void EnableRaycastTargets(bool enable)
	{
		// Passing true includes inactive children, so hidden graphics such as the lock image and
		// the notification are switched too.
		Graphic[] graphics = GetComponentsInChildren<Graphic>(true);
		for (int i = 0; i < graphics.Length; i++)
		{
			graphics[i].raycastTarget = enable;
		}
	}

	public void SetButtonState(StuntButtonState state)
	{
		// Only the lock image depends on the state; unlocked hides it.
		lockImage.SetActive(state == StuntButtonState.locked);
	}

	public void ActivateNotification(bool activate)
	{
		notification.SetActive(activate);
	}
}
