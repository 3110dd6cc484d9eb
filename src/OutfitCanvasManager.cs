/*
 * Runs the outfit shop screen. It loads each item's purchase state and each type's equipped item
 * from PlayerPrefs, shows the current type's buttons, the selected item's details and the summed
 * property bars, and dresses a preview stickman with instantiated outfit prefabs. Every item is
 * addressed by one integer ID, type index times 100 plus its position in that type, and GetItem,
 * the PlayerPrefs keys and the selection logic all decode IDs this way. UpdateData is the shared
 * refresh: LoadData overwrites in-memory states from PlayerPrefs and resets selections to the
 * equipped items, then UpdateGraphics and UpdateStickmanModel redraw. Because of that reload, any
 * change to states or equipped IDs must go through SaveData before UpdateData, or it is lost.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class OutfitCanvasManager : MonoBehaviour
{
    public Camera canvasCamera;
    public Camera outfitCamera;
    public StickmanAnimationController animationController;

    [Header("UI")]
    public Text itemNameText;
    public Text itemPriceText;
    public Image itemIcon;
    public OutfitItemButton[] outfitItemButtons;

    [Header("ItemsData")]
    public List<OutfitItemTypeData> items;
    /// <summary>
    /// Splits an item ID into a type index (ID / 100) and a position within that type (ID % 100).
    /// ID 203 is item 3 of type 2, so each type can address at most 100 items, and position 0 is
    /// the item that spawns no prefab on the model.
    /// </summary>
    public const int itemsTypeIDSeparator = 100;
    /// <summary>
    /// One slot per item type, holding the instance spawned on the preview model so that
    /// ClearStickmanModel can unequip it before a new one is made.
    /// </summary>
    public OutfitItem[] currentModelEquipedItems;

    public Text moneyText;
    public GameObject unlockedItemBuyButton;
    public GameObject lockedItemBuyButton;

    [Header("Items Properties")]
    public List<OutfitPropertyDisplayer> propertyDisplayers;
    public List<OutfitBarPropertyDisplayer> totalPropertyDisplayers;
    /// <summary>
    /// For each property, the sum over types of the highest value any item of that type has; filled
    /// in Initialize and used as the denominator of the total bars.
    /// </summary>
    public float[] maxPropertyValues;

    [Header("TypeSwitch")]
    public RectTransform[] selectionFrames;
    public ScrollRect[] scrollRects;
    public GameObject[] itemTypeGroups;
    public RectTransform[] itemTypeSwitches;
    public Color switchOffColor;
    public Color switchOnColor;
    /// <summary>
    /// Index into items, itemTypeGroups, scrollRects, selectionFrames and itemTypeSwitches, so
    /// those arrays must line up by type index.
    /// </summary>
    public int currentItemTypeID = 0;
    public RectTransform[] contentHolders;

    [HideInInspector]
    public int currentEdtorItemID;

    /// <summary>
    /// Awake and Activate choose Initialize only while this is false; after that they only refresh
    /// through UpdateData.
    /// </summary>
    private bool initialized = false;

    [Header("FadeSettings")]
    public CanvasRenderer[] fadeExceptions;

    private void Awake()
    {
        // Sums every price and counts every item across all types, only to log both totals.
        int cost = 0;
        int itemsCount = 0;
        for (int i = 0; i < items.Count; i++)
        {
            for (int k = 0; k < items[i].itemsData.Length; k++)
            {
                cost += items[i].itemsData[k].price;
                itemsCount += 1;
            }
        }
        Debug.Log(cost + " " + itemsCount);

        if (!initialized)
            Initialize();
        else
            UpdateData();

        // These are assigned after the Initialize above, so the tab tints set by that first
        // SwitchToItemType come from whatever the fields held before Awake; later switches use
        // these values.
        switchOffColor = new Color32(40, 47, 48, 255);
        switchOnColor = new Color32(2, 142, 143, 255);
    }

    public void Activate(bool activate)
    {
        // Fades this canvas opposite to the in-game canvas so that only one of them is shown.
        FadeAlpha(activate);

        CanvasManager.instance.inGameCanvasController.FadeAlpha(!activate);

        canvasCamera.gameObject.SetActive(activate);
        outfitCamera.gameObject.SetActive(activate);

        if (activate)
        {
            if (initialized)
                UpdateData();
            else
                Initialize();

            // Runs after the data refresh, so the screen opens with its lists at their starting
            // offset and on the first type, whatever tab was last open.
            SetupOnActivate();
        }
        else
        {
            // On close, gives the player its animation controller back and shows the money left
            // after any purchases.
            GameControllerBase.instance.stickmanPlayer.equipmentHolder.EquipAnimationController();

            CanvasManager.instance.inGameCanvasController.UpdateMoneyText();
        }

        // GameObject.Find only returns active objects, so every name looked up here must match an
        // active scene object when this runs.
        // The restyle runs while opening, once: its first run hides "ItemTypeSwitch (4)", and on
        // close the canvas camera is already off, so neither would be found again.
        if (!activate || !GameObject.Find("ItemTypeSwitch (4)"))
            return;
        // Each of these names must exist and be active; a null from GameObject.Find throws on
        // .gameObject before anything is recolored.
        GameObject hiddenTypeSwitch = GameObject.Find("ItemTypeSwitch (4)").gameObject;
        GameObject typeSwitch1 = GameObject.Find("ItemTypeSwitch (1)").gameObject;
        GameObject typeSwitch2 = GameObject.Find("ItemTypeSwitch (2)").gameObject;
        GameObject typeSwitch3 = GameObject.Find("ItemTypeSwitch (3)").gameObject;
        GameObject typeSwitch0 = GameObject.Find("ItemTypeSwitch").gameObject;
        GameObject canvasCameraObject = GameObject.Find("OutfitCanvasCamera").gameObject;
        GameObject truck = GameObject.Find("Truck").gameObject;
        GameObject box2 = GameObject.Find("Box_1 (2)").gameObject;
        GameObject box1 = GameObject.Find("Box_1 (1)").gameObject;
        GameObject box3 = GameObject.Find("Box_1 (3)").gameObject;
        GameObject barrel = GameObject.Find("Barrel (1)").gameObject;
        GameObject outfitCanvas = GameObject.Find("OutfitCanvas").gameObject;
        GameObject itemsListBackground = GameObject.Find("ItemsListBackground").gameObject;
        GameObject itemsInfoGroup = GameObject.Find("ItemsInfoGroup").gameObject;
        GameObject moneyBackground = GameObject.Find("MoneyBackground").gameObject;
        GameObject totalScoreProperty = GameObject.Find("TotalScoreProperty").gameObject;

        hiddenTypeSwitch.SetActive(false);

        // The first tab gets the values Awake gives switchOnColor and the other three get those of
        // switchOffColor, matching the SwitchToItemType(0) that SetupOnActivate already ran.
        typeSwitch1.GetComponent<Image>().color = new Color32(40, 47, 48, 255);
        typeSwitch2.GetComponent<Image>().color = new Color32(40, 47, 48, 255);
        typeSwitch3.GetComponent<Image>().color = new Color32(40, 47, 48, 255);
        typeSwitch0.GetComponent<Image>().color = new Color32(2, 142, 143, 255);

        canvasCameraObject.GetComponent<Camera>().clearFlags = CameraClearFlags.SolidColor;
        canvasCameraObject.GetComponent<Camera>().backgroundColor = new Color32(2, 142, 143, 255);

        // Child 7 is picked by position, so reordering the truck's children changes which renderer
        // gets this tint.
        Transform truckPart = truck.transform.GetChild(7);

        truck.GetComponent<SpriteRenderer>().color = new Color32(255, 255, 255, 255);
        truckPart.gameObject.GetComponent<SpriteRenderer>().color = new Color32(68, 68, 68, 255);
        box2.GetComponent<SpriteRenderer>().color = new Color32(171, 115, 31, 255);
        box1.GetComponent<SpriteRenderer>().color = new Color32(171, 115, 31, 255);
        box3.GetComponent<SpriteRenderer>().color = new Color32(171, 115, 31, 255);
        barrel.GetComponent<SpriteRenderer>().color = new Color32(214, 8, 8, 255);

        outfitCanvas.transform.GetChild(0).gameObject.GetComponent<Image>().color = new Color32(0, 0, 0, 202);
        itemsListBackground.GetComponent<Image>().color = new Color32(40, 47, 48, 255);
        itemsInfoGroup.GetComponent<Image>().color = new Color32(40, 47, 48, 255);
        moneyBackground.GetComponent<Image>().color = new Color32(40, 47, 48, 255);

        itemsInfoGroup.transform.GetChild(0).gameObject.GetComponent<Text>().color = new Color32(255, 255, 255, 255);

        // Children 1 to 4 are tinted here; child 5 is left as it is, and child 6 with its first
        // child gets its own colors below.
        for (int i = 1; i < 5; ++i)
        {
            itemsInfoGroup.transform.GetChild(i).gameObject.GetComponent<Image>().color = new Color32(2, 142, 143, 255);
        }

        itemsInfoGroup.transform.GetChild(6).gameObject.GetComponent<Image>().color = new Color32(134, 13, 116, 255);
        itemsInfoGroup.transform.GetChild(6).gameObject.transform.GetChild(0).gameObject.GetComponent<Image>().color = new Color32(40, 47, 48, 255);

        moneyBackground.transform.GetChild(0).gameObject.GetComponent<Text>().color = new Color32(255, 255, 255, 255);

        // Each of the first four children of TotalScoreProperty has its own image, its first child
        // and a grandchild under its second child recolored, so every one of them needs that
        // depth.
        for (int i = 0; i < 4; ++i)
        {
            totalScoreProperty.transform.GetChild(i).gameObject.GetComponent<Image>().color = new Color32(2, 142, 143, 255);
            totalScoreProperty.transform.GetChild(i).gameObject.transform.GetChild(0).gameObject.GetComponent<Image>().color = new Color32(40, 47, 48, 255);
            totalScoreProperty.transform.GetChild(i).gameObject.transform.GetChild(1).gameObject.transform.GetChild(0).gameObject.GetComponent<Image>().color = new Color32(134, 13, 116, 255);
        }
    }

    public void SetupOnActivate()
    {
        // Setting each list content's anchored y to 0 returns its scroll to the starting offset.
        for (int i = 0; i < contentHolders.Length; i++)
        {
            Vector2 anchoredPos = contentHolders[i].anchoredPosition;
            anchoredPos.y = 0;
            contentHolders[i].anchoredPosition = anchoredPos;
        }

        SwitchToItemType(0);
    }

    public void Initialize()
    {
        initialized = true;

        // On a repeat Initialize, the model pieces spawned through the old slot array are
        // unequipped before the array is replaced.
        if (currentModelEquipedItems != null && currentModelEquipedItems.Length > 0)
        {
            ClearStickmanModel();
        }

        currentModelEquipedItems = new OutfitItem[items.Count];

        maxPropertyValues = CalculateMaxPropertyValues();

        // GetComponentsInChildren without an argument skips inactive objects, so a type group that
        // is inactive here contributes no buttons, and GetButton will not find its items.
        List<OutfitItemButton> buttons = new List<OutfitItemButton>();
        for (int i = 0; i < itemTypeGroups.Length; i++)
        {
            buttons.AddRange(itemTypeGroups[i].GetComponentsInChildren<OutfitItemButton>());
        }
        outfitItemButtons = buttons.ToArray();

        // Initialize runs UpdateData twice: once inside SwitchToItemType and once below.
        SwitchToItemType(currentItemTypeID);

        UpdateData();


    }

    private void UpdateData()
    {
        // Order matters: LoadData must set states and selected IDs before the buttons, texts and
        // model read them.
        LoadData();

        UpdateGraphics();

        UpdateStickmanModel();
    }

    private void UpdateGraphics()
    {
        OutfitItemData equipedItemData = GetItem(items[currentItemTypeID].equipedItemID);

        OutfitItemData selectedItemData = GetItem(items[currentItemTypeID].selectedItemID);

        // Only the current type's buttons are refreshed; other types keep their last button state
        // until their tab is shown. GetButton must find a button for each item ID, or the null it
        // returns throws here.
        for (int i = 0; i < items[currentItemTypeID].itemsData.Length; i++)
        {
            switch (items[currentItemTypeID].itemsData[i].state)
            {
                case OutfitItemPurchaseState.locked:
                    GetButton(items[currentItemTypeID].itemsData[i].outfitItemID).SetButtonState(OutfitItemButton.OutfitItemButtonState.locked);
                    break;
                case OutfitItemPurchaseState.unlocked:
                    GetButton(items[currentItemTypeID].itemsData[i].outfitItemID).SetButtonState(OutfitItemButton.OutfitItemButtonState.unlocked);
                    break;
                case OutfitItemPurchaseState.equiped:
                    GetButton(items[currentItemTypeID].itemsData[i].outfitItemID).SetButtonState(OutfitItemButton.OutfitItemButtonState.equiped);
                    break;
            }

            GetButton(items[currentItemTypeID].itemsData[i].outfitItemID).SetPrice(items[currentItemTypeID].itemsData[i].price + "$");
        }

        // Each property of the selected item goes to the first displayer whose name equals its
        // name. Properties with no matching displayer are not shown, and unmatched displayers keep
        // their old value.
        for (int i = 0; i < selectedItemData.properties.Count; i++)
        {
            for (int j = 0; j < propertyDisplayers.Count; j++)
            {
                if (selectedItemData.properties[i].GetPropertyName() == propertyDisplayers[j].PropertyName())
                {
                    propertyDisplayers[j].SetPropertyValue(selectedItemData.properties[i].GetValue());
                    break;
                }
            }
        }

        // Bar value = sum of the selected items' property over all types / sum of the per-type
        // maxima. For example, maxima 10 and 20 with selected values 5 and 10 give 15 / 30 = 0.5.
        // A zero maximum gives NaN or infinity by float division, and both arrays have four
        // entries, so at most four total displayers can be fed.
        var numerators = CalculateCurrentItemsProperties();

        for (int i = 0; i < totalPropertyDisplayers.Count; i++)
        {
            totalPropertyDisplayers[i].SetPropertyValue(numerators[i] / maxPropertyValues[i]);
        }

        itemNameText.text = selectedItemData.outfitItemName;

        // Equipped items show the same text and buy button as unlocked ones; a state outside these
        // three leaves the price text and buttons as they were.
        if (selectedItemData.state == OutfitItemPurchaseState.locked)
        {
            itemPriceText.text = selectedItemData.price + "$";

            unlockedItemBuyButton.SetActive(false);

            lockedItemBuyButton.SetActive(true);
        }
        else if (selectedItemData.state == OutfitItemPurchaseState.unlocked)
        {
            itemPriceText.text = "unlocked";

            unlockedItemBuyButton.SetActive(true);

            lockedItemBuyButton.SetActive(false);
        }
        else if (selectedItemData.state == OutfitItemPurchaseState.equiped)
        {
            itemPriceText.text = "unlocked";

            unlockedItemBuyButton.SetActive(true);

            lockedItemBuyButton.SetActive(false);
        }

        moneyText.text = SinglentonMonoBehaviour<GameData>.instance.GetFormatedMoneyText();
    }

    /// <summary>
    /// Reads the equipped IDs straight from PlayerPrefs rather than from the in-memory data,
    /// defaulting each type to 100 * type index (its position 0 item). It returns the prefab of
    /// each equipped item that is not at position 0. The local list shadows the items field, hence
    /// this.items.
    /// </summary>
    public List<Transform> PlayerCurrentEquipedItems()
    {
        List<Transform> items = new List<Transform>();
        for (int i = 0; i < this.items.Count; i++)
        {
            int equipedItemID = PlayerPrefs.GetInt("type_item_" + i, itemsTypeIDSeparator * i);

            if (equipedItemID % itemsTypeIDSeparator > 0)
            {
                items.Add(GetItem(equipedItemID).outfitPrefab);
            }
        }

        return items;
    }

    /// <summary>
    /// Writes every item's state under outfit_items_&lt;ID&gt; (ID 203 uses outfit_items_203) and
    /// each type's equipped ID under type_item_&lt;type index&gt;, the keys that LoadData and
    /// PlayerCurrentEquipedItems read.
    /// </summary>
    private void SaveData()
    {
        for (int i = 0; i < items.Count; i++)
        {
            for (int j = 0; j < items[i].itemsData.Length; j++)
            {
                PlayerPrefs.SetInt("outfit_items_" + items[i].itemsData[j].outfitItemID, (int)items[i].itemsData[j].state);
            }
        }


        for (int i = 0; i < items.Count; i++)
        {
            PlayerPrefs.SetInt("type_item_" + i, items[i].equipedItemID);
        }

        PlayerPrefs.Save();
    }

    private void LoadData()
    {
        for (int i = 0; i < items.Count; i++)
        {
            for (int j = 0; j < items[i].itemsData.Length; j++)
            {
                if (j == 0)
                {
                    // A missing key reads as 0. Clamping to at least 1 means the position 0 item
                    // of each type never loads with the state whose value is 0, while any higher
                    // stored value is kept.
                    items[i].itemsData[j].state = (OutfitItemPurchaseState)Mathf.Clamp(PlayerPrefs.GetInt("outfit_items_" + items[i].itemsData[j].outfitItemID, 0), 1, int.MaxValue);
                }
                else
                {
                    items[i].itemsData[j].state = (OutfitItemPurchaseState)PlayerPrefs.GetInt("outfit_items_" + items[i].itemsData[j].outfitItemID, 0);
                }
            }
        }

        // Equipped IDs are read for itemTypeGroups.Length types while items is indexed, so there
        // must be no more type groups than entries in items. Each selection is reset to its
        // equipped item, and that item is forced to equiped over its stored state.
        for (int i = 0; i < itemTypeGroups.Length; i++)
        {
            int equipedItemId = PlayerPrefs.GetInt("type_item_" + i, itemsTypeIDSeparator * i);

            items[i].equipedItemID = equipedItemId;
            items[i].selectedItemID = equipedItemId;

            items[i].itemsData[equipedItemId % itemsTypeIDSeparator].state = OutfitItemPurchaseState.equiped;

            // GetButton returns null for an ID whose button was not collected; SetSelectionFrame
            // then shows the frame without moving it.
            SetSelectionFrame(i, GetButton(items[i].selectedItemID));
        }

        SetPlayerOutfitProperties();
    }

    /// <summary>
    /// Runs inside every LoadData, after selections were reset to the equipped items, so these
    /// fractions, which sum the selected items, describe what is actually equipped. Slots 0, 1 and
    /// 3 of the property arrays feed bullet protection, collision protection and agility.
    /// </summary>
    private void SetPlayerOutfitProperties()
    {
        float bulletPercent = GetBulletProtectionPercent();
        float collisionPercent = GetCollisionProtectionPercent();
        float agilityPercent = GetAgilityPercent();
        CanvasManager.instance.outfitCanvasManager.GetWeights();
        GameControllerBase.instance.stickmanPlayer.collisionDamageOutfitProtectionPercent = collisionPercent;
        GameControllerBase.instance.stickmanPlayer.bulletDamageOutfitProtectionPercent = bulletPercent;
        GameControllerBase.instance.stickmanPlayer.agilityPercent = agilityPercent;
    }


    /// <summary>
    /// Unequips every non-null slot but leaves the references in the array; UpdateStickmanModel
    /// overwrites only the slots it refills.
    /// </summary>
    public void ClearStickmanModel()
    {
        for (int i = 0; i < currentModelEquipedItems.Length; i++)
        {
            if (currentModelEquipedItems[i] != null)
                currentModelEquipedItems[i].Unequip();
        }
    }
    /// <summary>
    /// Uses selectedItemID rather than the equipped ID, so a clicked locked item is previewed on
    /// the model. Position 0 selections spawn nothing for that type.
    /// </summary>
    public void UpdateStickmanModel()
    {
        ClearStickmanModel();

        for (int i = 0; i < items.Count; i++)
        {
            if (!(items[i].selectedItemID % itemsTypeIDSeparator == 0))
            {
                OutfitItem item = Instantiate(items[i].itemsData[items[i].selectedItemID % itemsTypeIDSeparator].outfitPrefab).GetComponent<OutfitItem>();
                item.Equip(EquipTargetType.animation_model, animationController);
                currentModelEquipedItems[i] = item;
            }
        }
    }

    public void SetItemButtonState(int itemID, OutfitItemPurchaseState state)
    {
    }

    /// <summary>
    /// Type index -1 hides the frames of every type. Any other index shows that type's frame and,
    /// when a button is given, moves the frame to the button's anchored position.
    /// </summary>
    public void SetSelectionFrame(int itemTypeGroup, OutfitItemButton button)
    {
        if (itemTypeGroup == -1)
        {
            foreach (RectTransform frame in selectionFrames)
                frame.GetComponent<Image>().enabled = false;
        }
        else
        {
            selectionFrames[itemTypeGroup].GetComponent<Image>().enabled = true;
            if (button != null)
            {
                selectionFrames[itemTypeGroup].anchoredPosition = button.GetComponent<RectTransform>().anchoredPosition;
            }
        }
    }

    /// <summary>
    /// Selects the clicked item within its own type (ID / 100) and moves that type's frame to it;
    /// what follows depends on the item's state.
    /// </summary>
    public void HandleItemClick(int itemID, OutfitItemButton button)
    {
        OutfitItemData item = GetItem(itemID);

        items[itemID / itemsTypeIDSeparator].selectedItemID = itemID;

        SetSelectionFrame(itemID / itemsTypeIDSeparator, GetButton(itemID));

        // An unlocked item is equipped at once: the old one returns to unlocked and the new ID is
        // stored. SaveData must run before UpdateData, because LoadData reloads from PlayerPrefs;
        // it then marks the new item equiped and selects it.
        if (item.state == OutfitItemPurchaseState.unlocked)
        {
            int lastEquipedId = items[itemID / itemsTypeIDSeparator].equipedItemID;

            items[lastEquipedId / itemsTypeIDSeparator].itemsData[lastEquipedId % itemsTypeIDSeparator].state = OutfitItemPurchaseState.unlocked;

            items[itemID / itemsTypeIDSeparator].equipedItemID = itemID;

            SaveData();

            UpdateData();
        }

        else if (item.state == OutfitItemPurchaseState.locked)
        {
            // Locked and equipped items skip UpdateData, whose LoadData would reset the selection
            // to the equipped item. Only the view and the preview model change, so a locked item
            // can be tried on.
            UpdateGraphics();

            UpdateStickmanModel();
        }

        else if (item.state == OutfitItemPurchaseState.equiped)
        {
            UpdateGraphics();

            UpdateStickmanModel();
        }
    }

    /// <summary>
    /// Acts on the current tab's selection. An unlocked selection is equipped as in
    /// HandleItemClick; a locked one is bought through a confirm dialog when money covers the
    /// price; an already equipped selection does nothing.
    /// </summary>
    public void PurchaseSelectedItem()
    {
        int selectedItemId = items[currentItemTypeID].selectedItemID;

        int lastEquipedId = items[selectedItemId / itemsTypeIDSeparator].equipedItemID;

        OutfitItemData item = GetItem(selectedItemId);

        if (item.state == OutfitItemPurchaseState.unlocked)
        {
            items[lastEquipedId / itemsTypeIDSeparator].itemsData[lastEquipedId % itemsTypeIDSeparator].state = OutfitItemPurchaseState.unlocked;

            items[selectedItemId / itemsTypeIDSeparator].equipedItemID = selectedItemId;

            SaveData();

            UpdateData();
        }
        else if (item.state == OutfitItemPurchaseState.locked)
        {
            // Money is checked when the dialog opens, not again when Yes is pressed.
            if (SinglentonMonoBehaviour<GameData>.instance.money >= item.price)
            {
                DialogWindow.instance.ShowWindow("Do you want to purchase " + item.outfitItemName + " for " + item.price + "$ ?", new DialogButtonSettings[2]
                    {
                        new DialogButtonSettings
                        {
                            buttonText = "No",
                            buttonColor = DialogWindow.instance.defaultNoColor,
                            action = () =>
                            {
                                return;
                            }
                        },
                        new DialogButtonSettings
                        {
                            buttonText = "Yes",
                            buttonColor = DialogWindow.instance.defaultYesColor,
                            action = () =>
                            {
                                // The lambda uses the IDs captured when the dialog opened. The new
                                // item is marked equiped and the old one unlocked before SaveData,
                                // so both states and the new equipped ID are stored before
                                // UpdateData reloads them.
                                SinglentonMonoBehaviour<GameData>.instance.money -= item.price;

                                items[selectedItemId / itemsTypeIDSeparator].itemsData[selectedItemId % itemsTypeIDSeparator].state =    OutfitItemPurchaseState.equiped;

                                items[lastEquipedId / itemsTypeIDSeparator].itemsData[lastEquipedId % itemsTypeIDSeparator].state =    OutfitItemPurchaseState.unlocked;

                                items[selectedItemId / itemsTypeIDSeparator].equipedItemID = selectedItemId;

                                items[selectedItemId / itemsTypeIDSeparator].selectedItemID = selectedItemId;

                                SaveData();

                                UpdateData();
                            }
                        }
                    }
                );
            }
            else
            {
                DialogWindow.instance.ShowDefaultNotification("Don't have enough money!", "OK", () =>
                {
                    return;
                });
            }
        }

    }

    /// <summary>
    /// Linear search over the buttons collected in Initialize. It returns the first button carrying
    /// the ID, or null when none does.
    /// </summary>
    public OutfitItemButton GetButton(int id)
    {
        for (int i = 0; i < outfitItemButtons.Length; i++)
        {
            if (outfitItemButtons[i].itemID == id)
                return outfitItemButtons[i];
        }

        return null;
    }

    /// <summary>
    /// Decodes the ID with no range check: ID 203 returns items[2].itemsData[3], and a type or
    /// position beyond the arrays throws.
    /// </summary>
    public OutfitItemData GetItem(int id)
    {
        return items[id / itemsTypeIDSeparator].itemsData[id % itemsTypeIDSeparator];
    }

    /// <summary>
    /// Maps a running index over all types, in list order, to an item. With 5 items in type 0 and 4
    /// in type 1, order 7 fails the first check, drops to 2 after type 0 and returns
    /// items[1].itemsData[2], which is ID 102. An order past the last item returns
    /// default(OutfitItemData).
    /// </summary>
    public OutfitItemData GetItemByOrder(int orderID)
    {
        if (orderID < items[0].itemsData.Length)
            return GetItem(orderID);
        else
        {
            int order = orderID;
            int typeID = 0;
            for (int i = 0; i < items.Count; i++)
            {
                if (order < items[i].itemsData.Length)
                {
                    return items[typeID].itemsData[order];
                }
                else
                {
                    order -= items[i].itemsData.Length;
                    typeID += 1;
                }
            }
        }

        return default(OutfitItemData);
    }

    /// <summary>
    /// Also called with the current ID, from Initialize and SetupOnActivate. Then the groups are
    /// not toggled, but the rest still runs.
    /// </summary>
    public void SwitchToItemType(int typeID)
    {
        if (typeID != currentItemTypeID)
        {
            itemTypeGroups[currentItemTypeID].SetActive(false);
            itemTypeGroups[typeID].SetActive(true);
        }

        // The new list takes the previous list's scroll fraction; with the same ID, this copies
        // the value onto itself.
        scrollRects[typeID].verticalNormalizedPosition = scrollRects[currentItemTypeID].verticalNormalizedPosition;

        // Both types' selections drop back to their equipped items, discarding any preview of a
        // locked item.
        items[currentItemTypeID].selectedItemID = items[currentItemTypeID].equipedItemID;
        items[typeID].selectedItemID = items[typeID].equipedItemID;

        // Sibling order puts the active tab last, so it draws over the others.
        itemTypeSwitches[currentItemTypeID].SetAsFirstSibling();
        itemTypeSwitches[currentItemTypeID].GetComponent<Image>().color = switchOffColor;


        itemTypeSwitches[typeID].SetAsLastSibling();
        itemTypeSwitches[typeID].GetComponent<Image>().color = switchOnColor;

        // Must be set before UpdateData, which draws the type named by currentItemTypeID.
        currentItemTypeID = typeID;

        UpdateData();
    }

    /// <summary>
    /// Each of these getters recomputes both arrays, scanning every item of every type on each
    /// call.
    /// </summary>
    public float GetBulletProtectionPercent()
    {
        var numerators = CalculateCurrentItemsProperties();

        var denominators = CalculateMaxPropertyValues();

        return numerators[0] / denominators[0];
    }

    public float GetCollisionProtectionPercent()
    {
        var numerators = CalculateCurrentItemsProperties();

        var denominators = CalculateMaxPropertyValues();

        return numerators[1] / denominators[1];
    }

    /// <summary>
    /// One entry per type index, holding property 2 of that type's equipped item, so every equipped
    /// item needs at least three properties.
    /// </summary>
    public Dictionary<int, float> GetWeights()
    {
        Dictionary<int, float> output = new Dictionary<int, float>();

        for (int i = 0; i < items.Count; i++)
        {
            output.Add(i, GetItem(items[i].equipedItemID).properties[2].GetValue());
        }

        return output;
    }

    public float GetAgilityPercent()
    {
        var numerators = CalculateCurrentItemsProperties();

        var denominators = CalculateMaxPropertyValues();

        return numerators[3] / denominators[3];
    }

    /// <summary>
    /// Property i of each type's selected item is added to slot i by position, not by name, so
    /// every item must list at most four properties, in the same order.
    /// </summary>
    private float[] CalculateCurrentItemsProperties()
    {
        float[] currentValues = new float[4];

        for (int l = 0; l < items.Count; l++)
        {
            OutfitItemData item = GetItem(items[l].selectedItemID);

            for (int i = 0; i < item.properties.Count; i++)
            {
                currentValues[i] += item.properties[i].GetValue();
            }
        }

        return currentValues;

    }
    /// <summary>
    /// For each type, takes the highest value of each of the four properties among its items, then
    /// sums those maxima over types. Every item needs at least four properties, and a type with no
    /// items adds float.MinValue.
    /// </summary>
    private float[] CalculateMaxPropertyValues()
    {
        int propertiesCount = 4;

        List<string> output = SinglentonMonoBehaviour<GameData>.instance.outfitItemsPropertiesNames;

        float[] totals = new float[propertiesCount];

        for (int l = 0; l < items.Count; l++)
        {
            float[] maxValues = new float[propertiesCount];

            for (int i = 0; i < propertiesCount; i++)
            {
                float maxValue = float.MinValue;

                for (int j = 0; j < items[l].itemsData.Length; j++)
                {
                    for (int k = 0; k < items[l].itemsData.Length; k++)
                    {
                        if (items[l].itemsData[k].properties[i].GetValue() > maxValue)
                        {
                            maxValue = items[l].itemsData[k].properties[i].GetValue();
                        }
                    }
                }

                maxValues[i] = maxValue;
            }

            for (int i = 0; i < totals.Length; i++)
            {
                totals[i] += maxValues[i];
            }
        }

        return totals;
    }

    /// <summary>
    /// fadeType 0 fades over 0.3 s and 1 over 0.1 s; any other value starts no fade. True fades
    /// from 0 to 1 with activateRoot set, false fades from 1 to 0, and the root is this object
    /// unless a target is given.
    /// </summary>
    public void FadeAlpha(bool inOrOut, GameObject target = null, int fadeType = 0)
    {
        if (fadeType == 0)
            SinglentonMonoBehaviour<UIFader>.instance.Fade(new FadeSettings()
            {
                fadeGroupRoot = target == null ? gameObject : target,
                startAlpha = inOrOut ? 0f : 1f,
                endAlpha = inOrOut ? 1f : 0f,
                fadeTime = 0.3f,
                fadeExceptions = fadeExceptions,
                activateRoot = inOrOut,
            });
        else if (fadeType == 1)
            SinglentonMonoBehaviour<UIFader>.instance.Fade(new FadeSettings()
            {
                fadeGroupRoot = target == null ? gameObject : target,
                startAlpha = inOrOut ? 0f : 1f,
                endAlpha = inOrOut ? 1f : 0f,
                fadeTime = 0.1f,
                fadeExceptions = fadeExceptions,
                activateRoot = inOrOut,
            });
    }
}

/// <summary>
/// Per-type entry of items. equipedItemID and selectedItemID hold full item IDs (type index * 100 +
/// position), not positions.
/// </summary>
[System.Serializable]
public class OutfitItemTypeData
{
    public string typeName;
    public int typeID;
    public int equipedItemID;
    public int selectedItemID;
    public OutfitItemData[] itemsData;
}

/// <summary>
/// A UI element that shows one property. UpdateGraphics pairs it with item properties by comparing
/// PropertyName() to GetPropertyName().
/// </summary>
[System.Serializable]
public abstract class OutfitPropertyDisplayer : MonoBehaviour
{
    public abstract string PropertyName();
    public abstract void ShowProperty(bool show);
    public abstract void SetPropertyValue(float value);
}

/// <summary>
/// Float property whose name and value are serialized fields, so Unity serialization stores them
/// with the item data.
/// </summary>
[System.Serializable]
public class OutfitSerializableFloatProperty : OutfitProperty<float>
{
    [SerializeField]
    protected string name;
    [SerializeField]
    protected float value;

    public OutfitSerializableFloatProperty(string _name, float _value)
    {
        name = _name;
        value = _value;
    }

    public override float GetValue()
    {
        return value;
    }

    public override string GetPropertyName()
    {
        return name;
    }
}

/// <summary>
/// Base for named item properties; GetPropertyName supplies the key used to match displayers.
/// </summary>
public abstract class OutfitProperty<T>
{
    public abstract T GetValue();
    public abstract string GetPropertyName();
}
