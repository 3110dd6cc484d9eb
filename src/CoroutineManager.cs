using System.Collections;
using UnityEngine;

public class CoroutineManager : SinglentonMonoBehaviour<CoroutineManager>
{
	/// <summary>
	/// Runs the action after delay seconds of scaled time; StopAllCoroutines cancels it.
	/// </summary>
	public void RunAction(System.Action action, float delay)
	{
		StartCoroutine(runAction(action, delay));
	}

	private IEnumerator runAction(System.Action action, float delay)
	{
		yield return new WaitForSeconds(delay);
		action();
	}
}
