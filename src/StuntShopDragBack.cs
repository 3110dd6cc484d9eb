using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Area shown while a stunt is dragged from a cell; dropping on it takes the stunt off.
/// </summary>
public class StuntShopDragBack : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
	public bool isHovered;

	public void SetActive(bool active)
	{
		// A hidden area gets no exit event, so it forgets the hover itself.
		if (!active)
		{
			isHovered = false;
		}
		gameObject.SetActive(active);
	}

	public void OnPointerEnter(PointerEventData eventData)
	{
		isHovered = true;
	}

	public void OnPointerExit(PointerEventData eventData)
	{
		isHovered = false;
	}
}
