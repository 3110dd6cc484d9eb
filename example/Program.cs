/*
 * Drives the game as a player would and prints the results. Main registers the scene builders,
 * loads the menu, opens parkour mode, clicks level 0, waits for its scene, then presses run start
 * and sends a jump. After each step it reports state through Print, which splits the given groups
 * into shown and hidden by activeInHierarchy. Level passes the HUD groups to Print and adds money,
 * lives, health, the animator state and the spine1 body's velocity.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// The host's part: loads the menu and clicks through as a player would, printing what the screens show.
public static class Program
{
	public static void Main()
	{
		// Must run before LoadScene so that the name "Menu" resolves to Scenes.BuildMenu.
		Scenes.RegisterAll();
		SceneManager.LoadScene("Menu");
		Engine.Run(1f);
		var menu = UnityEngine.Object.FindObjectOfType<MenuCanvas>();
		Print("Main menu", menu.mainGroup, menu.parkourButtonsGroup.gameObject, menu.killerButtonsGroup.gameObject, menu.spawnClickGroup);
		var music = UnityEngine.Object.FindObjectOfType<SoundPlayerInstance>().audioSource;
		// The two title texts come from the objects named "Stickman" and "Stickman (1)", so both
		// names must stay in step with Scenes.BuildMenu.
		Console.WriteLine("  title: " + Text("Stickman") + " " + Text("Stickman (1)") + ", " + Text("version-text") + ", music: " + music.clip.name + (music.isPlaying ? " playing" : " stopped"));

		menu.ActivateParkourLevelsGroup(true);
		Engine.Run(0.5f);
		Print("Parkour mode", menu.mainGroup, menu.parkourButtonsGroup.gameObject, menu.killerButtonsGroup.gameObject);
		var buttons = menu.parkourButtonsGroup.GetComponentsInChildren<MenuLevelButton>();
		// Lists only the first five buttons in hierarchy order; levelIDText is one-based, so these
		// read 1 to 5.
		Console.WriteLine("  levels: " + string.Join(", ", buttons.Take(5).Select(b => b.levelIDText.text + " " + b.state)) + ", ... (" + buttons.Length + " buttons)");

		// levelID 0 is the button labelled "1", and the loop below waits for the scene named
		// Parkour_0.
		buttons.First(b => b.levelID == 0).HandleClick();
		// Caps the wait at 300 steps, so a scene that never loads cannot hang the program.
		for (int i = 0; i < 300 && SceneManager.GetActiveScene().name != "Parkour_0"; i++)
			Engine.Step();
		Engine.Run(0.5f);
		var hud = CanvasManager.instance.inGameCanvasController;
		Level("Level 1 loaded", hud);

		hud.runStartButton.HandleClick();
		Engine.Run(0.5f);
		Level("Run start", hud);

		hud.SendJumpInput();
		Engine.Run(1f);
		Level("Jump", hud);
	}

	/// <summary>
	/// GameObject.Find returns null for a missing or inactive object, so a wrong name throws here.
	/// </summary>
	static string Text(string name) => GameObject.Find(name).GetComponent<Text>().text;

	static void Print(string screen, params GameObject[] groups)
	{
		Console.WriteLine("[" + SceneManager.GetActiveScene().name + "] " + screen);
		Console.WriteLine("  shown: " + string.Join(", ", groups.Where(g => g.activeInHierarchy).Select(g => g.name)) + "; hidden: " + string.Join(", ", groups.Where(g => !g.activeInHierarchy).Select(g => g.name)));
	}

	static void Level(string screen, InGameCanvasController hud)
	{
		Print(screen, hud.beforeStartGroup, hud.afterStartGroup, hud.jumpDirectionChooseGroup, hud.runStartButton.gameObject, hud.jumpStartButton.gameObject, hud.parkourInfoBarLayoutGroup, hud.killerInfoBarLayoutGroup, hud.playerWeaponGroup);
		var player = GameControllerBase.instance.stickmanPlayer;
		// spine1 is one of the flat physics bodies that Scenes.MakeLimbs creates, so its Rigidbody
		// velocity shows whether the run or jump moved the player.
		var body = StickmanSkeletonUtils.GetPhysicsLimb(player.physicsAnimationController.physicsController.physicsLimbs, "spine1").GetComponent<Rigidbody>();
		Console.WriteLine("  money: " + hud.moneyText.text + ", lives: " + hud.lifesCountParkourText.text + ", health: " + hud.playerHealthbar.fillImage.fillAmount);
		// A null state name from the animator prints as "none".
		Console.WriteLine("  player animation: " + (player.physicsAnimationController.animationController.animator.GetCurrentState(0) ?? "none") + ", body velocity: " + body.velocity);
	}
}
