/*
 * Fills the skill description popup from plain values: name, rich-text description, worker sprite
 * and name tooltip, cost numbers and up to two extra tooltip texts. It then sizes the background
 * to the text and repositions the icon grid. Close deselects the current move or battle skill
 * according to the phase.
 */
using UnityEngine;
using TMPro;

public class UISkillDescPopup : MonoBehaviour
{
    #region Fields
    [SerializeField] UISprite _workerImg;
    [SerializeField] UIShowToolip[] _tooltipIcons;
    [SerializeField] UIGrid _gridIcons;

    public UILabel _skillNameText;
    public UILabel _nWisp;
    public UILabel _nNumber3;
    public UILabel _nNumber4;
    public TMP_Text _descText;

    public UISprite _skillImg;
    public UISprite _descBg;

    public GameObject _objRefreshTween;

    #endregion


    #region Method

    #region Other
    public void SetSkillDescPopupInfo(string skillNameText,
                                             int intWorkerType, int nWorker,
                                             int number3, int number4,
                                             string descText, string descText3, string descText4,
                                             string skillIcon)
    {
        // If any of these three links is missing, the method logs and skips the whole update; the
        // other serialized links are not checked.
        if (_skillNameText == null || _descText == null || _skillImg == null)
        {
            Debug.Log("some object links are error and returned");
            return;
        }

        _skillNameText.text = skillNameText;
        _descText.text = UITextReplacer.ReplaceToRichText(descText, true);
        // The background grows with the text: a preferred height of 200 gives 240, leaving 40 of
        // padding.
        _descBg.height = (int)(_descText.preferredHeight) + 40;

        _nWisp.text = nWorker.ToString();
        _nNumber3.text = number3.ToString();
        _workerImg.spriteName = DICommonResourceNames.GetSpriteSkillDescPopupName_WorkerType(intWorkerType);

        // Tooltip 0 names the worker; unknown worker types show a dash and log a message.
        switch ((WorkerType)intWorkerType)
        {
            case WorkerType.WISPIE:
                _tooltipIcons[0].tooltipDesc = Localization.Get("strActorName_Wisp");
                break;
            case WorkerType.SARA:
                _tooltipIcons[0].tooltipDesc = Localization.Get("strActorName_Sara");
                break;
            case WorkerType.BUTTER:
                _tooltipIcons[0].tooltipDesc = Localization.Get("strActorName_Butter");
                break;
            case WorkerType.BAMI:
                _tooltipIcons[0].tooltipDesc = Localization.Get("strActorName_Bami");
                break;
            case WorkerType.MAY:
                _tooltipIcons[0].tooltipDesc = Localization.Get("strActorName_Dora");
                break;
            default:
                _tooltipIcons[0].tooltipDesc = "-";
                Debug.Log("Need to Check WorkerType");
                break;
        }

        // An empty fourth description hides tooltip 1 and moves the third text and number into
        // slot 2, so _nNumber4 shows number3. Otherwise both tooltips show their own texts.
        if (descText4 == "")
        {
            _tooltipIcons[1].gameObject.SetActive(false);
            _tooltipIcons[2].tooltipDesc = descText3;
            _nNumber4.text = number3.ToString();
        }
        else
        {
            _tooltipIcons[1].tooltipDesc = descText3;
            _tooltipIcons[1].gameObject.SetActive(true);
            _tooltipIcons[2].tooltipDesc = descText4;
            _nNumber4.text = number4.ToString();
        }

        _skillImg.spriteName = skillIcon + "_normal";
        // Repositioning after toggling tooltip 1 lets the grid close or open its gap.
        _gridIcons.Reposition();

        _objRefreshTween.SetActive(true);
    }

    public void Close()
    {
        // In phases other than Move and Battle, nothing is deselected.
        if (PhaseManager.Instance.CurrentType == PhaseType.Move)
        {
            SkillManager.Instance.DeselectMoveSkill();
        }
        else if(PhaseManager.Instance.CurrentType == PhaseType.Battle)
        {
            SkillManager.Instance.DeselectBattleSkill();
        }
    }
    #endregion

    #endregion
}
