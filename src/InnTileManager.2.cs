/*
 * Singleton that holds the inn's tiles in pairs: UIBoardTile entries in the management UI and
 * BoardTile scene objects, paired by RoomIndex. Init gives each tile its 1-based position within
 * its own array. SetSelect updates both tiles of a pair, plus UIManageInn's selection and arrow,
 * and does nothing while UIManageInn is animating. The purchasable and refundable properties scan
 * tile progress states to drive the lobby badges.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class InnTileManager : MonoBehaviour
{
    private static InnTileManager _instance;
    public static InnTileManager Instance => _instance;

    [SerializeField] private UIBoardTile[] _uiBoardTiles;
    [SerializeField] private BoardTile[] _boardTiles;
    [SerializeField] private UIManageInn _uiManageInn;

    [SerializeField] private List<DialogueData> _tribeInnDialogues;
    [SerializeField] private DialogueData _diverInnDialogue;

    public void Awake()
    {
        _instance = this;
    }

    /// <summary>
    /// Destroys the GameObject of every tile in both arrays.
    /// </summary>
    public void Release()
    {
        for (int i = 0; i < _uiBoardTiles.Length; i++)
        {
            Destroy(_uiBoardTiles[i].gameObject);
        }

        for (int i = 0; i < _boardTiles.Length; i++)
        {
            Destroy(_boardTiles[i].gameObject);
        }
    }

    /// <summary>
    /// Each tile receives its 1-based position, so the third entry gets 3.
    /// </summary>
    public void Init()
    {
        for (int i = 0; i < _uiBoardTiles.Length; i++)
        {
            _uiBoardTiles[i].Init(i + 1);
        }

        for (int i = 0; i < _boardTiles.Length; i++)
        {
            _boardTiles[i].Init(i + 1);
        }
    }

    /// <summary>
    /// Finds the UI counterpart by room index. Selecting stores that UI tile as UIManageInn's
    /// SelectedUIBoardTile. Deselecting calls SetSelect(false) on the stored tile without clearing
    /// the reference. The arrow direction is updated in either case.
    /// </summary>
    public void SetSelect(BoardTile boardTile, bool isSelect)
    {
        if (_uiManageInn.IsAnimating == true)
            return;

        boardTile.SetSelect(isSelect);

        var uiBoardTile = GetUIBoardTileByRoomIndex(boardTile.RoomIndex);
        uiBoardTile.SetSelect(isSelect);

        if (isSelect == true)
            _uiManageInn.SelectedUIBoardTile = uiBoardTile;
        else if (_uiManageInn.SelectedUIBoardTile != null)
            _uiManageInn.SelectedUIBoardTile.SetSelect(false);
        else
            _uiManageInn.SelectedUIBoardTile = null;

        _uiManageInn.SetArrowDirection(uiBoardTile);
    }

    /// <summary>
    /// True at the first tile in PurchasableAbleInLobby that is either not a tribe lodge, or a
    /// lodge whose CampType equals the seaside or mountain name. In the merchant theme both names
    /// become "merchant".
    /// </summary>
    public bool HasPurchasableTile
    {
        get
        {
            string seaCamp = "seaside";
            string mouCamp = "mountain";

            // 상인의 경우
            if (RecordDataManager.Instance.RecordData.curThemeInfo.ThemeName == RecordDataManager.Instance.ThemeName_Merchant)
            {
                seaCamp = "merchant";
                mouCamp = "merchant";
            }

            foreach (var uiBtile in _uiBoardTiles)
            {
                if (uiBtile.ProgressState == UIBoardTile.ProgressStates.PurchasableAbleInLobby)
                {
                    if (uiBtile is UIBoardTile_TribeLodge &&
                        ((UIBoardTile_TribeLodge)uiBtile).CampType == seaCamp)
                    {
                        return true;
                    }

                    if (uiBtile is UIBoardTile_TribeLodge &&
                        ((UIBoardTile_TribeLodge)uiBtile).CampType == mouCamp)
                    {
                        return true;
                    }

                    if (uiBtile is not UIBoardTile_TribeLodge)
                    {
                        return true;
                    }
                }
            }

            return false;
        }
    }

    /// <summary>
    /// Gives the same result as HasPurchasableTile, computed through per-tile flags; this is the
    /// one the lobby badge uses.
    /// </summary>
    public bool HasPurchasableTileInLobby
    {
        get
        {
            string seaCamp = "seaside";
            string mouCamp = "mountain";

            if (RecordDataManager.Instance.RecordData.curThemeInfo.ThemeName == RecordDataManager.Instance.ThemeName_Merchant)
            {
                seaCamp = "merchant";
                mouCamp = "merchant";
            }

            foreach (var uiBtile in _uiBoardTiles)
            {
                if (uiBtile.ProgressState == UIBoardTile.ProgressStates.PurchasableAbleInLobby)
                {
                    var seasideBuyable = false;
                    var mountainBuyable = false;

                    if (uiBtile is UIBoardTile_TribeLodge &&
                        ((UIBoardTile_TribeLodge)uiBtile).CampType == seaCamp)
                    {
                        seasideBuyable = true;
                    }

                    if (uiBtile is UIBoardTile_TribeLodge &&
                        ((UIBoardTile_TribeLodge)uiBtile).CampType == mouCamp)
                    {
                        mountainBuyable = true;
                    }

                    if (uiBtile is not UIBoardTile_TribeLodge)
                    {
                        return true;
                    }

                    if (seasideBuyable == true || mountainBuyable == true)
                    {
                        return true;
                    }
                }
            }

            return false;
        }
    }

    /// <summary>
    /// True if any UI tile is in RefundableInLobby.
    /// </summary>
    public bool HasRefundableTileInLobby
    {
        get
        {
            foreach (var uiBtile in _uiBoardTiles)
            {
                if (uiBtile.ProgressState == UIBoardTile.ProgressStates.RefundableInLobby)
                {
                    return true;
                }
            }

            return false;
        }
    }

    /// <summary>
    /// Clicks select a room only while the management UI is open and not animating.
    /// </summary>
    public void ClickedRoom(UIBoardTile uiBoardTile, BoardTile boardTile)
    {
        if (_uiManageInn.IsOpened == false)
        {
            return;
        }

        if (_uiManageInn.IsAnimating == true)
        {
            return;
        }

        SetSelect(boardTile, true);
    }

    /// <summary>
    /// Linear search that returns the first match, or null when no tile has that room index.
    /// </summary>
    public UIBoardTile GetUIBoardTileByRoomIndex(int roomIndex)
    {
        foreach (var uiBoardTile in _uiBoardTiles)
        {
            if (uiBoardTile.RoomIndex == roomIndex)
                return uiBoardTile;
        }

        return null;
    }

    /// <summary>
    /// Pairs a UI tile with its scene tile through RoomIndex; returns null when none matches.
    /// </summary>
    public BoardTile GetBoardTileByUIBoardTile(UIBoardTile uiBoardTile)
    {
        var roomIndex = uiBoardTile.RoomIndex;

        foreach (var boardTile in _boardTiles)
        {
            if (boardTile.RoomIndex == roomIndex)
                return boardTile;
        }

        return null;
    }

    /// <summary>
    /// Hides the arrow and clears the selection on every UI tile. It leaves the scene BoardTiles
    /// and UIManageInn's stored selection unchanged.
    /// </summary>
    public void CloseAllOpenedUIBoardTile()
    {
        foreach (var uiBoardTile in _uiBoardTiles)
        {
            uiBoardTile.SetArrow(false);
            uiBoardTile.SetSelect(false);
        }
    }

    /// <summary>
    /// Blinks the selected tile's arrow on and off every 0.25 seconds and ends with it off after 2
    /// seconds. Each step checks for a selection again, because it may change while the coroutine
    /// waits.
    /// </summary>
    IEnumerator EnumWaitArrowWhirl()
    {
        if (_uiManageInn.SelectedUIBoardTile != null)
            _uiManageInn.SelectedUIBoardTile.Arrow.gameObject.SetActive(true);
        yield return new WaitForSeconds(0.25f);
        if (_uiManageInn.SelectedUIBoardTile != null)
            _uiManageInn.SelectedUIBoardTile.Arrow.gameObject.SetActive(false);
        yield return new WaitForSeconds(0.25f);
        if (_uiManageInn.SelectedUIBoardTile != null)
            _uiManageInn.SelectedUIBoardTile.Arrow.gameObject.SetActive(true);
        yield return new WaitForSeconds(0.25f);
        if (_uiManageInn.SelectedUIBoardTile != null)
            _uiManageInn.SelectedUIBoardTile.Arrow.gameObject.SetActive(false);
        yield return new WaitForSeconds(0.25f);
        if (_uiManageInn.SelectedUIBoardTile != null)
            _uiManageInn.SelectedUIBoardTile.Arrow.gameObject.SetActive(true);
        yield return new WaitForSeconds(0.25f);
        if (_uiManageInn.SelectedUIBoardTile != null)
            _uiManageInn.SelectedUIBoardTile.Arrow.gameObject.SetActive(false);
        yield return new WaitForSeconds(0.25f);
        if (_uiManageInn.SelectedUIBoardTile != null)
            _uiManageInn.SelectedUIBoardTile.Arrow.gameObject.SetActive(true);
        yield return new WaitForSeconds(0.25f);
        yield return new WaitForSeconds(0.25f);
        if (_uiManageInn.SelectedUIBoardTile != null)
            _uiManageInn.SelectedUIBoardTile.Arrow.gameObject.SetActive(false);
    }
}
