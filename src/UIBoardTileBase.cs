/*
 * Displays one board tile, either a room or a facility, with its name, title background colour,
 * sound-effect name and, for rooms, a row of capacity thumbnails. Init stores the tile and a
 * today-log flag. UpdateTileInfo later re-reads the stored tile: it refreshes room capacity and,
 * when the flag is set, spawns the characters that visited in the previous period. Spawned
 * visitors are kept in a list and destroyed by ResetAllVisitorCharacters, which also runs on
 * disable in today-log mode. Awake must run before any capacity refresh, because it captures the
 * thumbnail scale that the refresh tweens back to.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIBoardTileBase : MonoBehaviour
{
    [SerializeField] private UILabel _tileName;
    [SerializeField] private UISprite _tileTitleBg;
    [SerializeField] private UISprite _tileImage;
    [SerializeField] private UISprite _tileBg;

    /// <summary>
    /// One thumbnail per seat slot; Awake reads element 0, so the list must not be empty.
    /// </summary>
    [SerializeField] private List<UICharacterThumb> _capacityThumbs;
    [SerializeField] private UIGrid _capacityGrid;
    [SerializeField] private UISprite _capacityBg;

    /// <summary>
    /// _spineRange holds two end markers that visitors are placed between; _spinePosition is
    /// indexed by each visitor's order in the list.
    /// </summary>
    [SerializeField] private GameObject[] _spinePosition;
    [SerializeField] private GameObject[] _spineRange;

    /// <summary>
    /// Set by Init; it gates visitor spawning in UpdateTileInfo and visitor cleanup in OnDisable.
    /// </summary>
    private bool _isOnTodayLog = false;
    private List<CharacterForTodayLog> _charsVisitor = new List<CharacterForTodayLog>();

    /// <summary>
    /// Holds either a RoomTile or a FacilTile; UpdateTileInfo dispatches on its exact runtime type.
    /// </summary>
    private object _refTile;
    public object RefTile { get { return _refTile; } }

    private float _capacityThumbScale = 0;
    private string _sfxName;
    public string SfxName { get { return _sfxName; } }

    private void Awake()
    {
        // Captures the editor-set scale of the first thumbnail; SetCapacityDot tweens filled slots
        // from 1 back to this value.
        _capacityThumbScale = _capacityThumbs[0].transform.localScale.x;
    }

    // initialize
    public void Init(RoomTile roomTile, bool isOnTodayLog = false)
    {
        SetTileInfo(roomTile);
        _refTile = roomTile;
        _isOnTodayLog = isOnTodayLog;
    }

    private void SetTileInfo(RoomTile roomTile)
    {
        RoomTileData tileData = TableDataManager.Instance.FindRoomTileData(roomTile.UName);
        string imgName = tileData.cardImgName;

        _tileName.text = roomTile.L10N_Name;
        if (_tileImage != null)
            _tileTitleBg.color = UIColor.Brown500;

        _sfxName = tileData.sfxName;

        SetCapacityDot(roomTile);
    }

    public void UpdateTileInfo()
    {
        // The exact type comparison means a subclass of either tile type falls through to the log
        // branch.
        if (_refTile.GetType() == typeof(RoomTile)) {
            RoomTile roomTile = (RoomTile)_refTile;
            SetCapacityDot(roomTile);
            if (_isOnTodayLog)
                ShowVisitorCharactersInRoom(roomTile);
        }
        else if (_refTile.GetType() == typeof(FacilTile)) {
            FacilTile facilTile = (FacilTile)_refTile;
            if (_isOnTodayLog)
                ShowVisitorCharactersInFacil(facilTile);
        } 
        else {
            Debug.Log("The type of this tile isn't <RoomTile> or <FacilTile>.");
            return;
        }
    }

    /// <summary>
    /// Slots below Capacity are shown and filled with visitors in order, the rest marked empty;
    /// slots at or beyond Capacity are hidden. Example: 5 thumbs, capacity 3, one visitor gives
    /// slot 0 filled, slots 1–2 empty, slots 3–4 hidden.
    /// </summary>
    private void SetCapacityDot(RoomTile roomTile)
    {
        List<CharacterInStage> thisVisitors = roomTile.Visitors;

        for (int i = 0; i < _capacityThumbs.Count; i++) {
            if (i < roomTile.Capacity) {
                _capacityThumbs[i].gameObject.SetActive(true);

                if (i < thisVisitors.Count) {
                    _capacityThumbs[i].SetCharacterThumbnail(thisVisitors[i]);
                    // Resetting the scale to 1 first makes the tween replay as a pop on every
                    // refresh.
                    _capacityThumbs[i].transform.localScale = Vector3.one;
                    TweenScale.Begin(_capacityThumbs[i].gameObject, 0.1f, Vector3.one * _capacityThumbScale);
                }
                else 
                    _capacityThumbs[i].SetEmpty();

            }
            else
                _capacityThumbs[i].gameObject.SetActive(false);
        }

        _capacityBg.gameObject.SetActive(true);
        // With a cell width of 30 and capacity 3, the background is 30*3+20 = 110 wide.
        _capacityBg.width = (int)_capacityGrid.cellWidth * roomTile.Capacity + 20;
        _capacityGrid.gameObject.SetActive(true);
        // Reposition runs after the grid is activated, so the layout counts only the slots left
        // active.
        _capacityGrid.Reposition();
    }

    public void Init(FacilTile facilTile, bool isOnTodayLog = false)
    {
        SetTileInfo(facilTile);
        _refTile = facilTile;
        _isOnTodayLog = isOnTodayLog;
    }

    private void SetTileInfo(FacilTile facilTile)
    {
        FacilTileData tileData = TableDataManager.Instance.FindFacilTileData(facilTile.UName);
        string imgName = tileData.cardImgName;

        _tileName.text = facilTile.L10N_Name;
        if (_tileImage != null)
            _tileTitleBg.color = UIColor.SecondaryDark;

        _sfxName = tileData.sfxName;

        // Facilities have no capacity row, so both its parts are hidden.
        _capacityBg.gameObject.SetActive(false);
        _capacityGrid.gameObject.SetActive(false);
    }

    public void ResetTile()
    {
        _refTile = null;
    }

    public void SetEmpty()
    {
        _capacityBg.gameObject.SetActive(false);
        _capacityGrid.gameObject.SetActive(false);
    }

    // Show title background
    private void OnHover(bool isOver)
    {
        // The title background shows only while the pointer is over the tile in the stage view;
        // any other case hides it.
        if (isOver && ViewLoader.Instance.CurrentViewType == ViewType.StageView)
            _tileTitleBg.gameObject.SetActive(true);
        else
            _tileTitleBg.gameObject.SetActive(false);
    }

    private void OnDisable()
    {
        // Hides the title background so it does not stay visible when the tile is enabled again.
        _tileTitleBg.gameObject.SetActive(false);

        if (_isOnTodayLog)
            ResetAllVisitorCharacters();
    }

    // for Today Log
    private void ShowVisitorCharactersInRoom(RoomTile refRoomTile)
    {
        if (refRoomTile == null)
            return;

        // Visitors of the previous period are looked up by camp and position index; a null list
        // means there is nothing to spawn.
        List<CharacterInStage> thisVisitors = CharacterManager.Instance.GetCharactersStayedRoomOnPrevPeriod(refRoomTile.BelongingCamp, (sbyte)refRoomTile.PosIndex);
        if (thisVisitors == null)
            return;

        CreateVisitorCharacter(thisVisitors);
    }

    // for Today Log
    private void ShowVisitorCharactersInFacil(FacilTile refFacilTile)
    {
        // The period comes from the free-mode manager or the regular stage manager; no visitors
        // are spawned in the Morning period.
        PeriodOfDay period = StageView.Instance.IsFreeMode ? FM_StageManager.Instance.CurPeriod : StageManager.Instance.CurPeriodOfDay; 
        List<CharacterInStage> thisVisitors = refFacilTile.VisitorsInPrevPeriod;

        if (period != PeriodOfDay.Morning) {
            if (thisVisitors != null) {
                CreateVisitorCharacter(thisVisitors);
            }
        }
    }

    /// <summary>
    /// Each visitor is parented under the range markers' parent and placed at a random tenth along
    /// the line between them. For example, a draw of 4 puts it 40% of the way from the first
    /// marker. Init also receives both endpoints and the visitor's slot position.
    /// </summary>
    private void CreateVisitorCharacter(List<CharacterInStage> visitors)
    {
        for (int i = 0; i < visitors.Count; i++)
        {
            CharacterForTodayLog visitor = CharacterCreator.CreateUITodayLogCharacter(visitors[i], _spineRange[0].transform.parent);
            System.Random randomNum = new System.Random();
            float divisor = randomNum.Next(0, 10);
            visitor.transform.localPosition = Vector3.Lerp(_spineRange[0].transform.localPosition, _spineRange[1].transform.localPosition, divisor * .1f);
            visitor.transform.localScale = Vector3.one * 29f;
            visitor.Init(visitors[i], _spineRange[0].transform.localPosition, _spineRange[1].transform.localPosition, _spinePosition[i].transform.localPosition, i);
            _charsVisitor.Add(visitor);
        }
    }

    private void ResetVisitorCharacter(CharacterForTodayLog visitor)
    {
        // Only visitors tracked by this tile are removed and destroyed.
        if (_charsVisitor.Contains(visitor))
        {
            _charsVisitor.Remove(visitor);
            visitor.Destroy();
        }
    }

    public void ResetAllVisitorCharacters()
    {
        if (_charsVisitor.Count != 0)
            for (int i = _charsVisitor.Count - 1; i >= 0; i--)
                ResetVisitorCharacter(_charsVisitor[i]);
    }

    public Vector2 GetTileImageSize()
    {
        return new Vector2(_tileImage.width, _tileImage.height); ;
    }
}
