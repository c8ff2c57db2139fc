/*
 * Small icon for one tile that a character used in one period of the day, with a hover tooltip.
 * Init records the tile and period, picks the category icon, and builds the tooltip. The title
 * carries the turn number and the description lists gold, fame, ability and doubt changes as rich
 * text. State -1 means empty and suppresses the tooltip; ResetTile returns to that state.
 */
using UnityEngine;

public class UIBoardTileThumbOnStage : MonoBehaviour
{
    [SerializeField] private UISprite _categoryIcon;
    [SerializeField] private UIStateControl _tileUIState;

    private PeriodOfDay _thisPeriodOfDay = PeriodOfDay.None;
    /// <summary>
    /// Each day spans four turns, so this gives the first turn of the current day: day 3 gives 9,
    /// and adding turnInfo 2 gives turn 11.
    /// </summary>
    private int TodayTurn { 
        get { 
            if (!StageView.Instance.IsFreeMode)
                return StageManager.Instance.DayCount * 4 - 3;
            else
                return FM_StageManager.Instance.DayCountOnWeek * 4 - 3;
        } 
    }

    private object _refTile;
    public object RefTile { get { return _refTile; } }
    private string _refTileUName;
    public string RefTileUName { get { return _refTileUName; } }

    private string _strToolTipDesc;
    private string _strToolTipTitle;
    private int _state = -1;

    public void Init(RoomTile roomTile, CharacterInStage visitor, int turnInfo)
    {
        // The period is set before the usage lookup and before GetRoomLog, because both read it.
        _thisPeriodOfDay = (PeriodOfDay)turnInfo;
        // A usage record must exist for this visitor and period; .Value on an empty nullable
        // throws InvalidOperationException.
        UsingInfoAtRoom thisUsingInfo = roomTile.FindUsingInfoAtRoom(visitor.SpawnID, _thisPeriodOfDay).Value;
        SetTileInfo(roomTile, thisUsingInfo.isCheckIn);
        _refTile = roomTile;
        _refTileUName = roomTile.UName;
        _strToolTipDesc = GetRoomLog(visitor, roomTile);
        SetState(0);
        
        int thisTurn = TodayTurn + turnInfo;
        // The title names the room when the visitor checked in, and uses a rest label otherwise.
        if (thisUsingInfo.isCheckIn)
            _strToolTipTitle = string.Format(Localization.Get("STRSYS_UI_STAGE_TILELOG_USEFACIL", true), thisTurn) + " " + string.Format(Localization.Get("STRSYS_UI_STAGE_LOG_CHECKIN", true), roomTile.L10N_Name);
        else 
            _strToolTipTitle = string.Format(Localization.Get("STRSYS_UI_STAGE_TILELOG_USEFACIL", true), thisTurn) + " " + Localization.Get("STRSYS_UI_TOOLTIP_USEFACILINFO_REST", true);
    }

    private void SetTileInfo(RoomTile roomTile, bool isCheckIn)
    {
        RoomTileData tileData = TableDataManager.Instance.FindRoomTileData(roomTile.UName);
        string imgName = tileData.tileImgName;
        _categoryIcon.spriteName = isCheckIn ? "common_icon_bed" : "icon_rest";
    }

    public void Init(FacilTile facilTile, CharacterInStage visitor, int turnInfo)
    {
        SetTileInfo(facilTile);
        _refTile = facilTile;
        _refTileUName = facilTile.UName;
        // The period is assigned here, before GetFacilLog reads it.
        _thisPeriodOfDay = (PeriodOfDay)turnInfo;
        _strToolTipDesc = GetFacilLog(visitor, facilTile);
        SetState(0);

        int thisTurn = TodayTurn + turnInfo;
        _strToolTipTitle = string.Format(Localization.Get("STRSYS_UI_STAGE_TILELOG_USEFACIL", true), thisTurn) + " " + facilTile.L10N_Name;
    }

    private void SetTileInfo(FacilTile facilTile)
    {
        FacilTileData tileData = TableDataManager.Instance.FindFacilTileData(facilTile.UName);
        string imgName = tileData.tileImgName;
        _categoryIcon.spriteName = "icon_" + tileData.iconImgName;
    }

    public void ResetTile()
    {
        _refTile = null;
        SetState(-1);
    }

