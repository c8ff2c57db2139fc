/*
 * Fills one card of the wispie help shop and forwards a buy click to the stage manager.
 * SetShopItem hides entries marked hidden; otherwise it looks up the MoveSkill whose UID matches
 * the item and shows its name, icon and worker-type icon. It also stores the item's index for
 * ClickToBuy. The private helpers set the effect icon, value and sub text for the doubt, gold
 * exchange and staff item kinds, each reading live values from the stage managers.
 */
using System;
using UnityEngine;
using UnityEngine.InputSystem;
using TMPro;
 
public class UIWispiesHelpItem : MonoBehaviour
{
    [SerializeField] private UILabel _labelType;
    [SerializeField] private UIButton _btnBuy;
    [SerializeField] private UILabel _labelCost;
    [SerializeField] private TextMeshProUGUI _labelSubText;
    [SerializeField] private UISprite _imgCamp;
    [SerializeField] private UISprite _imgTitleBg;
    [SerializeField] private UISprite _imgStaff;
    [SerializeField] private UISprite _imgEffect;
    [SerializeField] private UILabel _labelEffectValue;
    [SerializeField] UITable _tableContent;

    int _nIndex;

    public void SetShopItem(FmWispieItemInfo shopItemData, int nIndex)
    {
        _labelCost.gameObject.SetActive(false);
        _imgCamp.spriteName = DICommonResourceNames.GetSpriteCampIconName(CampType.INN);
        _imgTitleBg.spriteName = DICommonResourceNames.GetSpriteHpnCardTitleBgName(CampType.INN);

        if (shopItemData.isHidden) {
            _labelType.text = "";
            this.gameObject.SetActive(false);
        }
        else {
            // The item's UID is expected to match a MoveSkill UID, since the result is used
            // without a null check.
            MoveSkill skill = SkillManager.Instance.MoveSkills.Find(x => x.UID == shopItemData.itemUid);

            _labelType.text = skill.L10N_Name;
            this.gameObject.SetActive(true);

            _imgEffect.spriteName = skill.CardImgIcon + "_normal";
            // The skill's cost type is converted to a worker type, and its integer value selects
            // the staff icon.
            int type = (int)CommonMethods.ConvertCostTypeToWorkerType(skill.CostType);
            _imgStaff.spriteName = DICommonResourceNames.GetSpriteCommonIconName_WorkerType(type);
            _labelEffectValue.text = "";
            _labelSubText.text = "";
        }

        _nIndex = nIndex;

        // Makes the table lay out its children again after their content or visibility changed.
        _tableContent.Reposition();
    }

    public void ClickToBuy()
    {
        // Only a successful purchase moves the popup to its next step and plays the sound.
        if (FM_StageManager.Instance.TryToBuyWispieHelpItem(_nIndex)) {
            WispiesHelpPopup.Instance.ClickToNext();
            SoundManager.Instance.PlaySoundByName("sfx_fm_getSkill");
        }
    }

    string GetItemTitle(byte itemType)
    {
        switch (itemType)
        {
            // Types 1, 2 and 3 map to the doubt, exchange and worker titles; any other value shows
            // "-".
            case 1: return Localization.Get("STRSYS_UI_FM_WISPIESHOP_DOUBT_TITLE", true);
            case 2: return Localization.Get("STRSYS_UI_FM_WISPIESHOP_EXCHANGE_TITLE", true);
            case 3: return Localization.Get("STRSYS_UI_FM_WISPIESHOP_WORKER_TITLE", true);
            default: return "-";
        }
    }

    void SetWHelpItemInfos_Doubt(int refValue, CampType camp) // camp => doubt camp
    {
        // Mountain doubt uses icon color 1 and any other camp uses 0. A refValue of 5 shows "-5",
        // and the sub text reads like "[DOUBT_M] 3/10" before rich-text replacement.
        int index = (camp == CampType.MOUNTAIN) ? 1 : 0; // color on doubt
        _imgStaff.spriteName = DICommonResourceNames.SpriteName_DoubtDecreaseIcon_Color[index];
        _labelEffectValue.text = string.Format("-{0}", refValue);

        string campStr = (camp == CampType.MOUNTAIN) ? "[DOUBT_M]" : "[DOUBT_S]";
        CampStatOnStage doubtCampStat = (camp == CampType.MOUNTAIN) ? InnManagerOnStage.Instance.CampStat_Mou : InnManagerOnStage.Instance.CampStat_Sea;
        _labelSubText.text = UITextReplacer.ReplaceToRichText(string.Format("{0} {1}/{2}", campStr, doubtCampStat.CurDoubt, doubtCampStat.MaxDoubt), false);
    }

    void SetWHelpItemInfos_Exchange(int exchangeGold)
    {
        _imgStaff.spriteName = DICommonResourceNames.SpriteName_GoldIncreaseIcon;
        _labelEffectValue.text = string.Format("+{0}", exchangeGold);

        Quest goldQuest = null;
        // Uses the first drawn quest whose UName contains "goal_fm_gold"; if there is none, the
        // sub text is empty.
        foreach (var x in QuestManager.Instance.DrawedQuestItems) {
            if (x.UName.Contains("goal_fm_gold")) {
                goldQuest = x;
                break;
            }
        }
        if (goldQuest != null) {
            _labelSubText.text = UITextReplacer.ReplaceToRichText(goldQuest.L10N_Title + " : [GOLD] " + goldQuest.StrProgressInfo, false);
		}
        else {
			_labelSubText.text = "";
		}
    }

    void SetWHelpItemInfos_Staff(int staffType, int ap)
    {
        _imgStaff.spriteName = DICommonResourceNames.GetSpriteCommonIconName_WorkerType(staffType);
        _labelEffectValue.text = string.Format("▲{0}", ap);

        int curAP = 0;

        // Shows the AP of the first worker of this type, or 0 if no worker matches.
        foreach (Worker x in WorkerManager.Instance.Workers) {
            if ((int)x.WorkerType == staffType) {
                curAP = x.CurAP;
                break;
            }
        }
        _labelSubText.text = UITextReplacer.ReplaceToRichText($"{DICommonResourceNames.GetStringRichText_WorkerType(staffType)} {curAP}", false);
    }
}
