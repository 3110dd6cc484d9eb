/*
 * Drives one outfit-shop grid button: it shows an item's locked, unlocked or equipped state, its
 * price and a notification badge, and reports clicks to the manager with its item ID and itself.
 * SetButtonState records the state and calls one of three setters, which toggle the lock and equip
 * icons but give the background one fixed colour, so only the icons tell the states apart. Start
 * and HandleClick recolour objects found by child index or by name, so they depend on the
 * hierarchy layout.
 */
using UnityEngine;
using UnityEngine.UI;

public class OutfitItemButton : MonoBehaviour
{
    public enum OutfitItemButtonState { locked, unlocked, equiped }

    public OutfitCanvasManager manager;
    public int itemID;

    public Image backgroundImage;
    public Image itemImage;
    public Image notificationImage;
    public Image lockImage;
    public Image equipedImage;
    public Text itemPriceText;

    /// <summary>
    /// Starts locked; only SetButtonState updates this field, so calling the three setters directly
    /// leaves it unchanged.
    /// </summary>
    public OutfitItemButtonState buttonState = OutfitItemButtonState.locked;

    [System.Serializable]
    public struct OutfitItemButtonStateColor
    {
        public Color iconLockedColor;
        public Color backgroundLockedColor;

        public Color iconUnlockedColor;
        public Color backgroundUnlockedColor;

        public Color iconEquipedColor;
        public Color backgroundEquipedColor;
    }

    public OutfitItemButtonStateColor statesColor;

    [Header("Sorting")]
    public int currentEditorSortPosition;
    public OutfitButtonsSorter buttonsSorter;
    public GameObject sortingGroupRoot;

    /// <summary>
    /// A value outside the three named states, such as one cast from an int, is stored but matches
    /// no case, so the visuals keep their previous look.
    /// </summary>
    public void SetButtonState(OutfitItemButtonState state)
    {
        buttonState = state;

        switch (state)
        {
            case OutfitItemButtonState.locked:
                {
                    SetLocked();
                    break;
                }

            case OutfitItemButtonState.unlocked:
                {
                    SetUnlocked();
                    break;
                }

            case OutfitItemButtonState.equiped:
                {
                    SetEquiped();
                    break;
                }
        }
    }

    public void HandleClick()
    {
        // The manager runs first, so the lookup below sees the purchase button as the click left
        // it.
        manager.HandleItemClick(itemID, this);
        // The click may have hidden the locked purchase button; only a shown one is recoloured.
        if (!GameObject.Find("PurchaseButtonLocked"))
            return;
        // Recolours the purchase button's own Image and the Image on its first child.
        GameObject.Find("PurchaseButtonLocked").gameObject.GetComponent<Image>().color = new Color32(134, 13, 116, 255);
        GameObject.Find("PurchaseButtonLocked").gameObject.transform.GetChild(0).gameObject.GetComponent<Image>().color = new Color32(40, 47, 48, 255);
    }

    public void SetNotification(bool activate)
    {
        notificationImage.gameObject.SetActive(activate);
    }

    public void SetEquiped()
    {
        lockImage.gameObject.SetActive(false);
        equipedImage.gameObject.SetActive(true);
        backgroundImage.color = new Color32(2, 142, 143, 255);
    }

    public void SetUnlocked()
    {
        lockImage.gameObject.SetActive(false);
        equipedImage.gameObject.SetActive(false);
        backgroundImage.color = new Color32(2, 142, 143, 255);
    }

    public void SetLocked()
    {
        lockImage.gameObject.SetActive(true);
        equipedImage.gameObject.SetActive(false);
        backgroundImage.color = new Color32(2, 142, 143, 255);
    }

    public void SetPrice(string value)
    {
        itemPriceText.text = value;
    }

    public void Start()
    {
        // Requires an Image on this object and, under child 1, an Image at child 0 and a Text at
        // child 1; a different order throws or colours the wrong element.
        this.gameObject.GetComponent<Image>().color = new Color32(2, 142, 143, 255);
        this.transform.GetChild(1).gameObject.transform.GetChild(0).gameObject.GetComponent<Image>().color = Color.white;
        this.transform.GetChild(1).gameObject.transform.GetChild(1).gameObject.GetComponent<Text>().color = Color.white;
    }
}
