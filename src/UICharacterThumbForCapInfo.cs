/*
 * Thumbnail for the capacity info view. When a character is set, it sums that visitor's room and
 * facility usage into a six-slot array, which hovering passes to the visitor tooltip; pressing
 * opens the character tooltip. Private helpers build localized rich-text logs of room check-ins
 * and facility uses per period. TodayTurn and CurPeriod read the free-mode manager or the normal
 * stage manager, depending on the view mode.
 */
using UnityEngine;

public class UICharacterThumbForCapInfo : CharacterThumbnail
{
    private Vector3 revisingPosition = new Vector3(0f, 0f, 0f);

    [SerializeField] private UISprite _favoriteIcon;
    [SerializeField] private UISprite _doubleTipIcon;

    private string _tooltipDesc;
    private bool isFavorite = false;
    private bool isDoubleTip = false;

    [SerializeField] private bool isOnCheckoutPopup;
    /// <summary>
    /// Slots in order: charge, doubt, fame, then the three ability changes (oper, serv, food).
    /// VisitorToolTip receives them in this order.
    /// </summary>
    int[] _valueVars = new int[6];

    /// <summary>
    /// Four turns per day, giving the first turn of the day: day 3 gives 9. Each period is added to
    /// this as an offset.
    /// </summary>
    private int TodayTurn => StageView.Instance.IsFreeMode 
        ? FM_StageManager.Instance.DayCountOnWeek * 4 - 3
        : StageManager.Instance.DayCount * 4 - 3;

    private PeriodOfDay CurPeriod => StageView.Instance.IsFreeMode
        ? FM_StageManager.Instance.CurPeriod
        : StageManager.Instance.CurPeriodOfDay;

    public override void SetCharacterThumbnail(CharacterInStage character)
    {
        base.SetCharacterThumbnail(character);
        characterThumbBg.spriteName = "ui_unitThumb_bg_" + character.Grade.ToString().ToLower() + "_depth";
        SetTooltipDescByUsedInfo(character);
    }

    private void SetTooltipDescByUsedInfo(CharacterInStage visitor)
    {
        // The room is looked up by the visitor's check-in position and camp number. The check-in
        // period's room entry seeds the sums below.
        RoomTile rt = InnTileManager.Instance.FindRoomTileAtStage(visitor.ChkInRoomPos, (int)visitor.Camp);

        // 룸
        UsingInfoAtRoom uInfo = rt.FindUsingInfoAtRoom(visitor.SpawnID, visitor.CheckInPeriod).Value;

        _valueVars[0] = uInfo.totalCharge;
        _valueVars[1] = uInfo.varDoubt;
        _valueVars[2] = uInfo.varFame;
        _valueVars[3] = uInfo.varAbilOper;
        _valueVars[4] = uInfo.varAbilServ;
        _valueVars[5] = uInfo.varAbilFood;

        // 시설
        for (int i = 0; i <= (int)PeriodOfDay.EVENING;)
        {
            if (visitor.UsedFacilTile(i))
            {
                System.Nullable<UsingInfoAtFacil> uf =
                    InnTileManager.Instance.FindFacilTileAtStage(visitor.FindFacilPos(i), (int)visitor.Camp).FindUsingInfoAtFacil(visitor.SpawnID, (PeriodOfDay)i);

                // A facility period with no usage record is logged and skipped without adding
                // anything.
                if (!uf.HasValue)
                {
                    Debug.Log($"UsingInfo_Facil Error: Null - { visitor.CharName } { (PeriodOfDay)i }({i})");
                    i++;
                    continue;
                }

                // The same lookup is repeated to read the value once it is known to exist.
                UsingInfoAtFacil uinfF =
                    InnTileManager.Instance.FindFacilTileAtStage(visitor.FindFacilPos(i), (int)visitor.Camp).FindUsingInfoAtFacil(visitor.SpawnID, (PeriodOfDay)i).Value;

                _valueVars[0] += uinfF.totalCharge;
                _valueVars[1] += uinfF.varDoubt;
                _valueVars[2] += uinfF.varFame;
                _valueVars[3] += uinfF.varAbilOper;
                _valueVars[4] += uinfF.varAbilServ;
                _valueVars[5] += uinfF.varAbilFood;
            }
            else if (visitor.StayedRoomTile(i))
            {
                uInfo = rt.FindUsingInfoAtRoom(visitor.SpawnID, (PeriodOfDay)i).Value;
                _valueVars[0] += uInfo.totalCharge;
                _valueVars[1] += uInfo.varDoubt;
                _valueVars[2] += uInfo.varFame;
                _valueVars[3] += uInfo.varAbilOper;
                _valueVars[4] += uInfo.varAbilServ;
                _valueVars[5] += uInfo.varAbilFood;
            }

            i++;
        }
    }

    /// <summary>
    /// The tooltip is placed at this object's position plus the zero offset in revisingPosition.
    /// </summary>
    public void OnHover(bool state)
    {
        if (refCharacter == null)
        {
            return;
        }

        if (state)
        {
            VisitorToolTip.Instance.Show(refCharacter, _valueVars, 
                new Vector3(gameObject.transform.position.x, gameObject.transform.position.y, gameObject.transform.position.z) + revisingPosition);
        }
        else
        {
            VisitorToolTip.Instance.Hide();
        }
    }
    
    private void OnPress(bool isPressed)
    {
        if (isPressed && refCharacter != null)
        {
            CharacterInfoToolTip.Instance.Show(refCharacter, transform.position);
        }
    }

