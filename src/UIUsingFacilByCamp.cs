/*
 * Builds one hidden tile per facility on one camp's board and reveals a tile in a two-column
 * layout when its first visitor arrives. Init gets the camp's facility tiles ordered by UID,
 * creates one prefab instance per new build ID under the table and ends with Hide.
 * AddFacilVisitor, keyed by build ID, shows and positions a hidden tile and adds the visitor card.
 * Hide hides every tile and resets the layout list and visit count for the next round.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
 
public class UIUsingFacilByCamp : MonoBehaviour
{
    [SerializeField] private UITable _tableTiles;

    Dictionary<string, UIBoardTileOnStage> _boardTiles = new Dictionary<string, UIBoardTileOnStage>();
    List<GameObject> _shownTiles = new List<GameObject>();

    CampType _campType;
    int _nVisitCount;

    public void Init(CampType campType)
    {
        List<FacilTile> list = InnTileManager.Instance.FacilTilesOnBoardOrderByUID(campType);

        foreach (FacilTile item in list)
        {
            // 모든 시설 타일 생성
            if (!CheckExistingTile(item.BuildID))
            {
                UIBoardTileOnStage boardTile = CreateTile(item);

                boardTile.SetBoardTile(item.BuildID, item.PrefabName);
                boardTile.InitAsFacilTile();

                _boardTiles.Add(item.BuildID, boardTile);
            }
        }

        _campType = campType;

        Hide();
    }

    /// <summary>
    /// Empty, so tiles become visible only through AddFacilVisitor.
    /// </summary>
    public void Show()
    {
    }

    public void AddFacilVisitor(CharacterInStage character, UsingInfoAtFacil facilInfo) {
        // A visitor whose build ID has no tile adds no card, but it still counts toward
        // _nVisitCount.
        if (_boardTiles.TryGetValue(facilInfo.buildID, out UIBoardTileOnStage boardTile)) {
            // 이용자가 처음 추가된 시설 타일인 경우
            if (boardTile.gameObject.activeSelf == false) {
                // 보이도록 설정
                boardTile.gameObject.SetActive(true);                
                // The position is computed before the tile joins _shownTiles, so the current count
                // is this tile's zero-based slot in the layout.
                boardTile.transform.localPosition = CalculateTilePosition();

                _shownTiles.Add(boardTile.gameObject);
			}

            // 이용자 카드 추가
            boardTile.AddVisitor(character, facilInfo);
		}

        _nVisitCount++;
    }

    public void Hide()
    {
        for (int i = 0; i < _boardTiles.Count; i++)  {
            _boardTiles.ElementAt(i).Value.Hide();
		}

        _shownTiles.Clear();
        _nVisitCount = 0;
    }

    Vector3 CalculateTilePosition()
    {
        // Seaside tiles grow leftward and all other camps rightward. Each tile gets a random 0–7
        // offset: half of it on x and all of it on y. With 460 and offset 4, the fourth tile
        // (count 3) goes to x = 460 + 2 = 462 and y = 228 + 4 = 232.
        int x = (_campType == CampType.SEASIDE) ? -460 : 460;        
        int column = 2;
        int randomNum = new System.Random().Next(0, 8);

        Vector3 localPos = new Vector3((_shownTiles.Count % column) * x + (randomNum * 0.5f), 
                                       (_shownTiles.Count / 2) * 228 + randomNum, 0);

			return localPos;
    }

    UIBoardTileOnStage CreateTile(FacilTile item)
    {
        GameObject newTile = Instantiate(Resources.Load("Prefabs/UI/InGame/UIBoardTileOnStage"), Vector3.zero, Quaternion.identity) as GameObject;

        newTile.transform.SetParent(_tableTiles.transform);
        newTile.transform.localScale = Vector3.one;
        newTile.transform.localPosition = Vector3.zero;
        newTile.name = "tile_" + item.BuildID;

        return newTile.GetComponent<UIBoardTileOnStage>();
    }

    bool CheckExistingTile(string BuildID)
    {
        // The empty check gives the same answer TryGetValue would.
        if (_boardTiles.Count == 0) {
            return false;
        }

        return _boardTiles.TryGetValue(BuildID, out UIBoardTileOnStage boardTime);
    }
}
