using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts from an empty engine, empty PlayerPrefs in a temp file and the example's scenes.
public abstract class GameTest : IDisposable
{
	protected GameTest()
	{
		Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", Path.Combine(Path.GetTempPath(), "game-tests-playerprefs.txt"));
		Engine.Reset();
		PlayerPrefs.DeleteAll();
		GameEvents.UnregisterAllEvents();
		Scenes.RegisterAll();
	}

	public void Dispose()
	{
		Engine.Reset();
	}

	protected static void Load(string scene, float seconds = 0.5f)
	{
		SceneManager.LoadScene(scene);
		Engine.Run(seconds);
	}

	protected static T Find<T>() where T : UnityEngine.Object
	{
		return UnityEngine.Object.FindObjectOfType<T>();
	}
}
