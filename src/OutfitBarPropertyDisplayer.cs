using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows a property as the fill of a bar (0 empty, 1 full).
/// </summary>
public class OutfitBarPropertyDisplayer : OutfitPropertyDisplayer
{
	public string propertyName;

	public Image propertyBar;

	public override string PropertyName()
	{
		return propertyName;
	}

	public override void ShowProperty(bool show)
	{
		propertyBar.enabled = show;
	}

	public override void SetPropertyValue(float value)
	{
		propertyBar.fillAmount = value;
	}
}
