/*
 * Draws one inn board tile from a TileSpace and sends presses on it to the inn management view.
 * Init picks a TileUIState from the space: reset when all locked, Normal for an empty space with
 * an offer, Upgradable, or Using. It applies that state through SetStateForUI, then one of the two
 * SetTileInfo overloads fills the name, charge, capacity or fame, the token price tag and any
 * unmet purchase conditions. UpdateConditionInfos and OnPress later read the stored state and
 * space, so both must be set before the tile info is drawn. Callers and NGUI input events drive
 * selection, focus, hover and the expand effect separately.
 */
using UnityEngine;

/// <summary>
/// Handles a tile UI in UIManageInn.
/// </summary>
public class UIBoardTile : MonoBehaviour
{
    #region Inspector
    //UIBoardTile Common
    [SerializeField] private UILabel _tileName;
    [SerializeField] private UISprite _tileImage;
    [SerializeField] private UISprite _tileTitleBg;
    [SerializeField] private UISprite _categoryIcon;
    [SerializeField] private UILabel _gold;
    [SerializeField] private UILabel _capacity;
    [SerializeField] private UISprite _majorFameIcon;
    [SerializeField] private UILabel _fame;
    //UIBoardTile Purchasable(Upgradable)
    [SerializeField] private GameObject _priceTagObj;
    [SerializeField] private GameObject tileInfoUIObj;
    /// <summary>
    /// Index 0 is the camp-token price and index 1 the gold-token price; _priceIcon uses the same
    /// two indices.
    /// </summary>
    [SerializeField] private UILabel[] _price;
    [SerializeField] private UISprite[] _priceIcon;
    [SerializeField] private UIGrid _priceGrid;
    [SerializeField] private UISprite _imgPriceTagBg;
    /// <summary>
    /// Slot 0 shows a missing fame tier; slots 1 and 2 hold at most two missing-ability icons,
    /// filled in order.
    /// </summary>
    [SerializeField] private UISprite[] _conditionIcons;
    [SerializeField] private UITable _conditionTable;
    //UIBoardTile StateControl
    [SerializeField] private UISprite _tileBg;
    [SerializeField] private UISprite _tileLvl;
    [SerializeField] private GameObject _tileObject;
    [SerializeField] private GameObject _objSelected;
    [SerializeField] private UIStateControl _tileUIState;
    #endregion Inspector

    // inspector
    [SerializeField] private int _posIndex;

    // Cached
    private bool _isSelected;
    /// <summary>
    /// True only when the space has an offer this week and InnTileManager's except-tokens check
    /// fails for it; false whenever there is no offer. It decides both whether the price tag is
    /// drawn and whether conditions are listed.
    /// </summary>
    private bool _isCannotBuyNowExceptToken = false;
    /// <summary>
    /// Last state applied by SetStateForUI, except Hide, which returns before storing it.
    /// </summary>
    private TileUIState _tileState = TileUIState.None;
    /// <summary>
    /// Null after ResetTile, HideForClosedTile or an all-locked Init, which makes OnPress and
    /// UpdateConditionInfos do nothing.
    /// </summary>
    private TileSpace _refSpace;

    #region Properties
    public TileSpace RefSpace => _refSpace;
    public bool IsSelected => _isSelected;
    public int PosIndex => _posIndex;
    #endregion Properties

