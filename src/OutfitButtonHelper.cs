/*
 * Finds the OutfitItemButton components under buttonsRoot and points each one's itemPriceText at
 * the first Text found in that button's own hierarchy.
 */
using UnityEngine;
using UnityEngine.UI;

public class OutfitButtonHelper : MonoBehaviour
{
    public GameObject buttonsRoot;

    public void SetButtonsTextPrice() {
        OutfitItemButton[] buttons = buttonsRoot.GetComponentsInChildren<OutfitItemButton>();
        for (int i = 0; i < buttons.Length; i++){
            buttons[i].itemPriceText = buttons[i].GetComponentInChildren<Text>();
        }
    }
}
