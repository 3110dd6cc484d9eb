/*
 * Runs the stunt shop screen, where stunt buttons are dragged onto inventory cells to equip them,
 * dragged out to unequip them, or dropped on a buy area to purchase them. LoadData pulls stunt
 * definitions from GameData, applies purchase flags and cell contents stored in PlayerPrefs, seats
 * buttons in their cells and mirrors each cell onto the in-game stunt button with the same index.
 * Drop handlers read dragedStuntButton and hoveredStuntCell, which buttons and cells set through
 * the Set methods before a drag ends. Purchases go through confirmation dialogs whose callbacks
 * use cached references, and completed equips, moves and purchases end in SaveData.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class StuntShopManager : MonoBehaviour
{

    /// <summary>
    /// Button being dragged, set by SetDragedStuntButton or SetDragedStuntButtonFromCell;
    /// EndDragStuntButton and DragBackStunt reset it to null.
    /// </summary>
    public ShopStuntButton dragedStuntButton;
    /// <summary>
    /// Cell under the pointer, or null; whether it is null and what it holds decide if a drop
    /// equips, swaps or sends the button back.
    /// </summary>
    public ShopStuntInventoryCell hoveredStuntCell;

    public InGameCanvasController inGameCanvasController;

    /// <summary>
    /// Shop buttons, one per stunt; GetStuntButton returns the first whose stuntName matches.
    /// </summary>
    public List<ShopStuntButton> stuntButtons;
    /// <summary>
    /// Cell index i is paired with the PlayerPrefs key "cell_" + i and with
    /// inGameCanvasController.inGameStuntButtons[i], so that list must have at least as many
    /// entries as this one.
    /// </summary>
    public List<ShopStuntInventoryCell> stuntCells;


    /// <summary>
    /// Drop area shown while a button is dragged out of a cell; a drop on it unequips the stunt.
    /// </summary>
    public StuntShopDragBack dragBack;

    /// <summary>
    /// Buy area; EndDragStuntButton checks whether it is hovered when no cell is.
    /// </summary>
    public CustomButton buyStuntDragMask;

    /// <summary>
    /// Filled by LoadData and read by the lookup and drag methods, so LoadData must run before any
    /// of them.
    /// </summary>
    private List<StuntInfo> stuntsInfo;

    /// <summary>
    /// Taken from CanvasManager on the first LoadData and kept after that.
    /// </summary>
    private StuntIcon[] stuntIcons;


    [Header("Stats")]
    public Text moneyText;
    [Header("StuntInfoGroup")]
    public Text stuntNameText;
    public Text stuntDescriptionText;
    public Text stuntPriceText;

    [Header("FadeSettings")]
    public CanvasRenderer[] fadeExceptions;

    /// <summary>
    /// True fades alpha from 0 to 1 and activates the root; false fades from 1 to 0 with
    /// activateRoot false; both take 0.3 seconds.
    /// </summary>
    public void FadeAlpha(bool inOrOut)
    {
        SinglentonMonoBehaviour<UIFader>.instance.Fade(new FadeSettings
        {
            fadeGroupRoot = gameObject,
            startAlpha = !inOrOut ? 1f : 0f,
            endAlpha = !inOrOut ? 0f : 1f,
            fadeTime = 0.3f,
            fadeExceptions = fadeExceptions,
            activateRoot = inOrOut
        });
    }

    /// <summary>
    /// Opening refreshes only the money label; no other shop state is reloaded here.
    /// </summary>
    public void Activate(bool activate)
    {
        if (activate)
        {
            moneyText.text = SinglentonMonoBehaviour<GameData>.instance.GetFormatedMoneyText();
        }
        else
        {
            // On close the in-game stunt buttons take the cells as the shop left them.
            LoadData();
        }
    }

    /// <summary>
    /// Rebuilds shop and in-game state from storage in this order: stunt list, button
    /// initialisation, purchase flags, cell contents and locks, in-game values, then button
    /// visuals. Purchase flags are applied before RefreshStuntButtons reads them.
    /// </summary>
    public void LoadData()
    {
        // Fetched again on each call, so states come from GameData first and are then overlaid
        // with the stored flags.
        stuntsInfo = SinglentonMonoBehaviour<GameData>.instance.GetStuntsInfo();
        if(stuntIcons == null)
        {
            stuntIcons = CanvasManager.instance.stuntIcons;
        }

        for(int i = 0; i < stuntButtons.Count; i++)
        {
            stuntButtons[i].InitializeOnStart();
        }

        for (int i = 0; i < stuntsInfo.Count; i++)
        {
            // A stored 1 under "purchase_" plus the technical name marks the stunt purchased; any
            // other value, or a missing key (default 0), leaves the state GameData returned.
            if(PlayerPrefs.GetInt("purchase_" + stuntsInfo[i].technicalStuntName, 0) == 1)
            {
                stuntsInfo[i].purchaseState = StuntPurchaseState.purchased;
            }
        }

        for (int i = 0; i < stuntCells.Count; i++)
        {
            // A missing key reads as "none", the empty-cell marker; otherwise the string is a
            // stunt name, so a name stored under "cell_2" seats that stunt's button in cell 2.
            string stuntName = PlayerPrefs.GetString("cell_" + i, "none");
            if (stuntName != "none")
            {
                // The saved name must match a shop button, because the result is used without a
                // null check.
                ShopStuntButton stuntButton = GetStuntButton(stuntName);
                ShopStuntInventoryCell stuntCell = stuntCells[i];

                stuntButton.dragState = StuntDragState.seted_to_cell;
                // The cell's anchored position becomes the button's home and the button jumps
                // there without animation; its raycast targets are switched off while it sits in
                // the cell.
                stuntButton.startCellPosition = stuntCell.rectTransform.anchoredPosition;
                stuntButton.InstantlyReturnToCellPosition();
                stuntButton.EnableRaycastTargets(false);
                stuntCell.SetCellStunt(stuntButton.stuntName);

                // The in-game button with the same index is shown and given the stunt name and
                // icon; the icon is null when no StuntIcon has that name.
                inGameCanvasController.inGameStuntButtons[i].ActivateButton(true);
                inGameCanvasController.inGameStuntButtons[i].SetStunt(stuntButton.stuntName);
                inGameCanvasController.inGameStuntButtons[i].SetStuntIcon(GetSpriteIcon(stuntButton.stuntName));
            }
            else
            {
                // Empty cells hide their in-game button.
                inGameCanvasController.inGameStuntButtons[i].ActivateButton(false);
            }

            // Cell 0 is not touched here and keeps its current blocked state; from index 1 a cell
            // is unblocked only if "cell_slot_" + i holds "unlocked", the value UnlockCellSlot
            // writes.
            if(i > 0)
            {
                if (PlayerPrefs.GetString("cell_slot_" + i, "locked") == "unlocked")
                {
                    stuntCells[i].SetCellBlocked(false);
                }
                else
                {
                    stuntCells[i].SetCellBlocked(true);
                }
            }
        }

        // Runs after every in-game button has been assigned or hidden.
        inGameCanvasController.UpdateStuntsValues();

        RefreshStuntButtons();
    }

    /// <summary>
    /// Linear search by name; the first match wins, and null comes back when none matches.
    /// </summary>
    private Sprite GetSpriteIcon(string stuntName)
    {
        for(int i = 0; i < stuntIcons.Length; i++)
        {
            if(stuntIcons[i].stuntName == stuntName)
            {
                return stuntIcons[i].stuntSprite;
            }
        }
        return null;
    }

    /// <summary>
    /// Redraws the money label and each button's lock state from stuntsInfo; each button's
    /// stuntName must exist there, since the result is used unchecked.
    /// </summary>
    public void RefreshStuntButtons()
    {
        moneyText.text = SinglentonMonoBehaviour<GameData>.instance.GetFormatedMoneyText();
        for (int i = 0; i < stuntButtons.Count; i++)
        {
            string stuntName = stuntButtons[i].stuntName;
            StuntInfo stuntInfo = GetStuntInfo(stuntName);

            if (stuntInfo.purchaseState == StuntPurchaseState.purchased)
            {
                stuntButtons[i].SetButtonState(StuntButtonState.unlocked);
                stuntButtons[i].ActivateNotification(false);
            }
            else if (stuntInfo.purchaseState == StuntPurchaseState.notPurchased)
            {
                stuntButtons[i].SetButtonState(StuntButtonState.locked);
                // A locked stunt shows its notification when money is at least the price: with
                // price 500, money 500 shows it and 499 does not. States other than the two
                // checked leave the button unchanged.
                stuntButtons[i].ActivateNotification(SinglentonMonoBehaviour<GameData>.instance.money >= stuntInfo.price);
            }
        }
    }

    /// <summary>
    /// A button can be picked up if its stunt is bought or affordable; money 300 against price 400
    /// on an unbought stunt gives false, and a name missing from stuntsInfo also gives false.
    /// </summary>
    public bool CanBeDragged(ShopStuntButton button)
    {
        for(int i = 0; i < stuntsInfo.Count; i++)
        {
            if(button.stuntName == stuntsInfo[i].technicalStuntName)
            {
                return stuntsInfo[i].purchaseState == StuntPurchaseState.purchased 
                || SinglentonMonoBehaviour<GameData>.instance.money >= stuntsInfo[i].price;
            }
        }

        return false;
    }

    /// <summary>
    /// Writes every cell's current stunt string and every stunt's purchase state as an int, flushes
    /// PlayerPrefs, then refreshes the buttons so notifications follow the current money.
    /// </summary>
    public void SaveData()
    {
        for (int i = 0; i < stuntCells.Count; i++)
        {
            PlayerPrefs.SetString("cell_" + i, stuntCells[i].currentCellStunt);
        }
        for (int i = 0; i < stuntsInfo.Count; i++)
        {
            PlayerPrefs.SetInt("purchase_" + stuntsInfo[i].technicalStuntName, (int)stuntsInfo[i].purchaseState);
        }
        PlayerPrefs.Save();

        RefreshStuntButtons();
    }

    private bool StuntIsEquiped(string stuntName)
    {
        bool stuntIsEquiped = false;
        for (int i = 0; i < stuntCells.Count; i++)
        {
            if (stuntCells[i].currentCellStunt == stuntName)
            {
                stuntIsEquiped = true;
                break;
            }
        }
        return stuntIsEquiped;
    }

    /// <summary>
    /// Returns the rect of the matching shop button's stuntImage; the name must match a shop
    /// button.
    /// </summary>
    public RectTransform GetStuntCellIconRect(string stuntName)
    {
        return GetStuntButton(stuntName).stuntImage.rectTransform;
    }

    /// <summary>
    /// Puts t at sibling index childCount - 1 - offset: with 5 siblings, offset 1 gives 3, just
    /// below the last, and offset 0 gives 4, the last, which UI draws on top. The drag setters pass
    /// -1.
    /// </summary>
    public void SetTopButOneLayer(Transform t, int offset = 1)
    {
        t.transform.SetSiblingIndex(t.transform.parent.childCount - 1 - offset);
    }

    public void SetHoveredStuntCell(ShopStuntInventoryCell cell)
    {
        hoveredStuntCell = cell;
    }

    /// <summary>
    /// Records a drag that starts in the shop list and raises the button in the sibling order so it
    /// draws over nearby UI while moving.
    /// </summary>
    public void SetDragedStuntButton(ShopStuntButton button)
    {
        dragedStuntButton = button;
        SetTopButOneLayer(dragedStuntButton.transform, -1);
    }

    public void UnHoverStuntCell(ShopStuntInventoryCell cell)
    {
        hoveredStuntCell = null;
    }

    /// <summary>
    /// For drags that start in a cell, the drag-back area is raised first and the button second, so
    /// the button ends up above the area, which is then shown as a drop target.
    /// </summary>
    public void SetDragedStuntButtonFromCell(ShopStuntButton button)
    {
        dragedStuntButton = button;
        SetTopButOneLayer(dragBack.transform, -1);
        SetTopButOneLayer(dragedStuntButton.transform, -1);
        dragBack.SetActive(true);
    }


    /// <summary>
    /// Handles a list button dropped on a hovered cell; both hoveredStuntCell and dragedStuntButton
    /// must be set. An owned stunt takes an empty cell at once or, in a filled cell, first sends
    /// the current button back to the list. An unowned stunt gets either a not-enough-money notice
    /// or a purchase prompt whose Yes equips it, marks it purchased and deducts the price.
    /// </summary>
    public void DoStuntCellEvent()
    {
        if (hoveredStuntCell.currentCellStunt == "none")
        {
            // Cached because the dialog callbacks run later, and EndDragStuntButton sets
            // dragedStuntButton to null as soon as this method returns.
            var draggedStuntButtonCache = dragedStuntButton;
            var hoveredStuntCellCache = hoveredStuntCell;
            string buttonStuntName = dragedStuntButton.stuntName;
            // Tracking stays frozen while the drop is pending and is released once the button is
            // placed or sent back.
            dragedStuntButton.freezePositionTracking = true;
            
            // Any state except notPurchased counts as owned.
            if (GetStuntInfo(buttonStuntName).purchaseState != StuntPurchaseState.notPurchased)
            {
                draggedStuntButtonCache.dragState = StuntDragState.seted_to_cell;
                draggedStuntButtonCache.startCellPosition = hoveredStuntCellCache.rectTransform.anchoredPosition;
                draggedStuntButtonCache.ReturnToCellPosition();
                hoveredStuntCellCache.SetCellStunt(buttonStuntName);

                draggedStuntButtonCache.freezePositionTracking = false;

                SaveData();
            }
            else
            {
                // Money below the price, for example 100 against 250, shows only a notice; money
                // equal to the price goes on to the prompt.
                if(SinglentonMonoBehaviour<GameData>.instance.money < GetStuntInfo(buttonStuntName).price)
                {
                    DialogWindow.instance.ShowDefaultNotification("Don't have enough money!", "OK", ()=>
                    {

                    });
                }
                else
                {
                    DialogWindow.instance.ShowWindow("Do you want to purchase " + buttonStuntName + " stunt for " + GetStuntInfo(buttonStuntName).price + "$ ?", new DialogButtonSettings()
                    {
                        buttonText = "No",
                        buttonColor = DialogWindow.instance.defaultNoColor,
                        action = () =>
                        {
                            // No sends the button back to its list position and makes it pickable
                            // again.
                            draggedStuntButtonCache.dragState = StuntDragState.none;
                            draggedStuntButtonCache.ReturnToStartPosition();
                            draggedStuntButtonCache.EnableRaycastTargets(true);
                            draggedStuntButtonCache.freezePositionTracking = false;
                        }
                    },
                    new DialogButtonSettings()
                    {
                        buttonText = "Yes",
                        buttonColor = DialogWindow.instance.defaultYesColor,
                        action = () =>
                        {
                            draggedStuntButtonCache.dragState = StuntDragState.seted_to_cell;
                            draggedStuntButtonCache.startCellPosition = hoveredStuntCellCache.rectTransform.anchoredPosition;
                            draggedStuntButtonCache.ReturnToCellPosition();
                            hoveredStuntCellCache.SetCellStunt(buttonStuntName);

                            draggedStuntButtonCache.freezePositionTracking = false;

                            // Yes marks the stunt purchased, subtracts its price from the money,
                            // and SaveData stores the cells and the purchase flag.
                            GetStuntInfo(buttonStuntName).purchaseState = StuntPurchaseState.purchased;
                            SinglentonMonoBehaviour<GameData>.instance.money -= GetStuntInfo(buttonStuntName).price;
                            SaveData();
                        }
                    });
                }
            }
        }
        else
        {
            var draggedStuntButtonCache = dragedStuntButton;
            // The button already seated in the cell is found by the cell's stunt name so it can be
            // sent back to the list.
            var cellStuntButtonCache = GetStuntButton(hoveredStuntCell.currentCellStunt);
            var hoveredStuntCellCache = hoveredStuntCell;
            string buttonStuntName = dragedStuntButton.stuntName;

            draggedStuntButtonCache.freezePositionTracking = true;
            cellStuntButtonCache.freezePositionTracking = true;

            if (GetStuntInfo(buttonStuntName).purchaseState != StuntPurchaseState.notPurchased)
            {
                // The old button leaves and gets its raycast targets back before the dragged one
                // takes the cell.
                cellStuntButtonCache.dragState = StuntDragState.none;
                cellStuntButtonCache.ReturnToStartPosition();
                cellStuntButtonCache.EnableRaycastTargets(true);

                draggedStuntButtonCache.dragState = StuntDragState.seted_to_cell;
                draggedStuntButtonCache.startCellPosition = hoveredStuntCellCache.rectTransform.anchoredPosition;
                draggedStuntButtonCache.ReturnToCellPosition();
                hoveredStuntCellCache.SetCellStunt(draggedStuntButtonCache.stuntName);

                draggedStuntButtonCache.freezePositionTracking = false;
                cellStuntButtonCache.freezePositionTracking = false;

                SaveData();
            }
            else
            {
                if (SinglentonMonoBehaviour<GameData>.instance.money < GetStuntInfo(buttonStuntName).price)
                {
                    DialogWindow.instance.ShowDefaultNotification("Don't have enough money!", "OK", () =>
                    {

                    });
                }
                else
                {
                    DialogWindow.instance.ShowWindow("Do you want to purchase " + buttonStuntName + " stunt for " + GetStuntInfo(buttonStuntName).price + "$ ?", new DialogButtonSettings()
                    {
                        buttonText = "No",
                        buttonColor = DialogWindow.instance.defaultNoColor,
                        action = () =>
                        {
                            // No leaves the cell and its current button as they are and lifts both
                            // freezes.
                            draggedStuntButtonCache.dragState = StuntDragState.none;
                            draggedStuntButtonCache.ReturnToStartPosition();
                            draggedStuntButtonCache.EnableRaycastTargets(true);
                            draggedStuntButtonCache.freezePositionTracking = false;
                            cellStuntButtonCache.freezePositionTracking = false;
                        }
                    },
                    new DialogButtonSettings()
                    {
                        buttonText = "Yes",
                        buttonColor = DialogWindow.instance.defaultYesColor,
                        action = () =>
                        {
                            // Yes swaps the buttons as in the owned case, then records the
                            // purchase and charges the price.
                            cellStuntButtonCache.dragState = StuntDragState.none;
                            cellStuntButtonCache.ReturnToStartPosition();
                            cellStuntButtonCache.EnableRaycastTargets(true);

                            draggedStuntButtonCache.dragState = StuntDragState.seted_to_cell;
                            draggedStuntButtonCache.startCellPosition = hoveredStuntCellCache.rectTransform.anchoredPosition;
                            draggedStuntButtonCache.ReturnToCellPosition();
                            hoveredStuntCellCache.SetCellStunt(draggedStuntButtonCache.stuntName);

                            draggedStuntButtonCache.freezePositionTracking = false;
                            cellStuntButtonCache.freezePositionTracking = false;

                            GetStuntInfo(buttonStuntName).purchaseState = StuntPurchaseState.purchased;
                            SinglentonMonoBehaviour<GameData>.instance.money -= GetStuntInfo(buttonStuntName).price;
                            SaveData();
                        }
                    });
                }
            }
        }
    }

    /// <summary>
    /// Ends a drag that began in a cell. A drop on the drag-back area unequips, a drop outside
    /// every cell returns the button to its cell, a drop on another empty cell moves it, and a drop
    /// on another filled cell swaps the two buttons. Dropping on its own cell changes nothing here.
    /// </summary>
    public void EndDragStuntButtonFromCell(ShopStuntButton button)
    {
        dragedStuntButton = button;

        Debug.Log("hovered " + dragBack.isHovered);

        if (dragBack.isHovered)
        {
            DragBackStunt(button);
        }
        else
        {
            if (hoveredStuntCell == null)
            {
                // Outside every cell the button keeps its cell and returns to its stored
                // startCellPosition.
                button.dragState = StuntDragState.seted_to_cell;
                dragBack.SetActive(false);
                button.ReturnToCellPosition();
                button.EnableRaycastTargets(false);
                SaveData();
                return;
            }

            // GetStuntCell finds the cell that currently holds this stunt, which is where the drag
            // began.
            if (hoveredStuntCell != GetStuntCell(button.stuntName))
            {
                if (hoveredStuntCell.currentCellStunt == "none")
                {

                    // The old cell is cleared before the new one is set, so the stunt is not left
                    // listed in both cells.
                    GetStuntCell(button.stuntName).ClearStunt();

                    dragedStuntButton.dragState = StuntDragState.seted_to_cell;
                    dragedStuntButton.startCellPosition = hoveredStuntCell.rectTransform.anchoredPosition;
                    dragedStuntButton.ReturnToCellPosition();
                    hoveredStuntCell.SetCellStunt(dragedStuntButton.stuntName);

                    dragedStuntButton.EnableRaycastTargets(false);
                    dragBack.SetActive(false);

                    SaveData();

                    return;
                }

                // Swap: beginCell is looked up while both cells still hold their original stunts,
                // before either is rewritten.
                var cellStuntButton = GetStuntButton(hoveredStuntCell.currentCellStunt);
                var beginCell = GetStuntCell(button.stuntName);

                // The button from the target cell takes the position and the stunt slot of the
                // cell the dragged button came from.
                cellStuntButton.dragState = StuntDragState.seted_to_cell;
                cellStuntButton.startCellPosition = beginCell.rectTransform.anchoredPosition;
                cellStuntButton.motionCoroutine = null;
                cellStuntButton.ReturnToCellPosition();
                cellStuntButton.EnableRaycastTargets(false);
                beginCell.SetCellStunt(cellStuntButton.stuntName);

                dragedStuntButton.dragState = StuntDragState.seted_to_cell;
                dragedStuntButton.startCellPosition = hoveredStuntCell.rectTransform.anchoredPosition;
                cellStuntButton.motionCoroutine = null;
                dragedStuntButton.ReturnToCellPosition();
                hoveredStuntCell.SetCellStunt(dragedStuntButton.stuntName);

                button.EnableRaycastTargets(false);
                dragBack.SetActive(false);

                SaveData();
            }
        }
    }

    /// <summary>
    /// When the pointer is released over a cell, the button seated in it snaps back into place and
    /// the drag-back area is hidden; if no button matches the cell's stunt name, nothing changes.
    /// </summary>
    public void PointerUpFromCellInCellRect()
    {
        if (hoveredStuntCell != null)
        {
            var stuntButtonOnCell = GetStuntButton(hoveredStuntCell.currentCellStunt);

            Debug.Log("NOT ISDkl");
            if (stuntButtonOnCell != null)
            {
                stuntButtonOnCell.dragState = StuntDragState.seted_to_cell;
                dragBack.SetActive(false);
                stuntButtonOnCell.ReturnToCellPosition();
            }
        }
    }

    /// <summary>
    /// Unequips: the button returns to the list with raycast targets on, every cell holding its
    /// name is cleared, and the result is saved.
    /// </summary>
    public void DragBackStunt(ShopStuntButton button)
    {
        button.dragState = StuntDragState.none;
        button.ReturnToStartPosition();
        button.EnableRaycastTargets(true);
        dragBack.SetActive(false);
        
        dragedStuntButton = null;
        for (int i = 0; i < stuntCells.Count; i++)
        {
            if (button.stuntName == stuntCells[i].currentCellStunt)
            {
                stuntCells[i].ClearStunt();
            }
        }

        SaveData();
    }

    /// <summary>
    /// Stores the flag that LoadData reads for cell cellID; the cell's blocked look changes only on
    /// the next LoadData, since SaveData does not touch it.
    /// </summary>
    public void UnlockCellSlot(int cellID)
    {
        PlayerPrefs.SetString("cell_slot_" + cellID, "unlocked");
        PlayerPrefs.Save();

        SaveData();
    }

    /// <summary>
    /// Ends a drag from the shop list. Over a cell DoStuntCellEvent decides; over the buy area an
    /// unowned stunt is offered for purchase without equipping it; anywhere else the button goes
    /// back to the list. dragedStuntButton is set to null at the end, so dialog callbacks use the
    /// cached reference.
    /// </summary>
    public void EndDragStuntButton(ShopStuntButton button)
    {
        if(hoveredStuntCell != null)
        {
            DoStuntCellEvent();
        }
        else
        {
            if (buyStuntDragMask.customButtonState == CustomButton.CustomButtonState.hovered)
            {
                var draggedStuntButtonCache = dragedStuntButton;
                string buttonStuntName = dragedStuntButton.stuntName;

                dragedStuntButton.freezePositionTracking = true;

                if (GetStuntInfo(buttonStuntName).purchaseState == StuntPurchaseState.notPurchased)
                {
                    if (SinglentonMonoBehaviour<GameData>.instance.money < GetStuntInfo(buttonStuntName).price)
                    {
                        DialogWindow.instance.ShowDefaultNotification("Don't have enough money!", "OK", () =>
                        {

                        });
                    }
                    else
                    {
                        DialogWindow.instance.ShowWindow("Do you want to purchase " + buttonStuntName + " stunt for " + GetStuntInfo(buttonStuntName).price + "$ ?", new DialogButtonSettings()
                        {
                            buttonText = "No",
                            buttonColor = DialogWindow.instance.defaultNoColor,
                            action = () =>
                            {
                                draggedStuntButtonCache.dragState = StuntDragState.none;
                                draggedStuntButtonCache.ReturnToStartPosition();
                                draggedStuntButtonCache.EnableRaycastTargets(true);
                                draggedStuntButtonCache.freezePositionTracking = false;
                            }
                        },
                        new DialogButtonSettings()
                        {
                            buttonText = "Yes",
                            buttonColor = DialogWindow.instance.defaultYesColor,
                            action = () =>
                            {
                                // Yes buys without equipping: the button returns to the list, then
                                // the purchase is recorded, charged and saved.
                                draggedStuntButtonCache.dragState = StuntDragState.none;
                                draggedStuntButtonCache.ReturnToStartPosition();
                                draggedStuntButtonCache.freezePositionTracking = false;
                                draggedStuntButtonCache.EnableRaycastTargets(true);

                                GetStuntInfo(buttonStuntName).purchaseState = StuntPurchaseState.purchased;
                                SinglentonMonoBehaviour<GameData>.instance.money -= GetStuntInfo(buttonStuntName).price;
                                SaveData();
                            }
                        });
                    }
                }
                else
                {
                    // An owned stunt dropped on the buy area just returns to the list.
                    button.dragState = StuntDragState.none;
                    button.ReturnToStartPosition();
                    draggedStuntButtonCache.freezePositionTracking = false;
                    button.EnableRaycastTargets(true);
                }
            }
            else
            {
                button.dragState = StuntDragState.none;
                button.ReturnToStartPosition();
                button.EnableRaycastTargets(true);
            }
        }

        dragedStuntButton = null;
    }

    /// <summary>
    /// Fills the info panel; the price appears only for unowned stunts, so price 250 shows "250$"
    /// and an owned stunt shows an empty label. The name must exist in stuntsInfo.
    /// </summary>
    public void UpdateStuntInfo(string stuntName)
    {
        StuntInfo stuntInfo = GetStuntInfo(stuntName);

        stuntDescriptionText.text = stuntInfo.description;
        stuntNameText.text = stuntInfo.userStuntName;
        if(GetStuntInfo(stuntInfo.technicalStuntName).purchaseState == StuntPurchaseState.notPurchased)
        {
            stuntPriceText.text = stuntInfo.price + "$";
        }
        else
        {
            stuntPriceText.text = string.Empty;
        }
    }

    /// <summary>
    /// The purchase state comes from the stuntsInfo entry with the same technical name, not from
    /// the passed object.
    /// </summary>
    public void UpdateStuntInfo(StuntInfo stuntInfo)
    {
        stuntDescriptionText.text = stuntInfo.description;
        stuntNameText.text = stuntInfo.userStuntName;
        if (GetStuntInfo(stuntInfo.technicalStuntName).purchaseState == StuntPurchaseState.notPurchased)
        {
            stuntPriceText.text = stuntInfo.price + "$";
        }
        else
        {
            stuntPriceText.text = string.Empty;
        }
    }

    /// <summary>
    /// Returns the first cell whose current stunt equals the name, or null; empty cells hold
    /// "none", so that name finds the first empty cell.
    /// </summary>
    public ShopStuntInventoryCell GetStuntCell(string stuntName)
    {
        for (int i = 0; i < stuntCells.Count; i++)
        {
            if(stuntCells[i].currentCellStunt == stuntName)
            {
                return stuntCells[i];
            }
        }
        return null;
    }

    public ShopStuntButton GetStuntButton(string stuntName)
    {
        for (int i = 0; i < stuntButtons.Count; i++)
        {
            if (stuntName == stuntButtons[i].stuntName)
            {
                return stuntButtons[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Matches on technicalStuntName and returns null when absent; callers here read the result's
    /// members directly, so the name must exist.
    /// </summary>
    public StuntInfo GetStuntInfo(string stuntName)
    {
        for (int i = 0; i < stuntsInfo.Count; i++)
        {
            if (stuntsInfo[i].technicalStuntName == stuntName)
            {
                return stuntsInfo[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Recolours by child index: child 1 of this object, its children 0 and 3, and the first child
    /// of its child 0. Reordering the hierarchy changes which objects get which colour.
    /// </summary>
    protected void Start()
    {
        GameObject shopGraphics = transform.GetChild(1).gameObject;
        shopGraphics.GetComponent<Image>().color = new Color32(2, 142, 143, 255);
        shopGraphics.transform.GetChild(3).gameObject.GetComponent<Text>().color = new Color32(134, 13, 116, 255);
        shopGraphics.transform.GetChild(0).gameObject.GetComponent<Image>().color = new Color32(40, 47, 48, 255);
        shopGraphics.transform.GetChild(0).gameObject.transform.GetChild(0).gameObject.GetComponent<Text>().color = new Color32(255, 255, 255, 255);
    }

}
