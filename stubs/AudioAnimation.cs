// Stand-in for the Unity engine: audio, animator, particles and line renderer that record what they were told.
using System.Collections.Generic;

namespace UnityEngine
{
	public class AudioClip : Object
	{
		public float length { get; private set; }
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) => new AudioClip { name = name, length = (float)lengthSamples / frequency };
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public float volume = 1, pitch = 1;
		public bool isPlaying { get; private set; }
		public List<AudioClip> playedOneShots = new List<AudioClip>();
		/// <summary>
		/// Play only sets isPlaying, which then stays true; Unity clears it when a non-looping clip
		/// ends.
		/// </summary>
		public void Play() => isPlaying = true;
		public void PlayOneShot(AudioClip clip, float volumeScale = 1f) => playedOneShots.Add(clip);
	}

	public class Animator : Behaviour
	{
		readonly Dictionary<int, string> states = new Dictionary<int, string>();
		readonly Dictionary<string, float> floats = new Dictionary<string, float>();
		public float lastCrossFadeDuration;
		public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity) => states[layer < 0 ? 0 : layer] = stateName;
		public void CrossFade(string stateName, float normalizedTransitionDuration, int layer = -1, float normalizedTimeOffset = float.NegativeInfinity)
		{
			// The state switches at once and the duration is only stored; Unity blends over it.
			Play(stateName, layer);
			lastCrossFadeDuration = normalizedTransitionDuration;
		}
		public void SetFloat(string name, float value) => floats[name] = value;
		public float GetFloat(string name) => floats.TryGetValue(name, out var v) ? v : 0;
		public string GetCurrentState(int layer) => states.TryGetValue(layer, out var s) ? s : null;
	}

	public class ParticleSystem : Component
	{
		public float startSize = 1, startSpeed = 5;
	}

	public class LineRenderer : Renderer
	{
		Vector3[] positions = { Vector3.zero, new Vector3(0, 0, 1) };
		public void SetPosition(int index, Vector3 position) => positions[index] = position;
		public Vector3 GetPosition(int index) => positions[index];
	}
}