    /// <summary>
    /// The affordability flag is computed first because the Upgradable branch below and both
    /// SetTileInfo overloads read it. A space whose offer fails the check falls through to Using
    /// and shows its current tile instead of the offer.
    /// </summary>
    public void Init(TileSpace refSpace)
    {
        // Check Can buy current tile using only gold.
        if (refSpace.HasPurchasableThisWeek)
        {
            // Room spaces are checked against the offered room tile and all other spaces against
            // the offered facility tile; the same split recurs everywhere below.
            if (refSpace.IsRoomSpace)
                _isCannotBuyNowExceptToken = !InnTileManager.Instance.CheckEnoughToBuyExceptTokens(refSpace.PurchasableRoomTile);
            else
                _isCannotBuyNowExceptToken = !InnTileManager.Instance.CheckEnoughToBuyExceptTokens(refSpace.PurchasableFacilTile);
        }
        else
            _isCannotBuyNowExceptToken = false;

        // Locked spaces clear the stored space and go to None, so the tile shows the empty
        // background and ignores presses.
        if (refSpace.IsAllLocked)
        {
            ResetTile();
            return;
        }

        // Now is empty or has a purchasable tile
        if (!refSpace.HasCurInnTile && refSpace.HasPurchasableThisWeek)
        {
            // _refSpace and the state are set before SetTileInfo because it reads _refSpace for
            // the offer and level, and UpdateConditionInfos reads _tileState.
            _refSpace = refSpace;
            SetStateForUI(TileUIState.Normal);
            if (refSpace.IsRoomSpace)
                SetTileInfo(refSpace.PurchasableRoomTile);
            else
                SetTileInfo(refSpace.PurchasableFacilTile);
            return;
        }

        // Now has tile and has upgradable tile
        _refSpace = refSpace;
        // Reached only when the space has a current tile or no offer. An offer that passes the
        // check upgrades the tile, and its price is shown.
        if (!_isCannotBuyNowExceptToken && refSpace.HasPurchasableThisWeek)
        {
            SetStateForUI(TileUIState.Upgradable);
            if (refSpace.IsRoomSpace)
                SetTileInfo(refSpace.PurchasableRoomTile);
            else
                SetTileInfo(refSpace.PurchasableFacilTile);
            return;
        }

        // Else Normal tile (No upgradable tile or cannot buy)
        SetStateForUI(TileUIState.Using);
        if (refSpace.IsRoomSpace)
            SetTileInfo(refSpace.CurSetRoomTile);
        else
            SetTileInfo(refSpace.CurSetFacilTile);
    }

    /// <summary>
    /// Fills the tile for a room: charge and capacity come from the room's table row, and the fame
    /// label is hidden. The price tag appears under the same condition that selected Upgradable.
    /// </summary>
    private void SetTileInfo(RoomTile roomTile)
    {
        RoomTileData td = TableDataManager.Instance.FindRoomTileData(roomTile.UName);
        string tileImgName = td.tileImgName;

        _tileName.text = roomTile.L10N_Name;
        _gold.text = td.orgCharge.ToString();
        _capacity.text = td.capacity.ToString();

        // Show this tile when it can be purchased.
        _fame.gameObject.SetActive(false);
        _capacity.gameObject.SetActive(true);

        // The price tag is drawn only when the offer exists and passes the except-tokens check,
        // matching the Upgradable case in Init.
        if (!_isCannotBuyNowExceptToken && _refSpace.HasPurchasableThisWeek)
        {
            _priceTagObj.SetActive(true);
            _price[0].text = roomTile.CostCampToken.ToString();
            // MOUNTAIN offers get the mountain token icon; every other camp gets the sea icon.
            _priceIcon[0].spriteName = (roomTile.PossibleCamp == CampType.MOUNTAIN) ? "h_token_mou" : "h_token_sea";
            // A zero gold-token cost hides the second price icon. A nonzero one turns red unless
            // InnTileManager reports enough of every token.
            if (roomTile.CostGoldToken != 0)
            {
                _priceIcon[1].gameObject.SetActive(true);
                _price[1].text = roomTile.CostGoldToken.ToString();
                _price[1].color = InnTileManager.Instance.HasEnoughAllTokenToBuy(roomTile) ? UIColor.DarkBrown : UIColor.Red;
            }
            else
                _priceIcon[1].gameObject.SetActive(false);

            // SEASIDE offers compare against sea tokens and every other camp against mountain
            // tokens.
            int curToken = roomTile.PossibleCamp == CampType.SEASIDE
                ? LobbyManager.Instance.InnStatus.CurTokenSea
                : LobbyManager.Instance.InnStatus.CurTokenMou;

            // Example: a camp-token cost of 5 with 3 held turns the label DarkRed, while a cost of
            // 3 with 3 held stays DarkBrown.
            if (roomTile.CostCampToken > curToken)
                _price[0].color = UIColor.DarkRed;
            else
                _price[0].color = UIColor.DarkBrown;

            // Runs after the gold row is shown or hidden, so the grid and tag width match the
            // visible entries.
            UpdateTagGrid();
        }
        else
            _priceTagObj.SetActive(false);

        // Runs for every tile state; the method itself decides whether the condition table is
        // shown.
        UpdateConditionInfos();

        // Update tile image
        if (_tileImage != null)
        {
            _tileImage.spriteName = tileImgName;
            _tileTitleBg.color = UIColor.Brown500;
        }

        // Update tile level image
        var (_, lvl) = _refSpace.GetTierAndLevelOfSet;
        // Room and facility tiles share the facility level sprite set; a level of 3 gives
        // "faciltile_lvl3".
        _tileLvl.spriteName = string.Format("faciltile_lvl{0}", lvl);
        _categoryIcon.spriteName = "common_icon_bed";
    }

