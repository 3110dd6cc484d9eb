/*
 * Checks the outfit shop: "outfit_items_<id>" holds a saved state per item, and "type_item_<type>"
 * holds the item id equipped for a type. Item ids below 100 are helmets, and ids from 100 are the
 * second type, armour. Open stores the given keys, loads Parkour_0 and opens the shop. Slot finds
 * the limb child that equipped items are placed under, on the player's model, the shop's preview
 * model or the physics model.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using S = OutfitItemButton.OutfitItemButtonState;

public class OutfitTests : GameTest
{
	static OutfitCanvasManager Shop => CanvasManager.instance.outfitCanvasManager;

	static OutfitCanvasManager Open(params (string key, int value)[] prefs)
	{
		foreach (var p in prefs) PlayerPrefs.SetInt(p.key, p.value);
		Load("Parkour_0");
		Shop.Activate(true);
		Engine.Run(0.5f);
		return Shop;
	}

	static Transform Slot(IStickmanSkeletonHolder model, string limb) => StickmanSkeletonUtils.GetSkeletonLimb(model.GetSkeletonLimbs(), limb).GetLimbTransform().GetChild(0);

	[Fact]
	public void ActivateOpensWithSavedStateAndCloseDressesPlayer()
	{
		PlayerPrefs.SetInt("outfit_items_2", 1);
		PlayerPrefs.SetInt("type_item_0", 2);
		Load("Parkour_0");
		var s = Shop;
		var hud = CanvasManager.instance.inGameCanvasController;
		// The helmet saved as equipped is already on the player's animation model at load.
		Assert.Equal("Helmets 2(Clone)", Slot(StickmanPlayer.instance.physicsAnimationController.animationController, "head").GetChild(0).name);
		s.contentHolders[0].anchoredPosition = new Vector2(0, 80);
		s.Activate(true);
		Engine.Run(0.5f);
		Assert.True(s.canvasCamera.gameObject.activeSelf && s.outfitCamera.gameObject.activeSelf);
		Assert.False(hud.beforeStartGroup.activeSelf);
		Assert.Null(GameObject.Find("ItemTypeSwitch (4)"));
		// Opening the shop resets the scrolled content to the top and removes the "ItemTypeSwitch
		// (4)" object.
		Assert.Equal(0, s.contentHolders[0].anchoredPosition.y);
		// The first item reads at least unlocked though nothing is saved for it.
		Assert.Equal(new[] { S.unlocked, S.locked, S.equiped }, s.outfitItemButtons.Take(3).Select(b => b.buttonState));
		// Money changed while the shop is open shows on the HUD once the shop closes. Closing also
		// brings back the before-start group and keeps the helmet on.
		GameData.instance.money = 70;
		s.Activate(false);
		Engine.Run(0.5f);
		Assert.False(s.gameObject.activeSelf || s.canvasCamera.gameObject.activeSelf || s.outfitCamera.gameObject.activeSelf);
		Assert.True(hud.beforeStartGroup.activeSelf);
		Assert.Equal("70$", hud.moneyText.text);
		Assert.Equal("Helmets 2(Clone)", Slot(StickmanPlayer.instance.physicsAnimationController.animationController, "head").GetChild(0).name);
	}

	[Fact]
	public void SwitchToItemTypeShowsThatTypesItemsAndModel()
	{
		var s = Open(("outfit_items_101", 2), ("type_item_1", 101));
		s.SwitchToItemType(1);
		Assert.Equal((false, true), (s.itemTypeGroups[0].activeSelf, s.itemTypeGroups[1].activeSelf));
		Assert.Equal((S.unlocked, "0$"), (s.GetButton(100).buttonState, s.GetButton(100).itemPriceText.text));
		Assert.Equal((S.equiped, "300$"), (s.GetButton(101).buttonState, s.GetButton(101).itemPriceText.text));
		Assert.Equal(("Armour 1", "unlocked"), (s.itemNameText.text, s.itemPriceText.text));
		// The selected item's values show with two decimals.
		Assert.Equal(new[] { "3.00", "4.00", "5.00", "6.00" }, s.propertyDisplayers.Select(d => ((OutfitTextPropertyDisplayer)d).propertyValueText.text));
		// Helmets 0 (1,1,1,1) + Armour 1 (3,4,5,6) over the sums of the type maxima (6,9,12,15).
		Assert.Equal(new[] { 4f / 6, 5f / 9, 6f / 12, 7f / 15 }, s.totalPropertyDisplayers.Select(d => d.propertyBar.fillAmount));
		Assert.Equal("Armour 1(Clone)", Slot(s.animationController, "spine1").GetChild(0).name);
	}

	[Fact]
	public void ItemClickPreviewsLockedAndEquipsUnlockedForTheNextLoad()
	{
		var s = Open(("outfit_items_2", 1));
		// Clicking locked item 1 only previews it: its name, price and model show and the frame
		// moves to its button, but nothing is saved.
		s.GetButton(1).HandleClick();
		Assert.Equal(("Helmets 1", "150$"), (s.itemNameText.text, s.itemPriceText.text));
		Assert.Equal("Helmets 1(Clone)", Slot(s.animationController, "head").GetChild(0).name);
		Assert.Equal(s.GetButton(1).GetComponent<RectTransform>().anchoredPosition, s.selectionFrames[0].anchoredPosition);
		Assert.Equal(-1, PlayerPrefs.GetInt("type_item_0", -1));
		// Clicking unlocked item 2 equips it: type 0 is saved as 2, and the previously equipped
		// item 0 is saved as 1. After a reload the button states still show this.
		s.GetButton(2).HandleClick();
		Assert.Equal((2, 1), (PlayerPrefs.GetInt("type_item_0"), PlayerPrefs.GetInt("outfit_items_0")));
		Load("Parkour_0");
		Assert.Equal(new[] { S.unlocked, S.locked, S.equiped }, Shop.outfitItemButtons.Take(3).Select(b => b.buttonState));
	}

	[Theory]
	[InlineData(150, 1, "Do you want to purchase Helmets 1 for 150$ ?", 0, 1)]
	[InlineData(150, 0, "Do you want to purchase Helmets 1 for 150$ ?", 150, 0)]
	[InlineData(149, 0, "Don't have enough money!", 149, 0)]
	public void PurchaseSelectedItemAsksWhenMoneyIsEnough(int money, int press, string text, int left, int equiped)
	{
		var s = Open(("money", money));
		s.GetButton(1).HandleClick();
		s.PurchaseSelectedItem();
		Assert.Equal(text, DialogWindow.instance.dialogText.text);
		// Button 1 confirms: 150 buys item 1, leaves 0 money and equips it. Button 0 declines and
		// leaves the money. With 149 only the shortage message shows, and nothing is bought.
		DialogWindow.instance.PressButton(press);
		Assert.Equal((left, equiped), (GameData.instance.money, PlayerPrefs.GetInt("type_item_0", 0)));
		Assert.Equal(equiped == 1 ? S.equiped : S.locked, s.GetButton(1).buttonState);
	}

	[Fact]
	public void LoadingSetsPlayerProtectionFromEquippedItems()
	{
		PlayerPrefs.SetInt("outfit_items_1", 2);
		PlayerPrefs.SetInt("type_item_0", 1);
		Load("Parkour_0");
		var p = StickmanPlayer.instance;
		// Helmets 1 (2,3,4,5) + Armour 0 (2,2,2,2) over (6,9,12,15).
		Assert.Equal(new[] { 4f / 6, 5f / 9, 7f / 15 }, new[] { p.bulletDamageOutfitProtectionPercent, p.collisionDamageOutfitProtectionPercent, p.agilityPercent });
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void EquipPutsItemOnLimbAndUnequipRemovesIt(bool showParent)
	{
		Load("Parkour_0");
		var item = Object.Instantiate(Shop.GetItem(1).outfitPrefab).GetComponent<OutfitItem>();
		item.localPosition = new Vector3(1, 2, 0);
		item.showParentGraphics = showParent;
		var slot = Slot(Shop.animationController, "head");
		item.Equip(EquipTargetType.animation_model, Shop.animationController);
		// The item moves under the head slot and keeps its own local position. The slot's sprite
		// stays visible only when showParentGraphics is set.
		Assert.Equal((slot, new Vector3(1, 2, 0)), (item.transform.parent, item.transform.localPosition));
		Assert.Equal(showParent, slot.GetComponent<SpriteRenderer>().enabled);
		item.Unequip();
		// Unequip shows the slot's sprite again and destroys the item by the next frame.
		Engine.Step();
		Assert.True(slot.GetComponent<SpriteRenderer>().enabled);
		Assert.False(item);
	}

	[Fact]
	public void ChestItemBringsItsSpinePartsOnThePhysicsModel()
	{
		Load("Parkour_0");
		var phys = StickmanPlayer.instance.physicsAnimationController.physicsController;
		var chest = Scenes.Go("Chest", (Transform)null).AddComponent<ChestItem>();
		chest.targetLimbName = "spine0";
		OutfitItem Part(string limb)
		{
			var p = Scenes.Go(limb, chest.gameObject).AddComponent<OutfitItem>();
			p.targetLimbName = limb;
			p.transform.localPosition = new Vector3(0, 1, 0);
			return p;
		}
		chest.spine1Item = Part("spine1");
		chest.spine2Item = Part("spine2");
		// The parts' local poses are saved before equipping, so each part moves to its own limb
		// slot on the physics model and keeps the (0,1,0) offset.
		chest.SaveConfigurationAll();
		chest.Equip(EquipTargetType.physics_model, phys);
		Assert.Equal(Slot(phys, "spine0"), chest.transform.parent);
		Assert.Equal((Slot(phys, "spine2"), new Vector3(0, 1, 0)), (chest.spine2Item.transform.parent, chest.spine2Item.transform.localPosition));
		Assert.False(Slot(phys, "spine1").GetComponent<SpriteRenderer>().enabled);
		chest.Unequip();
		Engine.Step();
		// Unequip destroys the chest and both parts by the next frame and shows the spine1 sprite
		// again.
		Assert.False(chest.spine1Item || chest.spine2Item || chest);
		Assert.True(Slot(phys, "spine1").GetComponent<SpriteRenderer>().enabled);
	}

	[Fact]
	public void UiImageEquipCopiesSpritesOrderedBySortingOrder()
	{
		Load("Parkour_0");
		var item = Scenes.Go("Helmet", (Transform)null).AddComponent<HelmetItem>();
		foreach (int order in new[] { 2, 0, 1 })
		{
			var r = Scenes.Go("Sprite", item.gameObject).AddComponent<SpriteRenderer>();
			r.sortingOrder = order;
			r.sprite = Sprite.Create(new Texture2D(8, 8), new Rect(0, 0, 8, 8), new Vector2(0.5f, 0.5f));
			r.color = new Color(order / 4f, 0, 0, 1);
		}
		var rect = Scenes.Go("Icon", CanvasManager.instance.gameObject, typeof(RectTransform)).GetComponent<RectTransform>();
		item.Equip(EquipTargetType.ui_image, null, rect);
		// The sprites are made in sorting order 2, 0, 1, and their red channels (order / 4) show
		// the images come out ordered 0, 1, 2.
		Assert.Equal(new[] { 0f, 0.25f, 0.5f }, rect.GetChild(0).GetComponentsInChildren<Image>().Select(i => i.color.r));
	}

	[Fact]
	public void ButtonHelperGivesEachButtonItsPriceText()
	{
		Load("Parkour_0");
		foreach (var b in Shop.outfitItemButtons) b.itemPriceText = null;
		var helper = Shop.gameObject.AddComponent<OutfitButtonHelper>();
		helper.buttonsRoot = Shop.gameObject;
		helper.SetButtonsTextPrice();
		// Once the price texts are cleared, the helper gives each button a text named "Price".
		Assert.All(Shop.outfitItemButtons, b => Assert.Equal("Price", b.itemPriceText.name));
	}
}
