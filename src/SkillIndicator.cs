using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Controla los indicadores visuales de las skills del jugador
/// </summary>
public class SkillIndicator : MonoBehaviour
{
    /* Indicadores de las skills */
    public Image[] skillIndicators;

    /* Valores de color */
    public Color lockedSkillColor;
    public Color unlockedSkillColor;
    public Color usedSkillColor;

    /* Precio de la siguiente skill */
    public Text nextPrice;

    /// <summary>
    /// Establece el texto de precio de la siguiente skill
    /// </summary>
    /// <param name="text">texto</param>
    public virtual void SetNextPrice(string text)
    {
        nextPrice.text = text;
    }

    /// <summary>
    /// Muestra la informacion sobre las skills
    /// </summary>
    /// <param name="info">info</param>
    public virtual void ShowSkill(SkillShowInfo info)
    {
        // The loop runs over info.skills, not skillIndicators. skillIndicators must have at least
        // as many entries, or indexing throws. Extra indicators keep whatever colour they had
        // before.
        for (int i = 0; i < info.skills.Length; i++)
        {
            switch (info.skills[i])
            {
                case SkillIndicatorState.locked:
                    skillIndicators[i].color = lockedSkillColor;
                    break;
                case SkillIndicatorState.unlocked:
                    skillIndicators[i].color = unlockedSkillColor;
                    break;
                case SkillIndicatorState.used:
                    skillIndicators[i].color = usedSkillColor;
                    break;
                // Any state value outside the three named cases is shown with the locked colour.
                default:
                    skillIndicators[i].color = lockedSkillColor;
                    break;
            }
        }
    }
}

/// <summary>
/// Muestra la informacion de las skills
/// </summary>
public class SkillShowInfo
{
    /// <summary>
    /// Each entry gives the state of the indicator at the same index in
    /// SkillIndicator.skillIndicators.
    /// </summary>
    public SkillIndicatorState[] skills;
}
