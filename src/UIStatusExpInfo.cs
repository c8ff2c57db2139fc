using UnityEngine;

/// <summary>
/// The inn's ability levels and the exp toward the next level, one row per AbilityType
/// (OPERATION, SERVICE, FOOD).
/// </summary>
public class UIStatusExpInfo : MonoBehaviour
{
    /// <summary> Exp one level takes, as in CommonMethods.GetAbilityLV. </summary>
    private const int ExpPerLevel = 100;

    [SerializeField] private UILabel[] _labelLevels;
    [SerializeField] private UISprite[] _imgExpGauges;

    public void SetExpInfo(AbilityType abilityType, int level, int exp)
    {
        int index = (int)abilityType;
        if (index < 0 || index >= _labelLevels.Length || index >= _imgExpGauges.Length) return;

        _labelLevels[index].text = level.ToString();
        _imgExpGauges[index].fillAmount = Mathf.Clamp01(exp / (float)ExpPerLevel);
    }
}
