/*
 * Builds one weekly-reward purchase card on the game result popup and handles buying it.
 * SetShopItem fills the shared parts first: title, token cost, camp icon, illustration, ribbon
 * colour and footer. It then resets the card to unbought and hands off by reward type to one
 * filler, which sets the effect icon and value, the current and next tile stat graphs and the
 * capacity block. SetShopItem stores the card's index last, and ClickToBuy passes that index to
 * the stage manager, so a card must be filled before its buy button can act on the right reward. A
 * successful purchase locks the card and asks the popup to refresh its token count and shop items.
 */
using TMPro;
using UnityEngine;

public class UIGameResultShopItem_FM : MonoBehaviour
{
    [SerializeField]
    private UILabel _labelType;
    [SerializeField]
    private UIButton _btnBuy;
    [SerializeField]
    private UILabel _labelCost;
    [SerializeField]
    private UISprite _imgCamp;
    [SerializeField]
    private UISprite _imgRibbon;
    [SerializeField]
    private UISprite _imgFooterBg;
    [SerializeField]
    private GameObject _objBought;

    // 컴포넌트 구매 카드 
    [SerializeField]
    private UISprite _imgWrItem;
    [SerializeField]
    private UILabel _labelInnTileName;
    [SerializeField]
    private UILabel _labelCapacity;
    [SerializeField]
    private UISprite _imgEffectIcon;
    [SerializeField]
    private TMP_Text _labelEffectValue;
    [SerializeField]
    private GameObject _objCapacity;
    [SerializeField]
    private GameObject _objEffectIcon;
    [SerializeField]
    private GameObject _objTileStatGraph;
    [SerializeField]
    private UIGrid _gridWrEffects;
    [SerializeField]
    private BoardTileStatGraph _statGraphCur;
    [SerializeField]
    private BoardTileStatGraph _statGraphNext;

    /// <summary>
    /// Index passed to the stage manager's weekly-reward cost check and upgrade call. It stays 0
    /// until SetShopItem runs.
    /// </summary>
    private int _nIndex;

    /// <summary>
    /// Rebuilds the whole card from rewardInfos. It clears the bought state, so a reused card that
    /// was bought before can be bought again.
    /// </summary>
    public void SetShopItem(FmWeeeklyRewardInfos rewardInfos, int nIndex)
    {
        // wrType으로 카드 나누고 카드를 그리는 데이터 처리 해주기.
        _labelType.text = GetItemTitle(rewardInfos.wrType, rewardInfos.refValue1, rewardInfos.refValue2, rewardInfos.camp);
        _labelCost.text = rewardInfos.tokenCost.ToString();
        _imgCamp.spriteName = DICommonResourceNames.GetSpriteCampIconName(rewardInfos.camp);
        _imgWrItem.spriteName = rewardInfos.cardIllust;

        SetShotItemToBoughtState(false);


        // A camp other than these three keeps whatever ribbon colour and footer sprite the card
        // had from its last fill.
        switch (rewardInfos.camp)
        {
            case CampType.MOUNTAIN:
                _imgRibbon.color = UIColor.CampMountain;
                _imgFooterBg.spriteName = "wrCompo_card_footer_mou";
                break;
            case CampType.SEASIDE:
                _imgRibbon.color = UIColor.CampSeaside;
                _imgFooterBg.spriteName = "wrCompo_card_footer_sea";
                break;
            case CampType.INN:
                _imgRibbon.color = UIColor.Brown600;
                _imgFooterBg.spriteName = "wrCompo_card_footer_inn";
                break;
            default:
                break;
        }

        // A reward type not listed here runs no filler, so the detail widgets keep their state
        // from the previous fill.
        switch (rewardInfos.wrType)
        {
            // 스킬
            case WrCompoType.SKILL:
                SetWrItemInfos_Skill(rewardInfos.refValue1, rewardInfos.refValue2, rewardInfos.effectIconName);
                break;

            // 방, 시설
            case WrCompoType.ROOM:
            case WrCompoType.FACIL:
                SetWrItemInfos_InnTile(rewardInfos.refValue1, rewardInfos.camp);
                break;

            // 직원 인원 증가
            case WrCompoType.STAFF:
                SetWrItemInfos_StaffInc(rewardInfos.refValue1, rewardInfos.refValue2, rewardInfos.effectIconName);
                break;
        }
        // The fillers turn grid children on and off, so the grid is re-laid out only after they
        // have run.
        _gridWrEffects.Reposition();
        _nIndex = nIndex;
    }
    /// <summary>
    /// Checks the cost first, so a shortfall only shows a toast and changes nothing. The card is
    /// marked bought and the popup refreshed only when TryToUpgradeByWeeklyReward returns true; a
    /// false result leaves the card as it was with no message.
    /// </summary>
    public void ClickToBuy()
    {
        if (FM_StageManager.Instance.HasEnoughTokenToUpgrade_WeeklyReward(_nIndex) == false)
        {
            CommonToastMsg.Show(ToastMsgType.Default, Localization.Get("STRSYS_UI_TOASTMSG_ROOMBOARD_ERROR_COST"));
            return;
        }

        if (FM_StageManager.Instance.TryToUpgradeByWeeklyReward(_nIndex) == true)
        {
            Debug.Log("구매했다는 정보를 보여준다. 남은 토큰도 리프레시");
            SetShotItemToBoughtState(true);
            GameResultPopup_FM.Instance.RefreshToken();
            GameResultPopup_FM.Instance.RefreshShopItem();
        }
    }

