/*
 * Runs one level scene from its load to the next. On Start it gathers every IMapElement and rope,
 * sets up the HUD, aims the camera at the player's spine0 limb and, in killer mode, counts the
 * enemies; the map elements are started through the on_start_gameplay event, which the player's
 * jump triggers. RestartLevel costs a life and puts map, ropes, player and HUD back in place,
 * while running out of lives reloads the scene. NextLevel and SkipLevel write level progress to
 * PlayerPrefs and load the following scene. Every scene change goes through LoadScene.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameControllerBase : MonoBehaviour
{
	public static GameControllerBase instance;
	public StickmanPlayer stickmanPlayer;
	public RunZoneTrigger runZoneTrigger;
	public int levelID;
	public GameType gameType;
	public bool canUseWeapon;
	public int totalLifes = 3;
	/// <summary>
	/// Set from totalLifes in Start; a hard restart reloads the scene, so the count starts over.
	/// </summary>
	private int lifes;
	private int enemies;
	private int totalEnemies;
	private Rope[] ropes;
	private List<IMapElement> mapElements = new List<IMapElement>();

	private void Awake()
	{
		instance = this;
	}

	private void OnDestroy()
	{
		if (instance == this)
			instance = null;
	}

	private void Start()
	{
		// As the menu does: the overlay that covered the load is taken off.
		SceneTransitionCanvas.instance.DisableTransition();
		lifes = totalLifes;
		foreach (MonoBehaviour b in FindObjectsOfType<MonoBehaviour>())
		{
			if (b is IMapElement)
				mapElements.Add((IMapElement)b);
		}
		ropes = FindObjectsOfType<Rope>();
		InGameCanvasController hud = CanvasManager.instance.inGameCanvasController;
		hud.Initialize();
		hud.SetLifesCount(lifes, totalLifes);
		// As the player takes the saved outfit: the stunt shop and HUD stunt buttons take the saved cells.
		hud.stuntsManager.LoadData();
		CameraFollow.instance.SetCameraTarget(StickmanSkeletonUtils.GetSkeletonLimb(stickmanPlayer.physicsAnimationController.animationController.GetSkeletonLimbs(), "spine0").GetLimbTransform());
		hud.ShowEnemiesCount(gameType == GameType.killer);
		if (gameType == GameType.killer)
		{
			// Each later OnEnemyDeath lowers enemies by one, and the HUD shows it against this
			// total.
			totalEnemies = enemies = FindObjectsOfType<StickmanEnemy>().Length;
			hud.SetEnemiesCount(enemies, totalEnemies);
		}
		// Survives soft restarts, so the map elements start again on the next jump; LoadScene's
		// UnregisterAllEvents drops it before the next scene registers its own.
		GameEvents.RegisterEvent(GameEvent.on_start_gameplay, () => mapElements.ForEach(e => e.StartUse()));
	}

	public GameType GetGameType()
	{
		return gameType;
	}

	public void OnEnemyDeath(StickmanEnemy enemy)
	{
		enemies--;
		CanvasManager.instance.inGameCanvasController.SetEnemiesCount(enemies, totalEnemies);
	}

	/// <summary>
	/// Soft restart: a life less, map, player and HUD back to their start; with no lives left, hard.
	/// </summary>
	public void RestartLevel()
	{
		lifes--;
		// With totalLifes 3, the first two restarts leave 2 and 1 lives; the third reaches 0 and
		// reloads the scene.
		if (lifes <= 0)
		{
			RestartLevelHard();
			return;
		}
		CanvasManager.instance.inGameCanvasController.SetLifesCount(lifes, totalLifes);
		mapElements.ForEach(e => e.StopUse());
		foreach (Rope rope in ropes)
			rope.LevelReset();
		stickmanPlayer.LevelReset();
		CanvasManager.instance.inGameCanvasController.LevelReset();
	}

	public void RestartLevelHard()
	{
		LoadScene(SceneManager.GetActiveScene().name);
	}

	public void NextLevel()
	{
		// 2 marks the level completed.
		PlayerPrefs.SetInt(LevelKey(levelID), 2);
		SkipLevel();
	}

	public void SkipLevel()
	{
		// Only a locked (0) next level is raised to unlocked, so one already completed stays at 2.
		if (PlayerPrefs.GetInt(LevelKey(levelID + 1), 0) == 0)
			PlayerPrefs.SetInt(LevelKey(levelID + 1), 1);
		PlayerPrefs.Save();
		// For example, parkour level 4 loads the scene "Parkour_5".
		LoadScene((gameType == GameType.parkour ? "Parkour_" : "Killer_") + (levelID + 1));
	}

	public void GotoMainMenu()
	{
		LoadScene("Menu");
	}

	private string LevelKey(int id)
	{
		// The key depends on the mode, for example "parkour_level_3" or "killer_level_3".
		return gameType == GameType.parkour ? SerializedGameData.instance.GetParkourFormat(id) : SerializedGameData.instance.GetKillerFormat(id);
	}

	// As MenuCanvas.HandleButtonClick: nothing of this scene may run on into the next one.
	private void LoadScene(string sceneName)
	{
		SinglentonMonoBehaviour<UIFader>.instance.StopFade();
		SinglentonMonoBehaviour<SlowmotionManager>.instance.StopSlowmotion();
		GameEvents.UnregisterAllEvents();
		SinglentonMonoBehaviour<CoroutineManager>.instance.StopAllCoroutines();
		SceneTransitionCanvas.instance.LoadScene(sceneName);
	}
}
