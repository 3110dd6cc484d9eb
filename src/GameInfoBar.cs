/*
 * Plays the Animator state "lifes_reduction" on layer 0 of this object.
 */
using UnityEngine;

public class GameInfoBar : MonoBehaviour
{
	public void PlayLifesReductionAnimation()
	{
		GetComponent<Animator>().Play("lifes_reduction", 0);
	}
}