    /// <summary>
    /// Mirrors the room overload, but shows fame instead of capacity, uses a different title colour
    /// and takes the category icon from the facility's table row.
    /// </summary>
    private void SetTileInfo(FacilTile facilTile)
    {
        FacilTileData td = TableDataManager.Instance.FindFacilTileData(facilTile.UName);
        string tileImgName = td.tileImgName;

        _tileName.text = facilTile.L10N_Name;
        _gold.text = td.orgCharge.ToString();
        _majorFameIcon.spriteName = "icon_fame_a";
        _fame.text = td.orgFame.ToString();

        // Show this tile when it can be purchased.
        _fame.gameObject.SetActive(true);
        _capacity.gameObject.SetActive(false);

        if (!_isCannotBuyNowExceptToken && _refSpace.HasPurchasableThisWeek)
        {
            _priceTagObj.SetActive(true);
            _price[0].text = facilTile.CostCampToken.ToString();
            _priceIcon[0].spriteName = (facilTile.PossibleCamp == CampType.MOUNTAIN) ? "h_token_mou" : "h_token_sea";
            if (facilTile.CostGoldToken != 0)
            {
                _priceIcon[1].gameObject.SetActive(true);
                _price[1].text = facilTile.CostGoldToken.ToString();
                _price[1].color = InnTileManager.Instance.HasEnoughAllTokenToBuy(facilTile) ? UIColor.DarkBrown : UIColor.Red;
            }
            else
                _priceIcon[1].gameObject.SetActive(false);

            int curToken = facilTile.PossibleCamp == CampType.SEASIDE
                ? LobbyManager.Instance.InnStatus.CurTokenSea
                : LobbyManager.Instance.InnStatus.CurTokenMou;

            if (facilTile.CostCampToken > curToken)
                _price[0].color = UIColor.DarkRed;
            else
                _price[0].color = UIColor.DarkBrown;

            UpdateTagGrid();
        }
        else
            _priceTagObj.SetActive(false);

        UpdateConditionInfos();

        // Update tile image
        if (_tileImage != null)
        {
            _tileImage.spriteName = tileImgName;
            _tileTitleBg.color = UIColor.SecondaryDark;
        }

        //Update tile level image
        var (_, lvl) = _refSpace.GetTierAndLevelOfSet;
        _tileLvl.spriteName = string.Format("faciltile_lvl{0}", lvl);
        // The icon name is the table's iconImgName with "icon_" in front.
        _categoryIcon.spriteName = "icon_" + td.iconImgName;
    }

    /// <summary>
    /// Used for locked spaces: no stored space and the None state, so the button is disabled and
    /// the price tag hidden.
    /// </summary>
    public void ResetTile()
    {
        _refSpace = null;
        SetStateForUI(TileUIState.None);
    }

    /// <summary>
    /// Unlike ResetTile, this deactivates the whole tile GameObject.
    /// </summary>
    public void HideForClosedTile()
    {
        _refSpace = null;
        SetStateForUI(TileUIState.Hide);
    }