    /// <summary>
    /// For each period whose room entry is a check-in, appends the check-in turn, gold charge in
    /// yellow and, if nonzero, fame tagged M or S by camp. The result is passed through
    /// UITextReplacer.
    /// </summary>
    private string GetRoomLog(CharacterInStage _visitor)
    {
        var curCamp = (_visitor.Camp == CampType.MOUNTAINTOP)
            ? InnManagerOnStage.Instance.CampStat_Mou
            : InnManagerOnStage.Instance.CampStat_Sea;

        string log = "";

        RoomTile rt = curCamp.RoomTiles.Find(x => x.Visitors.Exists(y => y == _visitor));
        
        for (PeriodOfDay i = PeriodOfDay.MORNING; i <= PeriodOfDay.EVENING; i++)
        {
            UsingInfoAtRoom? rInfo = rt.FindUsingInfoAtRoom(_visitor.SpawnID, i);

            if (!rInfo.HasValue) continue;

            UsingInfoAtRoom u = rInfo.Value;

            int todayTurn = TodayTurn;

            if (u.isCheckIn)
            {
                var sTextChekInAt = string.Format(Localization.Get("STRSYS_UI_STAGE_TILELOG_CHECKINN"), todayTurn + (int)i);
                log += sTextChekInAt;

                // 숙박비 기술
                string sTextGold = Localization.Get("STRSYS_UI_STAGE_TODAYLOG_GOLD");
                string strCharge = $"{sTextGold}<color=#{ColorUtility.ToHtmlStringRGB(UIColor.Yellow)}>+{u.totalCharge}</color> ";

                #region 평판 관리
                // Stored as a byte, so room fame here is never negative.
                byte getFame = u.varFame;
                string strFame = "";
                if (getFame != 0)
                {
                    strFame += string.Concat(" [FAME_", (_visitor.Camp == CampType.MOUNTAINTOP ? "M" : "S"), "] ", TextEffect.AddPlusSign(getFame));
                }
                #endregion

                log += " " + UITextReplacer.ReplaceToRichText(strCharge + strFame, false);
            }
        }

        return log;
    }

    private string GetFacilLog(CharacterInStage _visitor)
    {
        var curCamp = (_visitor.Camp == CampType.MOUNTAINTOP)
            ? InnManagerOnStage.Instance.CampStat_Mou
            : InnManagerOnStage.Instance.CampStat_Sea;

        string log = "";

        // Only the first facility in the list that holds this visitor is read.
        FacilTile ft = curCamp.FacilTiles.Find(x => x.Visitors.Exists(y => y == _visitor));

        UnityEngine.Debug.Log("-> 이 방식으로 하면, 한 사람이 여러 개 시설을 이용했을 때 값이 제대로 출력안됨(방문시설 중 List 제일 위에 있는 시설의 정보만 받아옴");

        if (ft == null) return log;
        
        for (PeriodOfDay i = PeriodOfDay.MORNING; i <= CurPeriod; i++)
        {
            // The current period is included only on the checkout popup; elsewhere the loop stops
            // before it.
            if (!isOnCheckoutPopup && i == CurPeriod) break;

            System.Nullable<UsingInfoAtFacil> fInfo = ft.FindUsingInfoAtFacil(_visitor.SpawnID, i);

            if (!fInfo.HasValue) continue;

            UsingInfoAtFacil u = fInfo.Value;

            // Log
            int todayTurn = TodayTurn;

            string sTextUsedFacilAt = string.Format(Localization.Get("STRSYS_UI_STAGE_TILELOG_USEFACIL"), todayTurn + (int)i)
                + " <color=#" + ColorUtility.ToHtmlStringRGB(UIColor.SecondaryLight) + ">" +
                                InnTileManager.Instance.FindFacilTileAtStage(u.buildID).L10N_Name + "</color>"; // 9시: 식당 이용

            // Each facility entry starts on a new line, after the room log.
            log += "\n" + sTextUsedFacilAt;

            // 숙박비
            string sTextGold = Localization.Get("STRSYS_UI_STAGE_TODAYLOG_GOLD");
            log += " " + UITextReplacer.ReplaceToRichText($"{sTextGold}<color=#{ColorUtility.ToHtmlStringRGB(UIColor.Yellow)}>+{u.totalCharge}</color>", false);
        }

        return log;
    }

    private void SetUsingInfoIcon(CharacterInStage character, RoomTile roomTile)
    {
        // In the morning the double-tip flag is cleared. Either way the icon is hidden.
        PeriodOfDay currentTime = CurPeriod;

        if (currentTime == PeriodOfDay.MORNING)
        {
            isDoubleTip = false;
        }
        else
        {
            currentTime = currentTime - 1;
        }

        _favoriteIcon.gameObject.SetActive(false);
    }

    private void SetUsingInfoIcon(CharacterInStage character, FacilTile facilTile)
    {
        PeriodOfDay currentTime = CurPeriod;

        if (currentTime == PeriodOfDay.MORNING)
        {
            isDoubleTip = false;
        }
        else
        {
            currentTime = currentTime - 1;
        }

        _doubleTipIcon.gameObject.SetActive(false);
    }

    private void SetNameAndReviewText(CharacterInStage character, bool isInRoom)
    {
        // Rebuilds the description from scratch as the room log followed by the facility log.
        _tooltipDesc = "";

        _tooltipDesc += GetRoomLog(character);

        _tooltipDesc += GetFacilLog(character);
    }
}
