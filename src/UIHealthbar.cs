/*
 * Shows a 0–1 value as a UI image's fill amount.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIHealthbar : MonoBehaviour
{
	public Image fillImage;

	public void SetValue(float value)
	{
		fillImage.fillAmount = value;
	}
}
