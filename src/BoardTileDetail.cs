/*
 * Fills a detail panel for one inn board tile space, setting the tile now placed beside the tile
 * that can be bought this week, and sends the expand (buy) and refund buttons to InnTileManager.
 * Show is the entry point. It clears the panel and then fills the stat rows, purchase conditions
 * and costs, button states, tile card with title and bonus preview, and happening cards. It then
 * repositions the tables and restarts the tooltip tween. The shown TileSpace is kept in _refSpace
 * so that button clicks and RefreshInfoAfterTrade act on the same space. Each step branches on
 * IsRoomSpace to read either the room tile or the facility tile members.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class BoardTileDetail : MonoBehaviour
{
    [SerializeField] UILabel _labelTitle;
    [SerializeField] UILabel _labelDesc;
    [SerializeField] UISprite _campImg;
    /// <summary>
    /// Two level badges: slot 0 shows the current tile's level and slot 1 the purchasable tile's
    /// level; a slot is hidden when its level is -1.
    /// </summary>
    [SerializeField] UISprite[] _tileLvl;
    [SerializeField] UIGrid _gridLvl;
    [SerializeField] GameObject _newBadge;
    [SerializeField] UISprite _bonusIcon;
    [SerializeField] TMPro.TMP_Text _labelBonusDiffDesc;
    [SerializeField] UISprite _bonusChecked;
    [SerializeField] UIGrid _gridLevelAndBonus;

    /// <summary>
    /// Only index 0 is filled with tile data; ResetContents hides index 1 on every Show.
    /// </summary>
    [SerializeField] BoardTileDetailCard[] _tileCards;
    /// <summary>
    /// Stat rows are indexed by position: 0 charge (gold icon), 1 fame, 2 doubt decrease, 3 oper, 4
    /// serv, 5 food. _labelValueVars and _imgValueIcons use the same indices.
    /// </summary>
    [SerializeField] UILabel[] _labelValues;
    [SerializeField] UILabel[] _labelValueVars;
    [SerializeField] UISprite[] _imgValueIcons;
    [SerializeField] UISprite _bgBonus;
    [SerializeField] UILabel _labelBonusName;
    [SerializeField] GameObject _costInfoObj;
    [SerializeField] UILabel _labelCostAllToken;
    [SerializeField] UISprite _imgCostAllToken;
    [SerializeField] UILabel _labelCostCampToken;
    [SerializeField] UISprite _imgCostCampToken;
    [SerializeField] UITable _tableCost;
    [SerializeField] UITable _tableCondition;
    [SerializeField] UISprite _imgFameCondition;
    [SerializeField] UISprite[] _imgAbilConditions;
    [SerializeField] UILabel[] _labelAbilConditions;
    [SerializeField] BoardTileStatGraph _statGraphCur;
    [SerializeField] BoardTileStatGraph _statGraphNext;
    [SerializeField] GameObject tooltipRoot;

    /// <summary>
    /// Fixed pool of happening cards; ShowHpnInfos fills them in order and hides any left over.
    /// </summary>
    [SerializeField] UIHappeningCardInLobby[] _arrayHpnCards;
    [SerializeField] UIGrid _gridHpnCards;
    [SerializeField] UIButton _btnExpand;
    [SerializeField] UILabel _labelExpandBtn;
    [SerializeField] UIButton _btnRefund;

    /// <summary>
    /// Space currently displayed. It is null until Show runs and is briefly cleared inside Show by
    /// ResetContents before being set again.
    /// </summary>
    TileSpace _refSpace = null;


    private void Awake()
    {
        // Puts every tile card into state -1 before the first Show, which sets state only on card
        // 0.
        for (int i = 0; i < _tileCards.Length; i++)
        {
            _tileCards[i].SetState(-1);
        }
    }

    public void Show(TileSpace refSpace)
    {
        this.gameObject.SetActive(true);

        // Must run before the fill methods, because it hides the stat rows and value variations
        // that SetAndShowValues then turns back on.
        ResetContents();

        _labelBonusName.text = Localization.Get("STRSYS_UI_BOARDTILE_FACIL_MAINBONUS");

        SetAndShowValues(refSpace);
        ShowInfosForPurchase(refSpace);
        SetupBuySellBtnsInfo(refSpace);
        SetInnTileCardInfo(refSpace);
        // Assigned after ResetContents, which nulls _refSpace; setting it earlier would be wiped.
        // Click handlers and RefreshInfoAfterTrade depend on this value.
        _refSpace = refSpace;

        string tileName;
        // The happening list is keyed by the purchasable tile's UName when one exists, otherwise
        // by the current tile's UName, so an upgrade preview lists the next tile's happenings.
        if (refSpace.IsRoomSpace)
        {
            tileName = refSpace.PurchasableRoomTile == null ? refSpace.CurSetRoomTile?.UName : refSpace.PurchasableRoomTile.UName;
        }
        else
        {
            tileName = refSpace.PurchasableFacilTile == null ? refSpace.CurSetFacilTile?.UName : refSpace.PurchasableFacilTile.UName;
        }
        ShowHpnInfos(tileName, refSpace.CampType);
        
        // Repositioned after ShowInfosForPurchase has toggled condition icons and cost labels, so
        // the tables lay out only visible children.
        _tableCondition.Reposition();
        _tableCost.Reposition();

        RefreshTween();     // have to
    }

    void ShowInfosForPurchase(TileSpace refSpace)
    {
        // Nothing to buy this week: the whole condition table is hidden and costs and label colors
        // are left untouched.
        if (!refSpace.HasPurchasableThisWeek)
        {
            _tableCondition.gameObject.SetActive(false);
            return;
        }
        _tableCondition.gameObject.SetActive(true);

        CampType camp = refSpace.CampType;
        // These reads depend on the purchasable tile of the matching kind being non-null whenever
        // HasPurchasableThisWeek is true.
        FameTier needFameTier = refSpace.IsRoomSpace ? refSpace.PurchasableRoomTile.NeedFameTier : refSpace.PurchasableFacilTile.NeedFameTier;
        int needOperLv = refSpace.IsRoomSpace ? refSpace.PurchasableRoomTile.NeedOperLv : refSpace.PurchasableFacilTile.NeedOperLv;
        int needServLv = refSpace.IsRoomSpace ? refSpace.PurchasableRoomTile.NeedServLv : refSpace.PurchasableFacilTile.NeedServLv;
        int needFoodLv = refSpace.IsRoomSpace ? refSpace.PurchasableRoomTile.NeedFoodLv : refSpace.PurchasableFacilTile.NeedFoodLv;
        int campTokenCost = refSpace.IsRoomSpace ? refSpace.PurchasableRoomTile.CostCampToken : refSpace.PurchasableFacilTile.CostCampToken;
        int allTokenCost = refSpace.IsRoomSpace ? refSpace.PurchasableRoomTile.CostGoldToken : refSpace.PurchasableFacilTile.CostGoldToken;
        // Ability levels are passed in the order oper, serv, food, which must match the icon order
        // in _imgAbilConditions and the color order in SetConditionLabelsColor.
        ShowConditionInfos(camp, needFameTier, new int[] { needOperLv, needServLv, needFoodLv });
        ShowCostInfos(camp, campTokenCost, allTokenCost);

        // Colors each cost and ability label by whether the player meets it, using the overload
        // that matches the tile kind.
        if (refSpace.IsRoomSpace) SetConditionLabelsColor(refSpace.PurchasableRoomTile);
        else SetConditionLabelsColor(refSpace.PurchasableFacilTile); ;
    }

    void SetInnTileCardInfo(TileSpace refSpace)
    {
        // This value marks the tile kind (0 room, 1 facility) for SetCard, unlike the camp-based
        // campInt in SetAndShowValues.
        int campInt = refSpace.IsRoomSpace ? 0 : 1;

        string nameCur = refSpace.IsRoomSpace ? refSpace.CurSetRoomTile?.L10N_Name : refSpace.CurSetFacilTile?.L10N_Name;
        string descCur = refSpace.IsRoomSpace ? refSpace.CurSetRoomTile?.L10N_Desc : refSpace.CurSetFacilTile?.L10N_Desc;
        string idCur = refSpace.IsRoomSpace ? refSpace.CurSetRoomTile?.UName : refSpace.CurSetFacilTile?.UName;
        string prefabCur = refSpace.IsRoomSpace ? refSpace.CurSetRoomTile?.PrefabName : refSpace.CurSetFacilTile?.PrefabName;
        // Item2 of the tier-and-level pair is the level shown on the badges and used by the bonus
        // lookups below.
        int tileLvCur = refSpace.GetTierAndLevelOfSet.Item2;
        // Only rooms show a bed icon with their capacity; facilities pass empty strings for both.
        string iconNameCur = refSpace.IsRoomSpace ? DICommonResourceNames.SpriteName_BedIcon : "";
        string iconCountCur = refSpace.IsRoomSpace ? refSpace.CurSetRoomTile?.Capacity.ToString() : "";

        string nameNext = refSpace.IsRoomSpace ? refSpace.PurchasableRoomTile?.L10N_Name : refSpace.PurchasableFacilTile?.L10N_Name;
        string descNext = refSpace.IsRoomSpace ? refSpace.PurchasableRoomTile?.L10N_Desc : refSpace.PurchasableFacilTile?.L10N_Desc;
        string idNext = refSpace.IsRoomSpace ? refSpace.PurchasableRoomTile?.UName : refSpace.PurchasableFacilTile?.UName;
        string prefabNext = refSpace.IsRoomSpace ? refSpace.PurchasableRoomTile?.PrefabName : refSpace.PurchasableFacilTile?.PrefabName;
        int tileLvNext = refSpace.GetTierAndLevelOfPurchasable.Item2;
        string iconNameNext = refSpace.IsRoomSpace ? DICommonResourceNames.SpriteName_BedIcon : "";
        string iconCountNext = refSpace.IsRoomSpace ? refSpace.PurchasableRoomTile?.Capacity.ToString() : "";

        string title = "";                        // 이하 세개는 바뀌는 정보를 통합하여 관리함.
        string desc = "";
        string iconName = "";
        string strBonusDiffDesc = "";

        int[] lvVals = new int[2] { -1, -1 };
        CampType camp = refSpace.CampType;

        // Badge and check mark start hidden; only the branches below turn them on.
        _newBadge.SetActive(false);
        _bonusChecked.gameObject.SetActive(false);

        // Buy Facil
        if (!refSpace.HasCurInnTile)
        {
            // No tile placed yet: the card previews the purchasable tile and carries the new
            // badge.
            _tileCards[0].SetCard(idNext, prefabNext, campInt, iconNameNext, iconCountNext);
            lvVals[0] = tileLvCur;
            lvVals[1] = tileLvNext;
            title = nameNext;
            desc = descNext;
            _newBadge.SetActive(true);
        }
        // Upgrade
        else if (refSpace.HasPurchasableThisWeek)
        {
            // A different prefab means the upgrade changes the tile's look, so the card uses state
            // 1, the title joins both names with an arrow, and the new badge shows. A same-prefab
            // upgrade keeps state 0 and the next name only.
            if (prefabCur != prefabNext)
            {
                _tileCards[0].SetCard(idNext, prefabNext, campInt, iconNameNext, iconCountNext);
                _tileCards[0].SetState(1);
                title = nameCur + "▶︎" + nameNext;
                desc = descNext;
                lvVals[0] = tileLvCur;
                lvVals[1] = tileLvNext;
                _newBadge.SetActive(true);
            }
            else
            {
                _tileCards[0].SetCard(idNext, prefabNext, campInt, iconNameNext, iconCountNext);
                _tileCards[0].SetState(0);
                title = nameNext;
                desc = descNext;
                lvVals[0] = tileLvCur;
                lvVals[1] = tileLvNext;
            }
        }
        // No Purchasable
        else
        {
            // Nothing to buy: the card shows the current tile and lvVals[1] stays -1, so only one
            // level badge appears.
            _tileCards[0].SetCard(idCur, prefabCur, campInt, iconNameCur, iconCountCur);
            _tileCards[0].SetState(0);
            lvVals[0] = tileLvCur;
            title = nameCur;
            desc = descCur;
            if (!refSpace.IsRoomSpace)
            {
                // A level 3 facility shows its own bonus at full alpha with the check mark.
                if (tileLvCur == 3)
                {
                    _bonusIcon.alpha = 1f;
                    _labelBonusDiffDesc.alpha = 1f;
                    iconName = refSpace.CurSetFacilTile?.BonusIconName;
                    strBonusDiffDesc = refSpace.CurSetFacilTile.StrBonusDiffDesc;
                    _bonusChecked.gameObject.SetActive(true);
                }
                else if (refSpace.CurSetFacilTile != null)
                {
                    // Below level 3, the facility data that many UIDs ahead is fetched to preview
                    // the bonus, dimmed to 0.25 alpha. For example, level 1 looks up UID + 2 and
                    // level 2 looks up UID + 1.
                    var tmpObj = TableDataManager.Instance.FindFacilTileData(refSpace.CurSetFacilTile.UID + (3 - tileLvCur));
                    iconName = tmpObj?.bonusIconName;
                    strBonusDiffDesc = tmpObj?.strBonusDiffDesc;
                    _bonusIcon.alpha = 0.25f;
                    _labelBonusDiffDesc.alpha = 0.25f;
                }
            }
        }

        _labelTitle.text = title;
        _labelDesc.text = desc;
        // Mounting camp uses camp_icon_2; any other camp uses camp_icon_1.
        _campImg.spriteName = camp == CampType.Mounting ? "camp_icon_2" : "camp_icon_1";
        for (int i = 0; i < lvVals.Length; i++)
        {
            if (lvVals[i] != -1)
            {
                _tileLvl[i].gameObject.SetActive(true);
                // A level of 2 selects the sprite faciltile_lvl2.
                _tileLvl[i].spriteName = string.Format("faciltile_lvl{0}", lvVals[i]);
            }
            else
            {
                _tileLvl[i].gameObject.SetActive(false);
            }
        }
        _gridLvl.Reposition();

        // Buy and upgrade branches leave the bonus text empty, so for facilities the same level-3
        // rule is applied to the purchasable tile and its level. The same happens when no facility
        // is placed.
        if (!refSpace.IsRoomSpace && strBonusDiffDesc == "")
        {
            if (tileLvNext == 3)
            {
                _bonusIcon.alpha = 1f;
                _labelBonusDiffDesc.alpha = 1f;
                iconName = refSpace.PurchasableFacilTile?.BonusIconName;
                strBonusDiffDesc = refSpace.PurchasableFacilTile.StrBonusDiffDesc;
            }
            else if (refSpace.PurchasableFacilTile != null)
            {
                var tmpObj = TableDataManager.Instance.FindFacilTileData(refSpace.PurchasableFacilTile.UID + (3 - tileLvNext));
                iconName = tmpObj?.bonusIconName;
                strBonusDiffDesc = tmpObj?.strBonusDiffDesc;
                _bonusIcon.alpha = 0.25f;
                _labelBonusDiffDesc.alpha = 0.25f;
            }
        }
        // The bonus label and icon show only when some branch above found bonus text. The key is
        // localized and then converted to rich text for the TMP label.
        if(strBonusDiffDesc != "")
        {
            _labelBonusDiffDesc.gameObject.SetActive(true);
            _labelBonusDiffDesc.text = UITextReplacer.ReplaceToRichText(Localization.Get(strBonusDiffDesc));
            _bonusIcon.spriteName = iconName;
        }
        else
        {
            _labelBonusDiffDesc.gameObject.SetActive(false);
        }
        _gridLevelAndBonus.Reposition();
    }

    /// <summary>
    /// Fills the six stat rows with the current tile's values and the purchasable tile's values as
    /// variations, and sets both stat graphs.
    /// </summary>
    void SetAndShowValues(TileSpace refSpace)
    {
        bool isInPurchaseMode = refSpace.HasPurchasableThisWeek;
        // Room and facility presence are tracked separately; later checks pick the pair that
        // matches IsRoomSpace.
        bool isNotEmptyCurSet = refSpace.CurSetRoomTile != null;
        bool isNotEmtyPurchasable = refSpace.PurchasableRoomTile != null;
        bool isNotEmtyCurSetFacil = refSpace.CurSetFacilTile != null;
        bool isNotEmtyPurchasableFacil = refSpace.PurchasableFacilTile != null;

        for (int i = 0; i < _labelValues.Length; i++)
        {
            // Re-shows each row hidden by ResetContents. Outside purchase mode the variation
            // labels stay hidden because there is nothing to compare.
            _labelValues[i].transform.parent.gameObject.SetActive(true);
            if (!isInPurchaseMode)
            {
                _labelValueVars[i].gameObject.SetActive(false);
            }
        }
        _imgValueIcons[0].spriteName = DICommonResourceNames.SpriteName_GoldIcon;
        if (refSpace.IsRoomSpace)
        {
            // A missing tile gives a zeroed two-byte range so indexing is valid. The presence flag
            // then makes SetLabelValues write "-" instead of "+0".
            byte[] curTileCharges = refSpace.CurSetRoomTile?.ChargeRange ?? new byte[2];
            SetLabelValues(0, isNotEmptyCurSet, curTileCharges[0], curTileCharges[1]);
            byte[] purchaseChargeRanges = refSpace.PurchasableRoomTile?.ChargeRange ?? new byte[2];
            SetLabelValueVars(0, isNotEmtyPurchasable, purchaseChargeRanges[0], purchaseChargeRanges[1]);
        }
        else
        {
            byte[] curTileCharges = refSpace.CurSetFacilTile?.ChargeRange ?? new byte[2];
            SetLabelValues(0, isNotEmtyCurSetFacil, curTileCharges[0], curTileCharges[1]);
            byte[] purchaseChargeRanges = refSpace.PurchasableFacilTile?.ChargeRange ?? new byte[2];
            SetLabelValueVars(0, isNotEmtyPurchasableFacil, purchaseChargeRanges[0], purchaseChargeRanges[1]);
        }

        // Index into the colored fame and doubt icon arrays: 1 for Mounting, 0 for any other camp.
        int campInt = refSpace.CampType == CampType.Mounting ? 1 : 0;
        _imgValueIcons[1].spriteName = DICommonResourceNames.SpriteName_FameIcon_Color[campInt];
        if (refSpace.IsRoomSpace)
        {
            byte[] curTilefames = refSpace.CurSetRoomTile?.FameRange ?? new byte[2];
            SetLabelValues(1, isNotEmptyCurSet, curTilefames[0], curTilefames[1]);
            byte[] purchaseFames = refSpace.PurchasableRoomTile?.FameRange ?? new byte[2];
            SetLabelValueVars(1, isNotEmtyPurchasable, purchaseFames[0], purchaseFames[1]);
        }
        else
        {
            byte[] curTilefames = refSpace.CurSetFacilTile?.FameRange ?? new byte[2];
            SetLabelValues(1, isNotEmtyCurSetFacil, curTilefames[0], curTilefames[1]);
            byte[] purchaseFames = refSpace.PurchasableFacilTile?.FameRange ?? new byte[2];
            SetLabelValueVars(1, isNotEmtyPurchasableFacil, purchaseFames[0], purchaseFames[1]);
        }

        _imgValueIcons[2].spriteName = DICommonResourceNames.SpriteName_DoubtDecreaseIcon_Color[campInt];
        if (refSpace.IsRoomSpace)
        {
            if (refSpace.CurSetRoomTile != null)
            {
                byte[] curTileDoubt = refSpace.CurSetRoomTile.DoubtInfos;
                // The larger doubt value is printed first. For example, DoubtInfos {2, 5, 30}
                // reads "-5 ~ -2 (30%)".
                _labelValues[2].text = string.Format("-{0} ~ -{1} ({2}%)", curTileDoubt[1], curTileDoubt[0], curTileDoubt[2]);
            }
            else
            {
                _labelValues[2].text = "-";
            }
            if (refSpace.PurchasableRoomTile != null)
            {
                byte[] purchaseDoubt = refSpace.PurchasableRoomTile.DoubtInfos;
                _labelValueVars[2].text = string.Format("-{0} ~ -{1} ({2}%)", purchaseDoubt[1], purchaseDoubt[0], purchaseDoubt[2]);
            }
            else
            {
                _labelValueVars[2].text = "";
            }
        }
        else
        {
            // Facilities have no doubt value, so both labels show "-".
            _labelValues[2].text = "-";
            _labelValueVars[2].text = "-";
        }

        if (refSpace.IsRoomSpace)
        {
            byte[] curTileRangeOp = refSpace.CurSetRoomTile?.OperRange ?? new byte[2];
            byte[] curTileRangeSv = refSpace.CurSetRoomTile?.ServRange ?? new byte[2];
            byte[] curTileRangeFd = refSpace.CurSetRoomTile?.FoodRange ?? new byte[2];
            SetLabelValues(3, isNotEmptyCurSet, curTileRangeOp[0], curTileRangeOp[1]);
            SetLabelValues(4, isNotEmptyCurSet, curTileRangeSv[0], curTileRangeSv[1]);
            SetLabelValues(5, isNotEmptyCurSet, curTileRangeFd[0], curTileRangeFd[1]);
            byte[] purchaseRangeOp = refSpace.PurchasableRoomTile?.OperRange ?? new byte[2];
            byte[] purchaseRangeSv = refSpace.PurchasableRoomTile?.ServRange ?? new byte[2];
            byte[] purchaseRangeFd = refSpace.PurchasableRoomTile?.FoodRange ?? new byte[2];
            SetLabelValueVars(3, isNotEmtyPurchasable, purchaseRangeOp[0], purchaseRangeOp[1]);
            SetLabelValueVars(4, isNotEmtyPurchasable, purchaseRangeSv[0], purchaseRangeSv[1]);
            SetLabelValueVars(5, isNotEmtyPurchasable, purchaseRangeFd[0], purchaseRangeFd[1]);
        }
        else
        {
            byte[] curTileRangeOp = refSpace.CurSetFacilTile?.OperRange ?? new byte[2];
            byte[] curTileRangeSv = refSpace.CurSetFacilTile?.ServRange ?? new byte[2];
            byte[] curTileRangeFd = refSpace.CurSetFacilTile?.FoodRange ?? new byte[2];
            SetLabelValues(3, isNotEmtyCurSetFacil, curTileRangeOp[0], curTileRangeOp[1]);
            SetLabelValues(4, isNotEmtyCurSetFacil, curTileRangeSv[0], curTileRangeSv[1]);
            SetLabelValues(5, isNotEmtyCurSetFacil, curTileRangeFd[0], curTileRangeFd[1]);
            byte[] purchaseRangeOp = refSpace.PurchasableFacilTile?.OperRange ?? new byte[2];
            byte[] purchaseRangeSv = refSpace.PurchasableFacilTile?.ServRange ?? new byte[2];
            byte[] purchaseRangeFd = refSpace.PurchasableFacilTile?.FoodRange ?? new byte[2];
            SetLabelValueVars(3, isNotEmtyPurchasableFacil, purchaseRangeOp[0], purchaseRangeOp[1]);
            SetLabelValueVars(4, isNotEmtyPurchasableFacil, purchaseRangeSv[0], purchaseRangeSv[1]);
            SetLabelValueVars(5, isNotEmtyPurchasableFacil, purchaseRangeFd[0], purchaseRangeFd[1]);
        }

        // Since only one kind applies to a space, this acts as a presence check for the current
        // tile of that kind; with none, the graph is set empty.
        if (isNotEmptyCurSet || isNotEmtyCurSetFacil)
        {
            if (refSpace.IsRoomSpace)
            {
                _statGraphCur.SetGraph(refSpace.CurSetRoomTile);
            }
            else
            {
                _statGraphCur.SetGraph(refSpace.CurSetFacilTile);
            }
        }
        else
        {
            _statGraphCur.SetEmpty();
        }

        if (isNotEmtyPurchasable || isNotEmtyPurchasableFacil)
        {
            if (refSpace.IsRoomSpace)
            {
                _statGraphNext.SetGraph(refSpace.PurchasableRoomTile);
            }
            else
            {
                _statGraphNext.SetGraph(refSpace.PurchasableFacilTile);
            }
        }
        else
        {
            _statGraphNext.SetEmpty();
        }

        // prevent blinking same value contains when it is purchase mode.
        if (isInPurchaseMode)
        {
            // Each variation stays visible only when it differs from the current value and the
            // current label is non-empty. A current "+3" against a next "+3" hides the variation.
            for (int i = 0; i < _labelValueVars.Length; i++)
            {
                _labelValueVars[i].gameObject.SetActive((_labelValueVars[i].text != _labelValues[i].text) && (_labelValues[i].text != ""));
            }
        }
    }

    /// <summary>
    /// Writes one current-value label. When isNotUse is false the row shows "-". Equal bounds print
    /// one number (4 and 4 gives "+4"), and different bounds print a range (2 and 6 gives "+2 ~
    /// +6").
    /// </summary>
    void SetLabelValues(int labelIndex, bool isNotUse, byte minValue = 0, byte maxValue = 0)
    {
        if (!isNotUse)
        {
            _labelValues[labelIndex].text = "-";
            return;
        }
        if (minValue == maxValue)
        {
            _labelValues[labelIndex].text = string.Format("+{0}", minValue);
        }
        else
        {
            _labelValues[labelIndex].text = string.Format("+{0} ~ +{1}", minValue, maxValue);
        }
    }

    /// <summary>
    /// Same formatting as SetLabelValues, written to the variation label of the row.
    /// </summary>
    void SetLabelValueVars(int labelIndex, bool isNotUse, byte minValue = 0, byte maxValue = 0)
    {
        if (!isNotUse)
        {
            _labelValueVars[labelIndex].text = "";
        }
        if (minValue == maxValue)
        {
            _labelValueVars[labelIndex].text = string.Format("+{0}", minValue);
        }
        else
        {
            _labelValueVars[labelIndex].text = string.Format("+{0} ~ +{1}", minValue, maxValue);
        }
    }

    /// <summary>
    /// Builds the happening card list for a tile name and camp from a packed string supplied by
    /// InnTileManager. An empty or null string hides all cards.
    /// </summary>
    void ShowHpnInfos(string selectedTileName, CampType camp)
    {
        // init && bind
        HappeningCaseData[] tmpObjs;
        int[] tmpKeys;
        string hpnInfosLow = InnTileManager.Instance.GetHpnCaseDataInfosAtTiles(selectedTileName, camp);
        if (string.IsNullOrEmpty(hpnInfosLow))
        {
            DisableHpnList();
            return;
        }
        else
        {
            var tmpInfos = DecodingHpnCaseDataLowInfos(hpnInfosLow);
            tmpObjs = new HappeningCaseData[tmpInfos.Count];
            tmpKeys = new int[tmpInfos.Count];
            // One key list indexes both arrays, so each looked-up HappeningCaseData stays paired
            // with its parsed number.
            var tmpList = tmpInfos.Keys.ToList();
            for (int i = 0; i < tmpList.Count; i++)
            {
                tmpObjs[i] = TableDataManager.Instance.FindHappeningCaseData(tmpList[i]);
                tmpKeys[i] = tmpInfos[tmpList[i]];
            }
        }
        for (int i = 0; i < _arrayHpnCards.Length; i++)
        {
            // Entries beyond the card pool's length are not shown; unused cards are hidden.
            if (i < tmpObjs.Length)
            {
                _arrayHpnCards[i].gameObject.SetActive(true);
                _arrayHpnCards[i].Init(tmpObjs[i], tmpKeys[i], camp);
                // Cards show state 3 for a tile reported as just opened and state 0 otherwise.
                if (InnTileManager.Instance.IsJustOpened(selectedTileName))
                    _arrayHpnCards[i].SetState(3);
                else
                    _arrayHpnCards[i].SetState(0);
            }
            else
            {
                _arrayHpnCards[i].gameObject.SetActive(false);
            }
        }
        // Repositioned after toggling cards so the grid packs only active ones.
        _gridHpnCards.Reposition();

        // Local Func
        Dictionary<string, int> DecodingHpnCaseDataLowInfos(string lowData)
        {
            Dictionary<string, int> result = new Dictionary<string, int>();
            // Entries are split on SeparatorChar, and each entry is split into a key and an
            // integer on SeparatorForHpnAtFacil. Dictionary.Add throws on a repeated key, and
            // int.Parse throws when the number part is not an integer.
            foreach (string str in lowData.Split(DIConstants.SeparatorChar))
            {
                string[] tmp = str.Split(DIConstants.SeparatorForHpnAtFacil);
                result.Add(tmp[0], int.Parse(tmp[1]));
            }

            return result;
        }
    }

    /// <summary>
    /// Hides the stat rows, variation labels and second tile card, and puts the happening cards in
    /// state 0, so stale data from the previous space does not remain.
    /// </summary>
    void ResetContents()
    {
        foreach(var i in _imgValueIcons)
        {
            i.transform.parent.gameObject.SetActive(false);
        }
        foreach (var j in _labelValues)
        {
            j.transform.parent.gameObject.SetActive(false);
        }
        foreach (var j in _labelValueVars)
        {
            j.gameObject.SetActive(false);
        }
        foreach (var i in _arrayHpnCards)
        {
            i.SetState(0);
        }
        _tileCards[1].gameObject.SetActive(false);

        _refSpace = null;
    }

    /// <summary>
    /// Redraws the panel for the space already shown. It does nothing if Show has never run. The
    /// flag does not change what is drawn.
    /// </summary>
    public void RefreshInfoAfterTrade(bool isPurchased)
    {
        if(_refSpace == null)
        {
            return;
        }

        // Show resets and reassigns _refSpace, so passing the stored reference is enough.
        this.Show(_refSpace);
    }

    void RefreshTween()
    {
        // Restarts the tooltip tween when the component exists. Show calls it last, after content
        // and layout are final.
        TweenRestartOnEnable tweenObj = tooltipRoot.GetComponent<TweenRestartOnEnable>();
        if (tweenObj != null)
        {
            tweenObj.Play(true);
        }
    }

    void ShowConditionInfos(CampType camp, FameTier fameTier, int[] abilLVs)
    {
        _imgFameCondition.spriteName = DICommonResourceNames.GetSpriteFameTierIconName(fameTier, camp);
        for (int i = 0; i < _imgAbilConditions.Length; i++)
        {
            // A required level of 0 means no requirement, and that icon is hidden.
            if (abilLVs[i] == 0)
            {
                _imgAbilConditions[i].gameObject.SetActive(false);
            }
            else
            {
                _imgAbilConditions[i].gameObject.SetActive(true);
                _labelAbilConditions[i].text = string.Format("Lv.{0}", abilLVs[i]);
            }
        }
        _tableCondition.Reposition();
    }

    void ShowCostInfos(CampType camp, int costCampToken, int costGoldToken)
    {
        _imgCostCampToken.spriteName = camp == CampType.Mounting ? "h_token_mou" : "h_token_sea";
        _labelCostCampToken.text = costCampToken.ToString();
        // The gold token cost is shown only when it is non-zero; the camp token cost is always
        // written.
        _labelCostAllToken.transform.parent.gameObject.SetActive(costGoldToken == 0 ? false : true);
        _labelCostAllToken.text = costGoldToken.ToString();
    }

    /// <summary>
    /// True only when a purchasable tile of the space's kind exists and every fame, ability and
    /// token check in InnTileManager passes. It stops at the first failing check.
    /// </summary>
    bool CheckExpandable(TileSpace refSpace)
    {
        if (refSpace.IsRoomSpace)
        {
            var tmpRoom = refSpace.PurchasableRoomTile;
            if (tmpRoom == null) return false;
            if (!InnTileManager.Instance.HasEnoughFameTierToBuy(tmpRoom)) return false;
            if (!InnTileManager.Instance.HasEnoughAbilOperLvToBuy(tmpRoom)) return false;
            if (!InnTileManager.Instance.HasEnoughAbilServLvToBuy(tmpRoom)) return false;
            if (!InnTileManager.Instance.HasEnoughAbilFoodLvToBuy(tmpRoom)) return false;
            if (!InnTileManager.Instance.HasEnoughCampTokenToBuy(tmpRoom) || !InnTileManager.Instance.HasEnoughAllTokenToBuy(tmpRoom)) return false;
        }
        else
        {
            var tmpFacil = refSpace.PurchasableFacilTile;
            if (tmpFacil == null) return false;
            if (!InnTileManager.Instance.HasEnoughFameTierToBuy(tmpFacil)) return false;
            if (!InnTileManager.Instance.HasEnoughAbilOperLvToBuy(tmpFacil)) return false;
            if (!InnTileManager.Instance.HasEnoughAbilServLvToBuy(tmpFacil)) return false;
            if (!InnTileManager.Instance.HasEnoughAbilFoodLvToBuy(tmpFacil)) return false;
            if (!InnTileManager.Instance.HasEnoughCampTokenToBuy(tmpFacil) || !InnTileManager.Instance.HasEnoughAllTokenToBuy(tmpFacil)) return false;
        }

        return true;
    }

    void SetConditionLabelsColor(RoomTile refRoomTile)
    {
        // Dark brown marks a met condition and red an unmet one. Ability indices 0, 1 and 2 are
        // oper, serv and food.
        _labelCostCampToken.color = (InnTileManager.Instance.HasEnoughCampTokenToBuy(refRoomTile)) ? UIColor.DarkBrown : UIColor.Red;
        _labelCostAllToken.color = (InnTileManager.Instance.HasEnoughAllTokenToBuy(refRoomTile)) ? UIColor.DarkBrown : UIColor.Red;
        _labelAbilConditions[0].color = (InnTileManager.Instance.HasEnoughAbilOperLvToBuy(refRoomTile)) ? UIColor.DarkBrown : UIColor.Red;
        _labelAbilConditions[1].color = (InnTileManager.Instance.HasEnoughAbilServLvToBuy(refRoomTile)) ? UIColor.DarkBrown : UIColor.Red;
        _labelAbilConditions[2].color = (InnTileManager.Instance.HasEnoughAbilFoodLvToBuy(refRoomTile)) ? UIColor.DarkBrown : UIColor.Red;
    }

    void SetConditionLabelsColor(FacilTile refFacilTile)
    {
        _labelCostCampToken.color = (InnTileManager.Instance.HasEnoughCampTokenToBuy(refFacilTile)) ? UIColor.DarkBrown : UIColor.Red;
        _labelCostAllToken.color = (InnTileManager.Instance.HasEnoughAllTokenToBuy(refFacilTile)) ? UIColor.DarkBrown : UIColor.Red;
        _labelAbilConditions[0].color = (InnTileManager.Instance.HasEnoughAbilOperLvToBuy(refFacilTile)) ? UIColor.DarkBrown : UIColor.Red;
        _labelAbilConditions[1].color = (InnTileManager.Instance.HasEnoughAbilServLvToBuy(refFacilTile)) ? UIColor.DarkBrown : UIColor.Red;
        _labelAbilConditions[2].color = (InnTileManager.Instance.HasEnoughAbilFoodLvToBuy(refFacilTile)) ? UIColor.DarkBrown : UIColor.Red;
    }

    /// <summary>
    /// Both buttons are always active. Expand is enabled only when something is purchasable this
    /// week and CheckExpandable passes; refund follows IsRefundable. Cost info is visible only with
    /// a purchase available.
    /// </summary>
    void SetupBuySellBtnsInfo(TileSpace refTileSpace)
    {
        bool isExpandable = refTileSpace.HasPurchasableThisWeek;
        bool isRefundable = refTileSpace.IsRefundable;

        _costInfoObj.SetActive(isExpandable);
        _btnExpand.gameObject.SetActive(true);
        _btnExpand.isEnabled = (isExpandable) ? CheckExpandable(refTileSpace) : false;
        _labelExpandBtn.text = Localization.Get("STRSYS_UI_INNBOARD_PURCHASE_BTN_DOEXPAND");

        _btnRefund.gameObject.SetActive(true);
        _btnRefund.isEnabled = isRefundable;
    }

    void DisableHpnList()
    {
        for (int i = 0; i < _arrayHpnCards.Length; i++)
        {
            _arrayHpnCards[i].gameObject.SetActive(false);
        }
        _gridHpnCards.Reposition();
    }

    /// <summary>
    /// True only when the expand button is both active and enabled, which reflects the last Show.
    /// </summary>
    public bool IsAvailableToExpand
    {
        get
        {
            if (_btnExpand.gameObject.activeSelf && _btnExpand.isEnabled)
            {
                return true;
            }
            return false;
        }
    }

    public bool IsAvailableToRefund
    {
        get
        {
            if (_btnRefund.gameObject.activeSelf && _btnRefund.isEnabled)
            {
                return true;
            }
            return false;
        }
    }

    /// <summary>
    /// Guards run in order: a space must be shown, it must have a purchase this week, and it must
    /// not be restricted by a story event. Only token affordability is rechecked here, with a toast
    /// when it fails. After buying, the lobby refreshes the board for the tile's camp with true.
    /// </summary>
    public void ClickExpandButton()
    {
        if (_refSpace == null)
        {
            Debug.Log("Error - _refSpace null");
            return;
        }
        if (_refSpace?.HasPurchasableThisWeek == false)
        {
            Debug.Log("Error - Can not Purchase");
            return;
        }
        if (_refSpace?.HasRestrictByStoryEvent == true)
        {
            Debug.Log("Not Valid for Event");
            return;
        }

        if (_refSpace?.IsRoomSpace == true)
        {
            // Room and facility paths differ only in which purchasable tile they read and pass on.
            RoomTile purchasable = _refSpace.PurchasableRoomTile;
            if (purchasable == null)
            {
                Debug.Log("Error - Has No PurchasableRoom");
                return;
            }

            if (!InnTileManager.Instance.HasEnoughCampTokenToBuy(purchasable) || !InnTileManager.Instance.HasEnoughAllTokenToBuy(purchasable))
            {
                CommonToastMsg.Show(ToastMsgType.Default, Localization.Get("STRSYS_UI_TOASTMSG_ROOMBOARD_ERROR_COST"));
                return;
            }
            InnTileManager.Instance.BuyFacilityTileInHand(purchasable);
            InnLobbyView.Instance.manageInn.RefreshBoardInfAfterTrade(purchasable.BelongingCamp, true);
        }
        else
        {
            FacilTile purchasable = _refSpace.PurchasableFacilTile;
            if (purchasable == null)
            {
                Debug.Log("Error - Has No PurchasableFacil");
                return;
            }

            if (!InnTileManager.Instance.HasEnoughCampTokenToBuy(purchasable) || !InnTileManager.Instance.HasEnoughAllTokenToBuy(purchasable))
            {
                CommonToastMsg.Show(ToastMsgType.Default, Localization.Get("STRSYS_UI_TOASTMSG_ROOMBOARD_ERROR_COST"));
                return;
            }
            InnTileManager.Instance.BuyFacilityTileInHand(purchasable);
            InnLobbyView.Instance.manageInn.RefreshBoardInfAfterTrade(purchasable.BelongingCamp, true);
        }
    }

    /// <summary>
    /// Refunds the tile currently placed on the shown space. The lobby refreshes the board for the
    /// tile's camp with false, and a refund sound plays.
    /// </summary>
    public void ClickRefundButton()
    {
        if (_refSpace == null)
        {
            Debug.Log("Error - _refSpace null");
            return;
        }
        if (_refSpace?.IsRefundable == false)
        {
            Debug.Log("Error - Can not Refundable");
            return;
        }

        // Each branch uses PossibleCamp of the current tile, where the expand path uses
        // BelongingCamp of the purchasable tile.
        if (_refSpace?.IsRoomSpace == true)
        {
            RoomTile refundTarget = _refSpace.CurSetRoomTile;
            if(refundTarget == null)
            {
                Debug.Log("Error - Has No CurSetRoom");
                return;
            }
            InnTileManager.Instance.RefundFacilityTileInHand(refundTarget);
            InnLobbyView.Instance.manageInn.RefreshBoardInfAfterTrade(refundTarget.PossibleCamp, false);
            SoundManager.Instance.PlaySoundByName("sfx_tile_refund", 0f);
        }
        else
        {
            FacilTile refundTarget = _refSpace.CurSetFacilTile;
            if (refundTarget == null)
            {
                Debug.Log("Error - Has No CurSetFacil");
                return;
            }
            InnTileManager.Instance.RefundFacilityTileInHand(refundTarget);
            InnLobbyView.Instance.manageInn.RefreshBoardInfAfterTrade(refundTarget.PossibleCamp, false);
            SoundManager.Instance.PlaySoundByName("sfx_tile_refund", 0f);
        }
    }
}
