/*
 * Loads the menu scene and checks how it starts, the level lists built from saved progress, level
 * launching through the transition overlay, the rating dialogs and the transition canvas that
 * stays across loads. The helpers query again on each call, because restarts and level loads
 * replace the scene's objects. Overlay reads the transition animator's current state on layer 0.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MenuTests : GameTest
{
	static MenuCanvas Menu() => Find<MenuCanvas>();
	static string Scene() => SceneManager.GetActiveScene().name;
	static string Overlay() => SceneTransitionCanvas.instance.animator.GetCurrentState(0);

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void MenuStartRestylesPlaysMusicAndShowsHintUntilSeen(bool seen)
	{
		// Once this key is set, the spawn hint stays hidden on later menu starts.
		if (seen) PlayerPrefs.SetInt("showed-menu-spawn-click", 1);
		Load("Menu");
		Assert.Equal("4 PRO", GameObject.Find("Stickman (1)").GetComponent<Text>().text);
		Assert.Null(GameObject.Find("VK"));
		var music = Find<SoundPlayerInstance>().audioSource;
		Assert.True(music.isPlaying && music.clip.name == "Music");
		Assert.NotNull(Find<ValdatixUtils.Monetization.MopubBanner>());
		Assert.Equal(!seen, Menu().spawnClickGroup.activeSelf);
		Assert.Equal("transition-disable", Overlay());
	}

	[Theory]
	[InlineData(0)]
	[InlineData(1)]
	public void LevelListShowsSavedStatesAndFadesBack(int type)
	{
		// The key gives the parkour or killer save entry for a level id. Level 1 is saved as 2
		// (completed) and level 2 as 1 (unlocked). Level 0 reads unlocked with nothing saved, and
		// level 3 stays locked.
		Func<int, string> key = id => type == 0 ? SerializedGameData.instance.GetParkourFormat(id) : SerializedGameData.instance.GetKillerFormat(id);
		PlayerPrefs.SetInt(key(1), 2);
		PlayerPrefs.SetInt(key(2), 1);
		Load("Menu");
		var menu = Menu();
		var group = type == 0 ? menu.parkourButtonsGroup : menu.killerButtonsGroup;
		Action<bool> activate = type == 0 ? menu.ActivateParkourLevelsGroup : menu.ActivateKillerLevelsGroup;
		// The group is still inactive, so inactive children are included. The id texts are cleared
		// to show that opening the list writes the one-based ids "1" to "4".
		foreach (var b in group.GetComponentsInChildren<MenuLevelButton>(true)) b.levelIDText.text = "";
		activate(true);
		Engine.Run(0.5f);
		Assert.False(menu.mainGroup.activeSelf);
		Assert.True(group.gameObject.activeSelf);
		var buttons = group.GetComponentsInChildren<MenuLevelButton>();
		var expected = new[] { MenuLevelButtonState.unlocked, MenuLevelButtonState.completed, MenuLevelButtonState.unlocked, MenuLevelButtonState.locked };
		for (int i = 0; i < expected.Length; i++)
		{
			Assert.Equal(expected[i], buttons[i].state);
			Assert.Equal((i + 1).ToString(), buttons[i].levelIDText.text);
			Assert.Equal(expected[i] == MenuLevelButtonState.locked, buttons[i].lockedGroup.activeSelf);
			Assert.All(buttons[i].completedGroup, g => Assert.Equal(expected[i] == MenuLevelButtonState.completed, g.activeSelf));
		}
		activate(false);
		Engine.Run(0.5f);
		Assert.True(menu.mainGroup.activeSelf);
		Assert.False(group.gameObject.activeSelf);
	}

	[Theory]
	[InlineData(0, "Parkour_0")]
	[InlineData(1, "Killer_0")]
	public void UnlockedLevelClickStopsMenuAndLoadsLevelThroughTransition(int type, string scene)
	{
		Load("Menu");
		bool eventRan = false, actionRan = false;
		GameEvents.RegisterEvent(GameEvent.on_start_motion, () => eventRan = true);
		// An event and a delayed action registered in the menu must not run after the level loads.
		// The check after loading shows the event registration was cleared and the 0.2 s action
		// was dropped, even though 0.6 s passed.
		CoroutineManager.instance.RunAction(() => actionRan = true, 0.2f);
		var group = type == 0 ? Menu().parkourButtonsGroup : Menu().killerButtonsGroup;
		group.GetComponentsInChildren<MenuLevelButton>(true)[0].HandleClick();
		Assert.Equal("transition-enable", Overlay());
		// Clicking switches the overlay to enable at once. The scene changes between 0.4 and 0.6 s
		// later.
		Engine.Run(0.4f);
		Assert.Equal("Menu", Scene());
		Engine.Run(0.2f);
		Assert.Equal(scene, Scene());
		GameEvents.TriggerEvent(GameEvent.on_start_motion);
		Assert.False(eventRan || actionRan);
	}

	[Fact]
	public void LockedLevelClickDoesNothing()
	{
		Load("Menu");
		// Index 3 is locked in both lists when nothing is saved.
		Menu().parkourButtonsGroup.GetComponentsInChildren<MenuLevelButton>(true)[3].HandleClick();
		Menu().killerButtonsGroup.GetComponentsInChildren<MenuLevelButton>(true)[3].HandleClick();
		Engine.Run(1f);
		Assert.Equal("Menu", Scene());
		Assert.Equal("transition-disable", Overlay());
	}

	[Fact]
	public void RestartMenuReloadsActiveScene()
	{
		Load("Menu");
		var old = Menu();
		old.RestartMenu();
		Engine.Run(0.6f);
		Assert.Equal("Menu", Scene());
		// The old menu object compares false once destroyed, and a new one is found in the
		// reloaded scene.
		Assert.False(old);
		Assert.NotNull(Menu());
	}

	[Fact]
	public void TransitionCanvasIsBuiltOnceColouredAndKeptAcrossLoads()
	{
		var canvas = SceneTransitionCanvas.instance;
		// The canvas exists before any scene load. The colours are read from its first child's
		// image and from that child's fourth child's text.
		Assert.Equal((Color)new Color32(2, 142, 143, 255), canvas.transform.GetChild(0).GetComponent<Image>().color);
		Assert.Equal((Color)new Color32(40, 47, 48, 255), canvas.transform.GetChild(0).GetChild(3).GetComponent<Text>().color);
		Load("Menu");
		// After the load the same instance is still there and is the only one, so it persists
		// across scene loads.
		Assert.Same(canvas, SceneTransitionCanvas.instance);
		Assert.Single(UnityEngine.Object.FindObjectsOfType<SceneTransitionCanvas>());
		canvas.EnableTransition();
		Assert.Equal("transition-enable", Overlay());
	}

	[Theory]
	[InlineData(3, false)]
	[InlineData(4, true)]
	public void StarRatingFromFourAsksToVoteElseThanks(int rating, bool asks)
	{
		Load("Menu");
		var vote = Find<VoteDialog>();
		vote.ShowVoteDialog();
		Engine.Run(0.5f);
		Assert.True(vote.background.activeSelf && vote.dialogGraphics.activeSelf);
		vote.HandleStarClick(rating);
		Engine.Run(0.5f);
		// The star rating is saved either way. From 4 up, the follow-up dialog opens and the
		// player doesn't count as having voted until answering. Below 4 the thanks dialog shows
		// and the player counts as voted.
		Assert.Equal(rating, PlayerPrefs.GetInt("player-vote"));
		Assert.False(vote.dialogGraphics.activeSelf);
		Assert.Equal(asks, vote.askToVoteDialog.activeSelf);
		Assert.Equal(!asks, vote.thanksDialogGraphics.activeSelf);
		Assert.Equal(!asks, vote.PlayerHasVoted());
	}

	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void VoteAnswerIsSavedAndYesOpensStorePage(bool yes)
	{
		Load("Menu");
		var vote = Find<VoteDialog>();
		vote.ShowVoteDialog();
		vote.HandleStarClick(5);
		Engine.Run(0.5f);
		var log = new StringWriter();
		var stdout = Console.Out;
		// Console output is captured to look for the logged Android VIEW intent and is restored in
		// finally. Only a yes logs a market URI. Yes saves 1, no saves -1, and both end on the
		// thanks dialog.
		Console.SetOut(log);
		try
		{
			if (yes) vote.VoteGPYes(); else vote.VoteGPNo();
		}
		finally { Console.SetOut(stdout); }
		Engine.Run(0.5f);
		Assert.Equal(yes ? 1 : -1, PlayerPrefs.GetInt("player-gp-vote"));
		Assert.True(vote.PlayerHasVoted());
		Assert.Equal(yes, log.ToString().Contains("action=android.intent.action.VIEW uri=market://details?id="));
		Assert.False(vote.askToVoteDialog.activeSelf);
		Assert.True(vote.thanksDialogGraphics.activeSelf);
		vote.CloseAllDialogs();
		Engine.Run(0.5f);
		Assert.False(vote.background.activeSelf || vote.thanksDialogGraphics.activeSelf);
	}
}