    /// <summary>
    /// The bought state shows the overlay, disables the buy button so the same card cannot be
    /// bought twice, and fades the effect value to 0.3 alpha. Unbought undoes all three.
    /// </summary>
    private void SetShotItemToBoughtState(bool isBought)
    {
        if(isBought == false)
        {
            _objBought.SetActive(false);
            _btnBuy.isEnabled = true;
            _labelEffectValue.alpha = 1f;
        }
        else
        {
            _objBought.SetActive(true);
            _btnBuy.isEnabled = false;
            _labelEffectValue.alpha = 0.3f;
        }
    }


    private void SetWrItemInfos_Doubt(int refValue, CampType camp)
    {
        _labelInnTileName.text = "";

        int nArrIndex = (camp != default(CampType)) ? 0 : 1;
        _imgEffectIcon.spriteName = DICommonResourceNames.SpriteName_DoubtDecreaseIcon_Color[nArrIndex];

        _labelEffectValue.text = $"-{refValue}";

        _objEffectIcon.SetActive(true);

        _statGraphCur.SetEmpty();
        _statGraphNext.SetEmpty();
        _objTileStatGraph.SetActive(false);
    }
    /// <summary>
    /// Room and facility rewards use the tile space found by refValue and camp, whatever the reward
    /// type says. The tile name comes from the next room tile or the next facility tile, depending
    /// on IsRoomSpace. The current and next tiles are drawn as two stat graphs side by side, and a
    /// missing tile gives an empty graph.
    /// </summary>
    private void SetWrItemInfos_InnTile(int refValue, CampType camp)
    {
        FM_TileSpace tileSpace = InnTileManager.Instance.FindFmTileSpace(refValue, camp);

        _labelInnTileName.text = (tileSpace.IsRoomSpace) ? tileSpace.NextRoomTile.L10N_Name : tileSpace.NextFacilTile.L10N_Name;
        _imgEffectIcon.spriteName = "";

        if (tileSpace.IsRoomSpace)
        {
            // Capacity stays 0 when there is no next room tile, and then the capacity label is
            // left alone. For example, a next tile with capacity 4 shows "4".
            int nCapacity = 0;
            if (tileSpace.CurSetRoomTile != null)
            {
                _statGraphCur.SetGraph(tileSpace.CurSetRoomTile);
            }
            else
            {
                _statGraphCur.SetEmpty();
            }

            if (tileSpace.NextRoomTile != null)
            {
                nCapacity = tileSpace.NextRoomTile.Capacity;

                _statGraphNext.SetGraph(tileSpace.NextRoomTile);
            }
            else
            {
                _statGraphNext.SetEmpty();
            }
            if (nCapacity != 0)
            {
                _labelCapacity.text = string.Format("{0}", nCapacity);
                _objCapacity.SetActive(true);
            }

            // Room cards show capacity in place of the effect icon.
            _objEffectIcon.SetActive(false);
        }
        else
        {
            int nFacilBonusChange = 0;
            if (tileSpace.CurSetFacilTile != null)
            {
                _statGraphCur.SetGraph(tileSpace.CurSetFacilTile);
            }
            else
            {
                _statGraphCur.SetEmpty();
            }

            if (tileSpace.NextFacilTile != null)
            {
                _statGraphNext.SetGraph(tileSpace.NextFacilTile);
            }
            else
            {
                _statGraphNext.SetEmpty();
            }

            if (nFacilBonusChange != 0)
            {
                string _descStrKey = (tileSpace.NextFacilTile.StrBonusDiffDesc != null) ? tileSpace.NextFacilTile.StrBonusDiffDesc : "";

                string _desc = Localization.Get(_descStrKey);
                _imgEffectIcon.spriteName = tileSpace.NextFacilTile.BonusIconName;

                _labelEffectValue.text = UITextReplacer.ReplaceToRichText(_desc);

                _objEffectIcon.SetActive(true);
            }
            else
            {
                _objEffectIcon.SetActive(false);
            }

            // Facility cards never show the capacity block.
            _objCapacity.SetActive(false);
        }
        // Only room and facility cards show the stat graphs; the skill and staff fillers hide
        // them.
        _objTileStatGraph.SetActive(true);
    }
    /// <summary>
    /// refValue1 is read as a worker type and chooses the description key. For example, 2 gives
    /// "STRSYS_UI_COMMON_INCAP_BUTTER". The graphs are cleared and hidden, and capacity is hidden.
    /// </summary>
    private void SetWrItemInfos_StaffInc(int refValue1, int refValue2, string effectIconName)
    {
        _labelInnTileName.text = "";
        _imgEffectIcon.spriteName = effectIconName;
        _labelEffectValue.text = Localization.Get(GetStrKeyOfWrItemsInfoForIncStaffDesc(refValue1));
        _objEffectIcon.SetActive(true);

        _statGraphCur.SetEmpty();
        _statGraphNext.SetEmpty();
        _objTileStatGraph.SetActive(false);

        _objCapacity.SetActive(false);
    }
    /// <summary>
    /// refValue1 is read as a move skill id. If no skill data is found, the description is empty
    /// rather than an error, and the icon still comes from the reward's effectIconName.
    /// </summary>
    private void SetWrItemInfos_Skill(int refValue1, int refValue2, string effectIconName)
    {
        _labelInnTileName.text = "";
        MoveSkillData skillData = TableDataManager.Instance.FindMoveSkillData(refValue1);

        string _desc = (skillData != null) ? Localization.Get(skillData.strDesc) : "";
        _imgEffectIcon.spriteName = effectIconName;
        _labelEffectValue.text = UITextReplacer.ReplaceToRichText(_desc);
        _objEffectIcon.SetActive(true);

        _statGraphCur.SetEmpty();
        _statGraphNext.SetEmpty();
        _objTileStatGraph.SetActive(false);

        _objCapacity.SetActive(false);
    }


    
    /// <summary>
    /// Builds the card title. Skills use their localized table name. Rooms and facilities choose
    /// between the room and facility titles from the tile space's IsRoomSpace, not from the reward
    /// type. Staff uses a fixed worker title, and any other type shows "-".
    /// </summary>
    private string GetItemTitle(WrCompoType rewardType, int refValue1, int refValue2, CampType camp)
    {
        string strValue = string.Empty;

        switch (rewardType)
        {
            case WrCompoType.SKILL:
                strValue = Localization.Get(TableDataManager.Instance.FindMoveSkillData(refValue1).strName);
                break;

            case WrCompoType.ROOM:
            case WrCompoType.FACIL:
                bool isRoom = InnTileManager.Instance.FindFmTileSpace(refValue1, camp).IsRoomSpace;
                strValue = isRoom ? Localization.Get("STRSYS_UI_FM_WEEKLY_ROOM_TITLE") : Localization.Get("STRSYS_UI_FM_WEEKLY_FACIL_TITLE");
                break;

            case WrCompoType.STAFF:
                strValue = Localization.Get("STRSYS_UI_FM_WEEKLY_WORKER_TITLE");
                break;

            default:
                strValue = "-";
                break;
        }

        return strValue;
    }

    /// <summary>
    /// Maps worker types 1 to 4 to their capacity-increase description keys. Any other value maps
    /// to an empty key.
    /// </summary>
    private string GetStrKeyOfWrItemsInfoForIncStaffDesc(int intWorkerType)
    {
        return intWorkerType switch
        {
            1 => "STRSYS_UI_COMMON_INCAP_SARA",
            2 => "STRSYS_UI_COMMON_INCAP_BUTTER",
            3 => "STRSYS_UI_COMMON_INCAP_BAMI",
            4 => "STRSYS_UI_COMMON_INCAP_MAY",
            _ => "",
        };
    }
}
