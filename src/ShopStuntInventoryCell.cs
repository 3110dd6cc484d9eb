using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// An equipment slot of the stunt shop. The button sitting in it has its raycasts off, so the
/// cell takes the pointer and hands drags to that button.
/// </summary>
public class ShopStuntInventoryCell : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
{
	public StuntShopManager manager;

	public string currentCellStunt = "none";

	public GameObject blockedOverlay;

	public bool isBlocked;

	private ShopStuntButton dragedButton;

	public RectTransform rectTransform => GetComponent<RectTransform>();

	public void SetCellStunt(string stuntName)
	{
		currentCellStunt = stuntName;
	}

	public void ClearStunt()
	{
		currentCellStunt = "none";
	}

	public void SetCellBlocked(bool blocked)
	{
		isBlocked = blocked;
		blockedOverlay.SetActive(blocked);
	}

	public void OnPointerEnter(PointerEventData eventData)
	{
		// A blocked slot takes no drops.
		if (!isBlocked)
		{
			manager.SetHoveredStuntCell(this);
		}
	}

	public void OnPointerExit(PointerEventData eventData)
	{
		manager.UnHoverStuntCell(this);
	}

	public void OnPointerDown(PointerEventData eventData)
	{
		if (currentCellStunt != "none")
		{
			manager.UpdateStuntInfo(currentCellStunt);
		}
	}

	public void OnPointerUp(PointerEventData eventData)
	{
		// A drop back on the cell it came from leaves the button there; this snaps it in place.
		manager.PointerUpFromCellInCellRect();
	}

	public void OnBeginDrag(PointerEventData eventData)
	{
		dragedButton = manager.GetStuntButton(currentCellStunt);
		if (dragedButton != null)
		{
			dragedButton.OnBeginDrag(eventData);
		}
	}

	public void OnDrag(PointerEventData eventData)
	{
		if (dragedButton != null)
		{
			dragedButton.OnDrag(eventData);
		}
	}

	public void OnEndDrag(PointerEventData eventData)
	{
		if (dragedButton != null)
		{
			dragedButton.OnEndDrag(eventData);
			dragedButton = null;
		}
	}
}
