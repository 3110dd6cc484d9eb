using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Music, named sounds and particles, all through pooled objects. The pools are static, so pooled
/// objects kept by DontDestroyOnLoad stay reusable after a scene load.
/// </summary>
public class EffectsManager : SinglentonMonoBehaviour<EffectsManager>
{
	public AudioClip musicClip;

	public AudioClip[] soundClips;

	public SoundPlayerInstance soundPlayerPrefab;

	public UnityPoolObject[] particlePrefabs;

	public static int maxPoolSize = 20;

	private static Dictionary<System.Type, List<UnityPoolObject>> pools = new Dictionary<System.Type, List<UnityPoolObject>>();

	public void PlayMusic()
	{
		Summon(soundPlayerPrefab, Vector3.zero, Quaternion.identity, null).PlaySoundLoop(musicClip, new SoundPlaySettings());
	}

	public void PlaySoundOnce(string clipName, SoundPlaySettings s)
	{
		foreach (AudioClip clip in soundClips)
		{
			if (clip != null && clip.name == clipName)
			{
				Summon(soundPlayerPrefab, Vector3.zero, Quaternion.identity, null).PlaySoundOnce(clip, s);
				return;
			}
		}
		Debug.Log("No sound clip " + clipName);
	}

	public T SummonParticle<T>(Vector3 position, Quaternion rotation, Transform parent) where T : UnityPoolObject
	{
		foreach (UnityPoolObject prefab in particlePrefabs)
		{
			if (prefab is T)
			{
				return Summon((T)prefab, position, rotation, parent);
			}
		}
		Debug.Log("No particle prefab of type " + typeof(T).Name);
		return null;
	}

	/// <summary>
	/// Takes an object of the prefab's type from its pool (Create) or makes a copy of the prefab.
	/// </summary>
	private T Summon<T>(T prefab, Vector3 position, Quaternion rotation, Transform parent) where T : UnityPoolObject
	{
		List<UnityPoolObject> pool = GetPool(prefab.GetType());
		if (pool.Count > 0)
		{
			T pooled = (T)pool[pool.Count - 1];
			pool.RemoveAt(pool.Count - 1);
			Place(pooled.transform, position, rotation, parent);
			pooled.Create();
			return pooled;
		}
		T created = Instantiate(prefab, position, rotation);
		Place(created.transform, position, rotation, parent);
		return created;
	}

	private static void Place(Transform t, Vector3 position, Quaternion rotation, Transform parent)
	{
		if (parent != null)
		{
			t.SetParent(parent);
		}
		t.position = position;
		t.rotation = rotation;
	}

	private static List<UnityPoolObject> GetPool(System.Type type)
	{
		List<UnityPoolObject> pool;
		if (!pools.TryGetValue(type, out pool))
		{
			pool = new List<UnityPoolObject>();
			pools[type] = pool;
		}
		// Objects ended by a scene load leave their pool.
		pool.RemoveAll(o => !o);
		return pool;
	}

	/// <summary>
	/// False (refused) when the pool of the object's type is full.
	/// </summary>
	public static bool PushToPool(UnityPoolObject obj)
	{
		List<UnityPoolObject> pool = GetPool(obj.GetType());
		if (pool.Contains(obj))
		{
			return true;
		}
		if (pool.Count >= maxPoolSize)
		{
			return false;
		}
		pool.Add(obj);
		return true;
	}
}
