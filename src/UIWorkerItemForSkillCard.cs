/*
 * Shows a skill's worker cost icon. Both InitWorkerItem overloads map the skill's cost type to a
 * worker type and pass the cost and state to InitCommon. InitCommon stores them, shows the cost
 * number only for WISPIE and then calls ReflectSkillStateToWispInfo. That method picks the icon
 * sprite from the state and from affordability, so InitCommon must set the prefix, cost, type and
 * default color before calling it.
 */
using UnityEngine;

public class UIWorkerItemForSkillCard : MonoBehaviour
{
    #region Fields
    [SerializeField] UISprite _wispImg;
    [SerializeField] UILabel _txtWispCost;

    string _namePrefix = "stage_wisp";
    WorkerType _workerType;
    int _workerCost;

    Color _defaultColor;
    #endregion

    #region Method

    public void InitWorkerItem(MoveSkill refSkill)
    {
        InitCommon(CommonMethods.ConvertCostTypeToWorkerType(refSkill.CostType), refSkill.CostValue, refSkill.State);
    }

    public void InitWorkerItem(BattleSkill refSkill)
    {
        InitCommon(CommonMethods.ConvertCostTypeToWorkerType(refSkill.CostType), refSkill.CostValue, refSkill.State);
    }

    public void InitCommon(WorkerType workerType, int workerCost, SkillState refSkillState)
    {
        _namePrefix = DICommonResourceNames.GetSpriteSkillBtnNamePrefix_WorkerType((int)workerType);
        _workerCost = workerCost;

        _workerType = workerType;
        // The label's color at init is kept so that an affordable state can restore it after the
        // red warning.
        _defaultColor = _txtWispCost.color;
        _txtWispCost.text = workerCost.ToString();
        _txtWispCost.gameObject.SetActive(workerType == WorkerType.WISPIE);

        ActivateWispItem(true);

        ReflectSkillStateToWispInfo(refSkillState);

        gameObject.SetActive(true);
    }

    public void ActivateWispItem(bool toBeActivate)
    {
        // Active gives opaque white; inactive gives about 0.41 grey at about 0.49 alpha (104/255
        // and 125/255).
        int hexValueForPureColor = toBeActivate ? 255 : 104;
        int hexValueForTransparency = toBeActivate ? 255 : 125;

        _wispImg.color = new Vector4(
            (float)hexValueForPureColor / 255.0f,
            (float)hexValueForPureColor / 255.0f,
            (float)hexValueForPureColor / 255.0f,
            (float)hexValueForTransparency / 255.0f
            );
    }

    public void ReflectSkillStateToWispInfo(SkillState refSkillState)
    {
        // No image, or a cost of zero or less, hides the whole item.
        if (_wispImg == null || _workerCost <= 0)
        {
            transform.gameObject.SetActive(false);
            return;
        }

        switch (refSkillState)
        {
            case SkillState.NORMAL:
                _wispImg.spriteName = _namePrefix + "_normal";
                break;
            case SkillState.SELECTED:
                _wispImg.spriteName = _namePrefix + "_normal";
                break;
            case SkillState.RESERVED:
                _wispImg.spriteName = _namePrefix + "_reserved";
                break;
            default:
                _wispImg.spriteName = _namePrefix + "_disabled";
                break;
        }

        // Only the NORMAL state can turn red; SELECTED and RESERVED keep their sprites even when
        // the cost cannot be paid.
        if (WorkerManager.Instance.HasEnoughWorkerCost(_workerType, _workerCost) == false
            && refSkillState == SkillState.NORMAL )
        {
            _txtWispCost.color = UIColor.LightRed;
            _wispImg.spriteName = _namePrefix + "_disabled";
        }
        else
        {
            _txtWispCost.color = _defaultColor;
        }

        transform.gameObject.SetActive(true);
    }

    #endregion
}
