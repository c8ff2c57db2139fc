/*
 * Shows one board-tile preview card. SetCard fills in or hides the property description, then
 * spawns or reuses a tile prefab under the tile anchor and fills it with room or facility data
 * looked up in InnTileManager by the tile's unique name. SetState separately turns an integer into
 * a named UI state and shows or hides the whole card. _loadedBoardTile carries the spawned
 * instance from one SetCard call to the next. LoadBoardTile names each instance after its prefab,
 * and the reuse check compares against that name, so one prefab is not spawned twice in a row.
 */
using UnityEngine;
using System.Linq;

public class BoardTileDetailCard : MonoBehaviour
{
    [SerializeField] private GameObject _objTilePosition;
    [SerializeField] private GameObject _objCard;
    [SerializeField] private UISprite _propertyIcon;
    [SerializeField] private UILabel _propertyDesc;
    [SerializeField] protected UIStateControl _uiState;

    /// <summary>
    /// Tile instance currently under _objTilePosition. Its name is the prefab name that
    /// LoadBoardTile assigned, which AttachBoardTile compares to decide whether to reuse it.
    /// </summary>
    private GameObject _loadedBoardTile;

    public void SetCard(string tileUName, string tilePrefabName, int nTileType, string propertyIconName, string propertyDesc)
    {
        // Only an empty string hides the description. The icon sprite is set only in the visible
        // branch, so a card shown with "" keeps whatever icon it had before.
        if (propertyDesc != "")
        {
            _propertyIcon.spriteName = propertyIconName;
            _propertyDesc.text = propertyDesc;
            _propertyDesc.gameObject.SetActive(true);
        }
        else
        {
            _propertyDesc.gameObject.SetActive(false);
        }
        AttachBoardTile(tileUName, tilePrefabName, nTileType);
    }

    public void SetState(int nState)
    {
        // Values 0, 1 and 2 keep the card active as Current, Next or Prev. Values 3, 4 and -1 set
        // Locked, Empty or Disabled and deactivate it. Any other value changes neither the state
        // nor visibility; for example, SetState(7) leaves the card as it was.
        switch (nState)
        {
            case 0:
                _uiState.SetState("Current");
                gameObject.SetActive(true);
                break;
            case 1:
                _uiState.SetState("Next");
                gameObject.SetActive(true);
                break;
            case 2:
                _uiState.SetState("Prev");
                gameObject.SetActive(true);
                break;
            case 3:
                _uiState.SetState("Locked");
                gameObject.SetActive(false);
                break;
            case 4:
                _uiState.SetState("Empty");
                gameObject.SetActive(false);
                break;
            case -1:
                _uiState.SetState("Disabled");
                gameObject.SetActive(false);
                break;
            default:
                break;
        }
    }

    private void AttachBoardTile(string tileUName, string tilePrefabName, int nTileType)
    {
        UIBoardTileGroup _tileGroup = null;
        if (_loadedBoardTile != null)
        {
            if (tilePrefabName == _loadedBoardTile.name)
            {
                // The spawned object is reused, and Init below still runs for the new tileUName.
                _tileGroup = _loadedBoardTile.GetComponent<UIBoardTileGroup>();
            }
            else
            {
                // A different prefab was requested, so the old instance is despawned and
                // _tileGroup stays null, which sends control to LoadBoardTile below.
                UILoader.Despawn(_loadedBoardTile.transform);
            }
        }

        if (_tileGroup == null)
        {
            _tileGroup = LoadBoardTile(tilePrefabName, _objTilePosition.transform);
        }
        // If spawning failed, nothing is initialised and the method returns before
        // _loadedBoardTile is reassigned.
        if (_tileGroup == null)
        {
            return;
        }
        // Type 0 looks up a room tile and 1 a facility tile. When the lookup finds nothing, the
        // tile is shown through SetEmpty. Any other type skips initialisation but is still
        // recorded as the loaded tile.
        if (nTileType == 0)
        {
            RoomTile roomTileData = InnTileManager.Instance.FindRoomTileOnBoard(tileUName);
            if (roomTileData != null)
            {
                _tileGroup.Init(roomTileData);
            }
            else
            {
                _tileGroup.SetEmpty();
            }

            // Only room tiles get these overrides. Facility tiles keep the unit scale and zero
            // position that LoadBoardTile gave them when spawned.
            if (tilePrefabName.Contains("Dormitory"))
            {
                _tileGroup.transform.localScale = Vector3.one * 0.72f;
            }
            else
            {
                _tileGroup.transform.localScale = Vector3.one * 1.4f;
            }
            _tileGroup.transform.localPosition = new Vector3(0, 14, 0);
        }
        else if (nTileType == 1)
        {
            FacilTile facilTileData = InnTileManager.Instance.FindFacilTileOnBoard(tileUName);
            if (facilTileData != null)
            {
                _tileGroup.Init(facilTileData);
            }
            else
            {
                _tileGroup.SetEmpty();
            }
        }
        _loadedBoardTile = _tileGroup.gameObject;
    }

    private UIBoardTileGroup LoadBoardTile(string tilePrefabName, Transform parentObj)
    {
        // Prefabs are looked up by path under Prefabs/InnBoardTiles using the given name
        // unchanged.
        Transform trSpawned = UILoader.SpawnByPath("Prefabs/InnBoardTiles/" + tilePrefabName);
        if (trSpawned == null)
        {
            Debug.Log($"(!) '{tilePrefabName}' is not loaded.");
            return null;
        }

        trSpawned.transform.SetParent(parentObj);
        trSpawned.transform.localScale = Vector3.one * 1.0f;
        trSpawned.transform.localPosition = Vector3.zero;
        // Naming the instance after its prefab is what lets the next AttachBoardTile call
        // recognise it and reuse it.
        trSpawned.name = tilePrefabName;
        // Toggling the object off and on makes Unity run OnDisable and OnEnable on its components
        // after reparenting.
        trSpawned.gameObject.SetActive(false);
        trSpawned.gameObject.SetActive(true);

        return trSpawned.GetComponent<UIBoardTileGroup>();
    }
}
