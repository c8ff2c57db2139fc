/*
 * Pairs a skill card's Button with a UISkillCardListItemInfo that callers set and read through
 * SkillCardInfo.
 */
using UnityEngine;
using UnityEngine.UI;

//* 스킬 카드의 정보를 형상화 한다.
public class UISkillCardListItem : MonoBehaviour
{
    #region Field
    UISkillCardListItemInfo _skillCardInfo;
    public Button skillCardButton;
    #endregion

    #region Property
    public UISkillCardListItemInfo SkillCardInfo
    {
        get { return _skillCardInfo; }
        set { _skillCardInfo = value; }
    }
    #endregion

    #region Method

    #region Public 
    public void Refresh()
    { }
    #endregion

    #endregion
}
