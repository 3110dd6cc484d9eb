/*
 * Tests for the stunt shop, where stunts are bought and dragged into three inventory cells that
 * feed the in-game HUD stunt buttons. Its state lives in PlayerPrefs: money, purchase_ flags,
 * cell_slot_ unlock flags and cell_ contents, which Open writes before loading the level so the
 * shop restores them on load. Drags are simulated by calling the pointer handlers in begin, drag,
 * enter, end, exit order, then running half a second of engine time so moves and dialogs settle.
 * Purchases go through DialogWindow and are answered with Press.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class StuntShopTests : GameTest
{
	StuntShopManager shop;
	/// <summary>
	/// Per the assertions, B[0] is backflip and B[1] frontflip; B[2] and B[3] start locked.
	/// </summary>
	List<ShopStuntButton> B => shop.stuntButtons;
	List<ShopStuntInventoryCell> C => shop.stuntCells;
	/// <summary>
	/// A new event on each access, with a fixed 40,40 drag delta.
	/// </summary>
	static PointerEventData E => new PointerEventData(EventSystem.current) { delta = new Vector2(40, 40) };
	/// <summary>
	/// Saved contents of cells 0 to 2 as a comma list, e.g. "none,frontflip,none".
	/// </summary>
	static string Saved => string.Join(",", Enumerable.Range(0, 3).Select(i => PlayerPrefs.GetString("cell_" + i)));
	static InGameStuntButton[] Hud => CanvasManager.instance.inGameCanvasController.inGameStuntButtons;

	// Frontflip is owned and slot 1 unlocked; the shop opens as its HUD button does.
	void Open(int money, params string[] cells)
	{
		PlayerPrefs.SetInt("money", money);
		PlayerPrefs.SetInt("purchase_frontflip", 1);
		// Only slot 1 is unlocked, so cell 2 stays blocked in these tests.
		PlayerPrefs.SetString("cell_slot_1", "unlocked");
		for (int i = 0; i < cells.Length; i++) PlayerPrefs.SetString("cell_" + i, cells[i]);
		Load("Parkour_0");
		shop = CanvasManager.instance.inGameCanvasController.stuntsManager;
		shop.FadeAlpha(true);
		shop.Activate(true);
		// Half a second lets the opening finish before button and cell positions are read.
		Engine.Run(0.5f);
	}

	void DragFromList(ShopStuntButton b, ShopStuntInventoryCell over)
	{
		b.OnBeginDrag(E);
		b.OnDrag(E);
		// Entering the target before the drop lets the shop know the hovered cell at OnEndDrag; a
		// null target drops over nothing.
		over?.OnPointerEnter(E);
		b.OnEndDrag(E);
		over?.OnPointerExit(E);
		Engine.Run(0.5f);
	}

	void Press(int button)
	{
		DialogWindow.instance.PressButton(button);
		Engine.Run(0.5f);
	}

	Vector2 Pos(ShopStuntButton b) => b.rectTransform.anchoredPosition;

	[Fact]
	public void LoadDataRestoresPurchasesCellsAndHudButtons()
	{
		Open(150, "frontflip");
		// With 150 money and frontflip in cell 0, only unowned backflip shows a notification, and
		// it is still draggable so it can be bought by dropping.
		Assert.Equal(new[] { true, false, true, true }, B.Select(b => b.lockImage.activeSelf));
		Assert.Equal(new[] { true, false, false, false }, B.Select(b => b.notification.activeSelf));
		Assert.Equal(new[] { true, true, false, false }, B.Select(shop.CanBeDragged));
		// Frontflip's list button sits on cell 0 because it is equipped there.
		Assert.Equal(C[0].rectTransform.anchoredPosition, Pos(B[1]));
		Assert.Equal(new[] { false, false, true }, C.Select(c => c.isBlocked));
		Assert.Equal(new[] { true, false, false }, Hud.Select(b => b.gameObject.activeSelf));
		// Only HUD button 0 is active, showing frontflip's icon, stuntIcons[1].
		Assert.Same(CanvasManager.instance.stuntIcons[1].stuntSprite, Hud[0].stuntImage.sprite);
	}

	[Fact]
	public void OwnedStuntDroppedOnEmptyCellFillsAndSavesIt()
	{
		Open(0);
		DragFromList(B[1], C[1]);
		Assert.Equal("none,frontflip,none", Saved);
		Assert.Equal(C[1].rectTransform.anchoredPosition, Pos(B[1]));
		// Reloading pushes the saved cells to the HUD, activating button 1.
		shop.LoadData();
		Assert.True(Hud[1].gameObject.activeSelf);
	}

	[Fact]
	public void OwnedStuntDroppedOnFullCellSendsItsStuntBack()
	{
		PlayerPrefs.SetInt("purchase_backflip", 1);
		Open(0, "frontflip");
		// Backflip dropped on cell 0 replaces frontflip, whose list button returns to its start
		// position with raycasting back on.
		DragFromList(B[0], C[0]);
		Assert.Equal("backflip,none,none", Saved);
		Assert.Equal((B[1].startPosition, true), (Pos(B[1]), B[1].stuntImage.raycastTarget));
	}

	[Theory]
	[InlineData(100, 1, "Do you want to purchase backflip stunt for 100$ ?", "backflip", 0)]
	[InlineData(100, 0, "Do you want to purchase backflip stunt for 100$ ?", "none", 100)]
	[InlineData(99, 0, "Don't have enough money!", "none", 99)]
	public void StuntNotOwnedDroppedOnCellAsksToBuy(int money, int press, string text, string cell, int left)
	{
		Open(money);
		// The shop's drag steps are driven directly instead of through pointer events.
		shop.SetDragedStuntButton(B[0]);
		shop.SetHoveredStuntCell(C[0]);
		shop.EndDragStuntButton(B[0]);
		Assert.Equal(text, DialogWindow.instance.dialogText.text);
		Press(press);
		Assert.Equal((cell, left), (PlayerPrefs.GetString("cell_0", "none"), GameData.instance.money));
		Assert.Equal(cell == "none" ? 0 : 1, PlayerPrefs.GetInt("purchase_backflip", 0));
	}

	[Fact]
	public void DropOnBuyAreaBuysWithoutEquippingAndOffCellsReturns()
	{
		Open(100);
		// Hovering the buy mask makes drops land on the buy area: declining keeps 100 and returns
		// the button, confirming spends all 100 yet leaves every cell empty.
		shop.buyStuntDragMask.OnPointerEnter(E);
		DragFromList(B[0], null);
		Press(0);
		Assert.Equal((B[0].startPosition, 100), (Pos(B[0]), GameData.instance.money));
		DragFromList(B[0], null);
		Press(1);
		Assert.Equal((0, "none,none,none"), (GameData.instance.money, Saved));
		Assert.Equal((B[0].startPosition, true), (Pos(B[0]), B[0].stuntImage.raycastTarget));
		shop.buyStuntDragMask.OnPointerExit(E);
		// Outside the buy area, owned frontflip dropped over nothing just snaps back.
		DragFromList(B[1], null);
		Assert.Equal(B[1].startPosition, Pos(B[1]));
		// Reopening with no money shows backflip unlocked, so the purchase was saved.
		Open(0);
		Assert.False(B[0].lockImage.activeSelf);
	}

	// Drags frontflip from cell 0 over: -1 nothing, 0..2 that cell (2 is blocked), 3 the drag-back area.
	[Theory]
	[InlineData(1, "none", "none,frontflip,none")]
	[InlineData(1, "backflip", "backflip,frontflip,none")]
	[InlineData(3, "backflip", "none,backflip,none")]
	[InlineData(3, "frontflip", "none,none,none")]
	[InlineData(-1, "backflip", "frontflip,backflip,none")]
	[InlineData(0, "none", "frontflip,none,none")]
	[InlineData(2, "none", "frontflip,none,none")]
	public void DragFromCellMovesSwapsClearsOrSnapsBack(int over, string cell1, string cells)
	{
		PlayerPrefs.SetInt("purchase_backflip", 1);
		Open(0, "frontflip", cell1);
		// The drag-back area is cast to the shared handler interface so both branches of the
		// conditional have one type.
		var target = over < 0 ? null : over < 3 ? C[over] : (IPointerEnterHandler)shop.dragBack;
		C[0].OnBeginDrag(E);
		C[0].OnDrag(E);
		target?.OnPointerEnter(E);
		// The drag-back area must be visible during a cell drag and hidden after the drop.
		Assert.True(shop.dragBack.gameObject.activeSelf);
		C[0].OnPointerUp(E);
		C[0].OnEndDrag(E);
		Engine.Run(0.5f);
		// E.g. over 1 with backflip in cell 1 swaps them, over 3 clears cell 0, and over 2, the
		// blocked cell, keeps the original layout.
		Assert.Equal(cells, string.Join(",", C.Select(c => c.currentCellStunt)));
		if (over != 0) Assert.Equal(cells, Saved);
		// Where frontflip ended decides its list button: -1 means back in the list at its start
		// with raycasting on, otherwise on that cell with raycasting off.
		int i = Array.IndexOf(cells.Split(','), "frontflip");
		Assert.Equal(i < 0 ? B[1].startPosition : C[i].rectTransform.anchoredPosition, Pos(B[1]));
		Assert.Equal((i < 0, false), (B[1].stuntImage.raycastTarget, shop.dragBack.gameObject.activeSelf));
	}

	[Fact]
	public void ClosingShopAfterSwapUpdatesHudButtons()
	{
		PlayerPrefs.SetInt("purchase_backflip", 1);
		Open(0, "frontflip", "backflip");
		C[0].OnBeginDrag(E);
		C[1].OnPointerEnter(E);
		// Swapping cells 0 and 1 then closing must show backflip and frontflip on HUD buttons 0
		// and 1, with the third hidden.
		C[0].OnEndDrag(E);
		shop.FadeAlpha(false);
		shop.Activate(false);
		var icons = CanvasManager.instance.stuntIcons;
		Assert.Equal(new[] { icons[0].stuntSprite, icons[1].stuntSprite }, Hud.Take(2).Select(b => b.stuntImage.sprite));
		Assert.Equal(new[] { true, true, false }, Hud.Select(b => b.gameObject.activeSelf));
	}

	[Fact]
	public void UnlockedSlotAndStuntInfoAndMoney()
	{
		Open(0);
		// Unlocking saves the slot, but cell 2 only opens after LoadData.
		shop.UnlockCellSlot(2);
		Assert.True(C[2].isBlocked);
		shop.LoadData();
		Assert.False(C[2].isBlocked);
		// Pressing backflip shows its name upper-cased and its price as 100$.
		B[0].OnPointerDown(E);
		Assert.Equal(("BACKFLIP", "Stunt backflip", "100$"), (shop.stuntNameText.text, shop.stuntDescriptionText.text, shop.stuntPriceText.text));
		// For owned frontflip the price text is empty, even with price 5.
		shop.UpdateStuntInfo(new StuntInfo { technicalStuntName = "frontflip", userStuntName = "Front", description = "d", price = 5 });
		Assert.Equal(("Front", "d", ""), (shop.stuntNameText.text, shop.stuntDescriptionText.text, shop.stuntPriceText.text));
		GameData.instance.money = 42;
		// Activate refreshes the money text from GameData.
		shop.Activate(true);
		Assert.Equal("42$", shop.moneyText.text);
	}

	[Fact]
	public void SkillIndicatorColoursByStateAndShowsPrice()
	{
		Color r = new Color(1, 0, 0, 1), g = new Color(0, 1, 0, 1), b = new Color(0, 0, 1, 1);
		var s = Scenes.Go("Skills", (Transform)null).AddComponent<SkillIndicator>();
		s.skillIndicators = Enumerable.Range(0, 4).Select(i => Scenes.Go("I", s.gameObject, typeof(Image)).GetComponent<Image>()).ToArray();
		(s.lockedSkillColor, s.unlockedSkillColor, s.usedSkillColor) = (r, g, b);
		s.nextPrice = Scenes.Go("Price", s.gameObject, typeof(Text)).GetComponent<Text>();
		// Unlocked shows green, used blue and locked red; the out-of-range state 9 also falls to
		// red.
		s.ShowSkill(new SkillShowInfo { skills = new[] { SkillIndicatorState.unlocked, SkillIndicatorState.used, SkillIndicatorState.locked, (SkillIndicatorState)9 } });
		Assert.Equal(new[] { g, b, r, r }, s.skillIndicators.Select(i => i.color));
		s.SetNextPrice("500$");
		Assert.Equal("500$", s.nextPrice.text);
	}
}
