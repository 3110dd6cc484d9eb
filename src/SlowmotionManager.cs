/*
 * Drives a slow-motion effect by easing Time.timeScale down to a target value and holding it, for
 * a fixed time or until a callback returns true. It then eases back to the value it started from
 * and plays a sound at each transition. CreateSlowmotion starts one run at a time as a coroutine,
 * StopSlowmotion cuts a run short, and state and isRunningSlowmotion expose progress to other
 * code.
 */
using UnityEngine;
using System.Collections;
using System;

public class SlowmotionManager : SinglentonMonoBehaviour<SlowmotionManager>
{
	public SlowmotionState state;
	private SlowmotionParams savedParams;
	private Coroutine currentSlowmotionCoroutine;
	public bool isRunningSlowmotion;
	public class SlowmotionParams
	{
		public System.Func<bool> eventController;  // Only used when SlowmotionType == eventControlled
		public float targetTimeScaleValue = 0.1f; // TimeScale at state.duration
		public float transitionInDuration = 0.25f;
		public float transitionOutDuration = 0.25f;
		public float targetTimeScaleDuration = 1.0f; //TimeScale duration at state.duration

		public SlowmotionParams(float _targetTimeScaleValue, float _transitionInDuration, float _targetTimeScaleDuration, float _transitionOutDuration, Func<bool> _eventController = null)
		{
			targetTimeScaleValue = _targetTimeScaleValue;
			transitionInDuration = _transitionInDuration;
			targetTimeScaleDuration = _targetTimeScaleDuration;
			transitionOutDuration = _transitionOutDuration;
			eventController = _eventController;
		}
		public SlowmotionType type
		{
			get
			{
				// A null eventController means the slowed time lasts for targetTimeScaleDuration;
				// otherwise it lasts until the callback returns true.
				return ((eventController == null) ? SlowmotionType.constant : SlowmotionType.eventControlled);
			}
		}
	}

	public enum SlowmotionState
	{
		none = 0,
		transitionIn,
		duration,
		transitionOut
	}
	public enum SlowmotionType
	{
		constant = 0,
		eventControlled
	}
	protected override void Awake()
	{
		base.Awake();
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
	}

	public void StopSlowmotion()
	{
		if(currentSlowmotionCoroutine != null)
		{
			StopCoroutine(currentSlowmotionCoroutine);
			currentSlowmotionCoroutine = null;
			state = SlowmotionState.none;
			isRunningSlowmotion = false;
			// Aborting sets the time scale to exactly 1, not to the value captured when the run
			// began.
			Time.timeScale = 1;
		}
	}

	public void CreateSlowmotion(SlowmotionParams slowmotionParams)
	{
		savedParams = slowmotionParams;
		// A request made while a run is active is logged and dropped. The running coroutine has
		// already copied its own parameters, so overwriting savedParams does not change it.
		if(state == SlowmotionState.none && currentSlowmotionCoroutine == null)
		{
			currentSlowmotionCoroutine = StartCoroutine(slowmotion());
		}
		else
		{
			Debug.Log("Can't start new slowmotion before completing previous!");
		}
	}

	private System.Collections.IEnumerator slowmotion()
	{
		SlowmotionParams sp = savedParams;
		isRunningSlowmotion = true;
		// Unscaled time is used throughout so the transitions are not slowed by the time scale
		// they are changing.
		float inTransitionStartTime = Time.unscaledTime;
		float oldTimeScale = Time.timeScale;
		float progress = 0;
		state = SlowmotionState.transitionIn;
		SoundPlaySettings inSoundSettings = new SoundPlaySettings();
		inSoundSettings.pitch = 1.2f;
		inSoundSettings.volume = 0.15f;
		EffectsManager.instance.PlaySoundOnce("SlowmotionIn", inSoundSettings);
		float timeStamp = inTransitionStartTime;

		//Transition to slowmotion
		while(Time.unscaledTime < timeStamp + sp.transitionInDuration)
		{
			progress = (Time.unscaledTime - timeStamp) / sp.transitionInDuration;
			// With oldTimeScale 1, target 0.1 and a 0.25 s transition, progress at 0.125 s is 0.5
			// and the time scale is 0.55. A zero duration skips the loop, so there is no division
			// by zero.
			Time.timeScale = Mathf.Lerp(oldTimeScale, sp.targetTimeScaleValue, progress);
			yield return null;
		}

		// The last frame of the loop ends with progress below 1, so the exact target is set here.
		Time.timeScale = sp.targetTimeScaleValue;
		state = SlowmotionState.duration;
		progress = 0;
		timeStamp = Time.unscaledTime;

		if(sp.type == SlowmotionType.eventControlled)
		{
			yield return new WaitUntil(sp.eventController);
		}
		//If constant type - keep the timescale for sp.targetTimeScaleDuration
		else
		{
			while (Time.unscaledTime < timeStamp + sp.targetTimeScaleDuration)
			{
				yield return null;
			}
		}

		state = SlowmotionState.transitionOut;
		SoundPlaySettings outSoundSettings = new SoundPlaySettings();
		outSoundSettings.pitch = 1.2f;
		outSoundSettings.volume = 0.15f;
		EffectsManager.instance.PlaySoundOnce("SlowmotionOut", outSoundSettings);
		progress = 0;
		timeStamp = Time.unscaledTime;

		//Transition to normal speed
		while (Time.unscaledTime < timeStamp + sp.transitionOutDuration)
		{
			progress = (Time.unscaledTime - timeStamp) / sp.transitionOutDuration;
			Time.timeScale = Mathf.Lerp(sp.targetTimeScaleValue, oldTimeScale, progress);
			yield return null;
		}
		Time.timeScale = oldTimeScale;

		state = SlowmotionState.none;
		currentSlowmotionCoroutine = null;
		isRunningSlowmotion = false;
	}
}
