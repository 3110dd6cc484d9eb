/*
 * Fades the CanvasRenderers under a root object, minus any listed exceptions, from one alpha to
 * another over unscaled time, keeping one running fade per root in a dictionary keyed by that
 * root. Fade stops the root's earlier fade before starting the new one, and StopFade ends every
 * fade at once. A fade that ends at alpha 0 deactivates its root.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Fades the CanvasRenderers under a root, one fade per root at a time (in unscaled time).
/// </summary>
public class UIFader : SinglentonMonoBehaviour<UIFader>
{
	public static float standartFadeInTime = 0.3f;

	private Dictionary<GameObject, Coroutine> fades = new Dictionary<GameObject, Coroutine>();

	public void Fade(FadeSettings settings)
	{
		Coroutine running;
		if (fades.TryGetValue(settings.fadeGroupRoot, out running) && running != null)
		{
			StopCoroutine(running);
		}
		// Activating first matters because the coroutine's first step runs inside StartCoroutine
		// and collects renderers only from active objects.
		if (settings.activateRoot)
		{
			settings.fadeGroupRoot.SetActive(true);
		}
		fades[settings.fadeGroupRoot] = StartCoroutine(fade(settings));
	}

	public void StopFade()
	{
		StopAllCoroutines();
		fades.Clear();
	}

	private IEnumerator fade(FadeSettings s)
	{
		List<CanvasRenderer> renderers = new List<CanvasRenderer>(s.fadeGroupRoot.GetComponentsInChildren<CanvasRenderer>());
		if (s.fadeExceptions != null)
		{
			foreach (CanvasRenderer exception in s.fadeExceptions)
			{
				renderers.Remove(exception);
			}
		}
		float startTime = Time.unscaledTime;
		float progress = 0f;
		while (true)
		{
			progress = s.fadeTime > 0f ? Mathf.Clamp01((Time.unscaledTime - startTime) / s.fadeTime) : 1f;
			foreach (CanvasRenderer r in renderers)
			{
				if (r)
				{
					r.SetAlpha(Mathf.Lerp(s.startAlpha, s.endAlpha, progress));
				}
			}
			if (progress >= 1f)
			{
				break;
			}
			yield return null;
		}
		if (s.endAlpha == 0f)
		{
			s.fadeGroupRoot.SetActive(false);
		}
		fades.Remove(s.fadeGroupRoot);
	}
}
