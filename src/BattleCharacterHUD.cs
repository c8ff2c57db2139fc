/*
 * Shows a target's HP and attack in a panel tinted by grade. Init and HideBattleStatusInfo hide
 * it; ShowBattleStatusInfo fills the labels and reveals it.
 */
using UnityEngine;

/// <summary>
/// 적 공격 시 상태 HUD <br/>
///</summary>
public class BattleCharacterHUD: MonoBehaviour
{
    public UISprite unitStatusInfo;
    public UILabel statusHP;
    public UILabel statusAtk;

    public void Init()
    {
        gameObject.SetActive(false);
    }

    public void ShowBattleStatusInfo(int hp, int atk, CharacterInStage _target)
    {
        gameObject.SetActive(true);

        statusHP.text = hp.ToString();
        statusAtk.text = atk.ToString();

        Color spColor;
        // Grades other than NORMAL, RARE and UNIQUE get a default Color with zero alpha, which
        // leaves the panel sprite invisible.
        switch (_target.Grade)
        {
            case CharacterGrade.NORMAL:
                spColor = UIColor.CharNormalWhite;
                break;
            case CharacterGrade.RARE:
                spColor = UIColor.CharRareLight;
                break;
            case CharacterGrade.UNIQUE:
                spColor = UIColor.CharUniqueLight;
                break;
            default:
                spColor = new Color();
                break;
        }

        unitStatusInfo.color = spColor;
    }

    public void HideBattleStatusInfo()
    {
        gameObject.SetActive(false);
    }
}