    /// <summary>
    /// Hide only deactivates the GameObject and returns, so _tileState and the UIStateControl keep
    /// their previous state. Every other state reactivates the object first.
    /// </summary>
    private void SetStateForUI(TileUIState state)
    {
        if (state == TileUIState.Hide)
        {
            transform.gameObject.SetActive(false);
            return;
        }

        transform.gameObject.SetActive(true);
        var button = GetComponent<UIButton>();
        // Normal, Upgradable and Using set the same background and enable the button; they differ
        // only through the UIStateControl state named after the enum value.
        switch (state)
        {
            case TileUIState.Normal:
                _tileObject.SetActive(true);
                _tileBg.spriteName = "common_box_s_bg";
                _tileBg.color = UIColor.Brown;
                if (button != null) button.isEnabled = true;
                break;

            case TileUIState.Upgradable:
                _tileObject.SetActive(true);
                _tileBg.spriteName = "common_box_s_bg";
                _tileBg.color = UIColor.Brown;
                if (button != null) button.isEnabled = true;
                break;

            case TileUIState.Using:
                _tileBg.spriteName = "common_box_s_bg";
                _tileObject.SetActive(true);
                _tileBg.color = UIColor.Brown;
                if (button != null) button.isEnabled = true;
                break;

            // Empty-looking tile: the content object and price tag are hidden, the background
            // switches to the empty sprite, and the button is disabled.
            case TileUIState.None:
            case TileUIState.Hide:
                _tileObject.SetActive(false);
                _tileBg.spriteName = "faciltile_empty_bg";
                _tileBg.color = UIColor.White;
                _priceTagObj.SetActive(false);
                if (button != null) button.isEnabled = false;
                break;
        }
        _tileState = state;
        // The UIStateControl is keyed by the enum's name, so its state names must match the
        // TileUIState member names.
        _tileUIState.SetState(state.ToString());
    }

    #region Condition Infos
    /// <summary>
    /// Conditions are listed only for Normal or Using tiles whose offer fails the except-tokens
    /// check. Upgradable tiles never show them, because Init gives that state only when the check
    /// passes.
    /// </summary>
    private void UpdateConditionInfos()
    {
        if (_refSpace == null)
        {
            _conditionTable.gameObject.SetActive(false);
            return;
        }

        bool showConditions = ((_tileState == TileUIState.Normal || _tileState == TileUIState.Using) && _isCannotBuyNowExceptToken);
        if (!showConditions)
        {
            _conditionTable.gameObject.SetActive(false);
            return;
        }

        // Fame tier check
        bool requiresFameTier;

        // abil check, Operation, Service, Food
        bool[] requiresAbils = new bool[3];
        FameTier requiredFameTier;

        // Each flag is true when InnTileManager reports the requirement as not met; the required
        // fame tier is read even when it is met.
        if (_refSpace.IsRoomSpace)
        {
            requiresFameTier = !InnTileManager.Instance.HasEnoughFameTierToBuy(_refSpace.PurchasableRoomTile);
            requiresAbils[0] = !(InnTileManager.Instance.HasEnoughAbilOperLvToBuy(_refSpace.PurchasableRoomTile));
            requiresAbils[1] = !(InnTileManager.Instance.HasEnoughAbilServLvToBuy(_refSpace.PurchasableRoomTile));
            requiresAbils[2] = !(InnTileManager.Instance.HasEnoughAbilFoodLvToBuy(_refSpace.PurchasableRoomTile));
            requiredFameTier = _refSpace.PurchasableRoomTile.NeedFameTier;
        }
        else
        {
            requiresFameTier = !InnTileManager.Instance.HasEnoughFameTierToBuy(_refSpace.PurchasableFacilTile);
            requiresAbils[0] = !(InnTileManager.Instance.HasEnoughAbilOperLvToBuy(_refSpace.PurchasableFacilTile));
            requiresAbils[1] = !(InnTileManager.Instance.HasEnoughAbilServLvToBuy(_refSpace.PurchasableFacilTile));
            requiresAbils[2] = !(InnTileManager.Instance.HasEnoughAbilFoodLvToBuy(_refSpace.PurchasableFacilTile));
            requiredFameTier = _refSpace.PurchasableFacilTile.NeedFameTier;
        }

        // The fame icon depends on both the required tier and the space's camp; its sprite is only
        // updated when it will be shown.
        if (requiresFameTier)
            _conditionIcons[0].spriteName = DICommonResourceNames.GetSpriteFameTierIconName(requiredFameTier, _refSpace.CampType);
        _conditionIcons[0].gameObject.SetActive(requiresFameTier);

        _conditionIcons[1].gameObject.SetActive(false);
        _conditionIcons[2].gameObject.SetActive(false);
        // Missing abilities fill slots 1 and 2 in the order operation, service, food. Example:
        // missing service and food puts service in slot 1 and food in slot 2. If all three are
        // missing, food is not shown.
        int minIndex = 1;
        for (int i = 0; i < 3; i++)
        {
            if (minIndex > 2) break;
            if (requiresAbils[i])
            {
                _conditionIcons[minIndex].spriteName = DICommonResourceNames.ExpIconName[i];
                _conditionIcons[minIndex].gameObject.SetActive(true);
                minIndex++;
            }
        }

        _conditionTable.gameObject.SetActive(true);
        // Repositions after the icons are toggled so hidden slots leave no gaps.
        _conditionTable.Reposition();
    }
    #endregion Condition Infos

