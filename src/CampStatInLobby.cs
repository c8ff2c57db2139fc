/*
 * Holds a lobby snapshot of one camp's stats: fame, current and maximum doubt, and the room and
 * facility tiles on its board. The constructor reads the saved record for the chosen camp and asks
 * the tile manager for tile lists ordered by UID. The tile lists and the doubt cap change only
 * when the Refresh methods are called, while the doubt state is worked out again on every read.
 */
using UnityEngine;
using System.Collections.Generic;

public class CampStatInLobby {
  private CampType _camp;

  private Fame _fameInfos;

  private int _curDoubt;

  private int _maxDoubt;

  private List<RoomTile> _roomTiles;

  private List<FacilTile> _facilTiles;

  public CampType Camp {
    get { return _camp;  }
  }

  public Fame FameInfos {
    get { return _fameInfos; }
  }

  public int CurFameValue {
    get { return _fameInfos.CurFameValue; }
  }

  public FameTier CurFameTier {
    get { return _fameInfos.CurFameTier;  }
  }

  public int CurDoubt {
    get { return _curDoubt;  }
  }

  public int CurMaxDoubt {
    get { return _maxDoubt; }
  }

  public List<RoomTile> RoomTiles {
    get { return _roomTiles; }
  }

  public List<FacilTile> FacilTiles {
    get { return _facilTiles; }
  }
  public CampStatInLobby(CampType camp ) {
    Init(camp);
  }


  /// <summary>
  /// Only MOUNTAIN and SEASIDE are accepted; any other camp logs an error and returns before any
  /// field is set, so every field keeps its default.
  /// </summary>
  private void Init(CampType camp ) {
    if (camp != CampType.MOUNTAIN && camp != CampType.SEASIDE) {
      Debug.LogError("Error - No Valid CampType");
      return;
    }

    var recordData = RecordDataManager.Instance.RecordData;

    _camp = camp;
    _fameInfos = new Fame(camp);

    if (camp == CampType.MOUNTAIN) {
      _fameInfos.Init(recordData.fame_MOU, recordData.intFameTier_MOU, true );
      _curDoubt = recordData.doubt_MOU;
      // The cap is the default maximum plus the fame bonus, so it depends on the fame tier loaded
      // just above.
      _maxDoubt = DIConstants.DefaultDoubtMAX + _fameInfos.GetBonusDoubtMaxValue;
    }
    else {
      _fameInfos.Init(recordData.fame_SEA, recordData.intFameTier_SEA, true);
      _curDoubt = recordData.doubt_SEA;
      _maxDoubt = DIConstants.DefaultDoubtMAX + _fameInfos.GetBonusDoubtMaxValue;
    }
    _roomTiles = InnTileManager.Instance.RoomTilesOnBoardOrderByUID(_camp);
    _facilTiles = InnTileManager.Instance.FacilTilesOnBoardOrderByUID(_camp);
  }

  public void RefreshRoomTilesList() {
    _roomTiles = InnTileManager.Instance.RoomTilesOnBoardOrderByUID(_camp);
  }

  public void RefreshFacilTilesList() {
    _facilTiles = InnTileManager.Instance.FacilTilesOnBoardOrderByUID(_camp);
  }

  /// <summary>
  /// The stored cap isn't recalculated on its own, so this must be called after the fame bonus
  /// changes.
  /// </summary>
  public void RefreshMaxDoubt() {
    _maxDoubt = DIConstants.DefaultDoubtMAX + _fameInfos.GetBonusDoubtMaxValue;
    Debug.Log("Refresh Max Doubt");

  }

  public DoubtState CurDoubtState {
    get {
      return CommonMethods.GetDoubtState(_curDoubt, _maxDoubt);
    }
  }
}