    /// <summary>
    /// Maps state codes to the state names of the UIStateControl; the stored code is what OnHover
    /// checks.
    /// </summary>
    private void SetState(int state)
    {
        switch (state) {
            case -1: _tileUIState.SetState("Empty"); break;
            case 0: _tileUIState.SetState("Normal"); break;
            case 2: _tileUIState.SetState("Normal"); break;
        }
        _state = state;
    }

    private void OnHover(bool isOver)
    {
        // The tooltip shows only while hovered and not empty; any other hover event hides it.
        if (isOver && _state != -1)
            CommonToolTip.Instance.Show(_strToolTipTitle + "\n" + _strToolTipDesc, transform.position);
        else
            CommonToolTip.Instance.Hide();
    }

    /// <summary>
    /// Adds a segment only for each non-zero value, then converts bracket tokens through
    /// UITextReplacer. Example: charge 50 and fame 2 for a MOUNTAIN visitor give the gold label, a
    /// yellow "+50", then "[FAME_M] +2" before replacement. Any other camp uses the S suffix.
    /// </summary>
    private string GetRoomLog(CharacterInStage visitor, RoomTile chkinRoomTile)
    {
		string roomRichText = "";
        UsingInfoAtRoom? thisUsingInfo = chkinRoomTile.FindUsingInfoAtRoom(visitor.SpawnID, _thisPeriodOfDay);
        if (thisUsingInfo.HasValue)
        {
            UsingInfoAtRoom roomInfo = thisUsingInfo.Value;
            string strTotalCost = "";
            string strFame = "";
            string strDoubt = "";
            string strAbility = "";

            if (roomInfo.totalCharge != 0)
            {
                string locCost = Localization.Get("STRSYS_UI_STAGE_TODAYLOG_GOLD", true);
                strTotalCost = $"{locCost}<color=#{ColorUtility.ToHtmlStringRGB(UIColor.Yellow)}>+{roomInfo.totalCharge}</color> ";
            }
            if (roomInfo.varFame != 0)
            {
                strFame += $"[FAME_{(visitor.Camp == CampType.MOUNTAIN ? "M" : "S")}] +{roomInfo.varFame} ";
            }
            if (roomInfo.varAbilOper != 0)
            {
                strAbility += $"[ABIL1] +{roomInfo.varAbilOper} ";
            }
            if (roomInfo.varAbilServ != 0)
            {
                strAbility += $"[ABIL2] +{roomInfo.varAbilServ} ";
            }
            if (roomInfo.varAbilFood != 0)
            {
                strAbility += $"[ABIL3] +{roomInfo.varAbilFood} ";
            }
            if (roomInfo.varDoubt != 0)
            {
                // No plus sign is forced here, so the sign comes from the value itself.
                strDoubt += $"[DOUBT_{(visitor.Camp == CampType.MOUNTAIN ? "M" : "S")}] {roomInfo.varDoubt}";
            }

            roomRichText += UITextReplacer.ReplaceToRichText(strTotalCost + strFame + strAbility + strDoubt, false);
        }

		return roomRichText;
    }

    private string GetFacilLog(CharacterInStage visitor, FacilTile usedFacilTile)
    {
		string facilRichText = "";
		// A null facility yields an empty description.
		if (usedFacilTile == null)
			return facilRichText;

        UsingInfoAtFacil? thisUsingInfo = usedFacilTile.FindUsingInfoAtFacil(visitor.SpawnID, _thisPeriodOfDay);
        if (thisUsingInfo.HasValue)
        {
            UsingInfoAtFacil facilInfo = thisUsingInfo.Value;

            string strTotalCost = "";
            string strAbility = "";

            // Facility logs carry only gold and ability changes; fame and doubt are not shown.
            if (facilInfo.totalCharge != 0)
            {
                string locCost = Localization.Get("STRSYS_UI_STAGE_TODAYLOG_GOLD", true);
                strTotalCost = $"{locCost}<color=#{ColorUtility.ToHtmlStringRGB(UIColor.Yellow)}>+{facilInfo.totalCharge}</color> ";
            }
            if (facilInfo.varAbilOper != 0)
            {
                strAbility += $"[ABIL1] +{facilInfo.varAbilOper} ";
            }
            if (facilInfo.varAbilServ != 0)
            {
                strAbility += $"[ABIL2] +{facilInfo.varAbilServ} ";
            }
            if (facilInfo.varAbilFood != 0)
            {
                strAbility += $"[ABIL3] +{facilInfo.varAbilFood} ";
            }

            facilRichText += UITextReplacer.ReplaceToRichText(strTotalCost + strAbility, false);
        }

		return facilRichText;
    }
}
