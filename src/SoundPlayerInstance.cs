/*
 * Pooled audio source that plays a clip once and schedules its own Push after the clip ends, or
 * loops a clip with no Push scheduled.
 */
using UnityEngine;

public class SoundPlayerInstance : UnityPoolObject
{
	public AudioSource audioSource;

	protected override void Awake()
	{
		base.Awake();
	}

	public override void Create()
	{
		base.Create();
	}

	public override void OnPush()
	{
		base.OnPush();
	}

	public override void Push()
	{
		base.Push();
	}

	public void PlaySoundOnce(AudioClip clip, SoundPlaySettings s)
	{
		audioSource.loop = false;
		audioSource.volume = s.volume;
		audioSource.pitch = s.pitch;
		audioSource.PlayOneShot(clip);
		// Pitch changes duration: a 2 s clip at pitch 2 takes 1 s, plus a 0.5 s margin before
		// Push.
		SinglentonMonoBehaviour<CoroutineManager>.instance.RunAction(delegate
		{
			Push();
		} , clip.length / s.pitch + 0.5f);
	}

	public void PlaySoundLoop(AudioClip clip, SoundPlaySettings s)
	{
		audioSource.loop = true;
		audioSource.volume = s.volume;
		audioSource.pitch = s.pitch;
		audioSource.clip = clip;
		audioSource.Play();
	}
}
