/*
 * Shows one named outfit property as text beside an icon; the two are shown or hidden together.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Indica una propiedad en formato text
/// </summary>
public class OutfitTextPropertyDisplayer : OutfitPropertyDisplayer
{
    public string propertyName;

    public Text propertyValueText;
    public Image propertyIcon;

    public override string PropertyName()
    {
        return propertyName;
    }

    public override void ShowProperty(bool show)
    {
        propertyValueText.enabled = show;
        propertyIcon.enabled = show;
    }

    public override void SetPropertyValue(float value)
    {
        // F2 always keeps two decimals, so 3.456 shows as 3.46 and 5 as 5.00, using the current
        // culture's separator.
        propertyValueText.text = value.ToString("F2");
    }
}