    /// <summary>
    /// Sizes the price tag background to the grid. For example, 2 children with a cell width of 40
    /// give 2 * 40 + 10 = 90.
    /// </summary>
    private void UpdateTagGrid()
    {
        _priceGrid.Reposition();
        _imgPriceTagBg.width = (_priceGrid.GetChildList().Count * (int)_priceGrid.cellWidth) + 10;
    }

    /// <summary>
    /// Spawns the expand effect as a child at the tile's origin with unit scale, and passes the
    /// title background width to the effect.
    /// </summary>
    public void ShowExpandEffect()
    {
        var effect = UILoader.SpawnByPath("Prefabs/Effects/VfxTileExpand");
        effect.transform.SetParent(transform);
        effect.transform.localPosition = Vector3.zero;
        effect.transform.localScale = Vector3.one;
        effect.GetComponent<TileExpandEffect>().Play(_tileTitleBg.width);
    }

    public void SelectTile(bool beSelected)
    {
        _isSelected = beSelected;
        _objSelected.SetActive(beSelected);
    }

    /// <summary>
    /// Requires a UIKeyNavigationToClick on this GameObject. Focus shows the info UI and enables
    /// key navigation; unfocus turns both off.
    /// </summary>
    public void SetFocus(bool isFocus)
    {
        var keyNav = GetComponent<UIKeyNavigationToClick>();
        if (isFocus)
        {
            tileInfoUIObj.SetActive(true);

            keyNav.enabled = true;
        }
        else
        {
            tileInfoUIObj.SetActive(false);

            keyNav.enabled = false;
        }
    }

    void OnPress(bool isPressed)
    {
        if (isPressed)
        {
            // Presses on reset or empty tiles are ignored; otherwise the stored space is passed to
            // the inn management view for selection and detail.
            if (_refSpace == null || _tileState == TileUIState.None)
            {
                return;
            }
            InnLobbyView.Instance.manageInn.SelectTileAndShowDetail(_refSpace);
        }
    }

    /// <summary>
    /// The title background is visible only while the pointer is over the tile.
    /// </summary>
    void OnHover(bool isOver)
    {
        if (isOver)
        {
            _tileTitleBg.gameObject.SetActive(true);
        }
        else
        {
            _tileTitleBg.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Hides the title background so a tile disabled while hovered does not reappear showing it.
    /// </summary>
    private void OnDisable()
    {
        _tileTitleBg.gameObject.SetActive(false);
    }
}
