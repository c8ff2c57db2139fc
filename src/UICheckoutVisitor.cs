/*
 * Fills one visitor's checkout row: the thumbnail, one slot per period showing the room or
 * facility used, and the day income labels. Every slot is reset on Awake and at the start of each
 * InitVisitorInfo, so data from an earlier visitor never carries over.
 */
using System.Collections.Generic;
using UnityEngine;

public class UICheckoutVisitor : MonoBehaviour
{
    [SerializeField] private CharacterThumbnail _visitorThumb;
    [SerializeField] private List<UICheckoutVisitorUsedFacilInfo> _usedFacilInfos;
    [SerializeField] private List<UILabel> _dayIncomeValues;

    private void Awake()
    {
        ResetInfos();
    }

    private void ResetInfos()
    {
        for (int i = 0; i < _usedFacilInfos.Count; i++)
        {
            _usedFacilInfos[i].InitForEmpty();
        }
    }

    public void InitVisitorInfo(CharacterInStage refVisitor)
    {
        ResetInfos();

        // 캐릭터 정보
        _visitorThumb.SetCharacterThumbnail(refVisitor);

        // 사용한 시설 정보
        CampStatOnStage refCampStat = refVisitor.Camp == CampType.MOUNTAINTOP
            ? InnManagerOnStage.Instance.CampStat_Mou
            : InnManagerOnStage.Instance.CampStat_Sea;
        // The room is found by visitor membership among this camp's rooms.
        RoomTile refCharUsedRoom = refCampStat.RoomTiles.Find(x=>x.Visitors.Exists(y => y == refVisitor));
        bool useRoom = false;
        
        // The slot index is the period's integer value, so the slot list needs at least as many
        // entries as there are periods.
        for (PeriodOfDay period = PeriodOfDay.MORNING; period <= PeriodOfDay.EVENING; period++)
        {
            bool isFacilUsed = false;
            bool isRoomUsed = false;

            System.Nullable<UsingInfoAtRoom> usedRoom = refCharUsedRoom.FindUsingInfoAtRoom(refVisitor.SpawnID, period);
            if (usedRoom.HasValue)
            {
                isRoomUsed = true;
                useRoom = true;
                _usedFacilInfos[(int)period].InitUsedRoomInfo(usedRoom.Value);
            }

            // The first facility with a record for this period wins, and the search stops there.
            foreach (FacilTile refFacil in refCampStat.FacilTiles)
            {
                System.Nullable<UsingInfoAtFacil> usedFacil = refFacil.FindUsingInfoAtFacil(refVisitor.SpawnID, period);
                if (usedFacil.HasValue)
                {
                    isFacilUsed = true;
                    _usedFacilInfos[(int)period].InitUsedFacilInfo(usedFacil.Value);
                    break;
                }
            }

            // A period with room or facility use always shows its slot.
            if (isRoomUsed | isFacilUsed)
            {
                _usedFacilInfos[(int)period].ShowUsedFacilitiesInfo(true);
                continue;
            }
            
            // 방을 이용한 적이 있으면 그 이후엔 머물던 방 정보까지 보여준다
            if (useRoom)
            {
                _usedFacilInfos[(int)period].ShowUsedFacilitiesInfo(true);
            }
            else
            {
                _usedFacilInfos[(int)period].ShowUsedFacilitiesInfo(false);
            }
        }
        
        // 하루 영업 결산 정보
        _dayIncomeValues[0].text = "+";
        _dayIncomeValues[1].text = "+";
        _dayIncomeValues[2].text = "+";
        _dayIncomeValues[3].text = "+";
    }

    public void SetEmpty()
    {
        _visitorThumb.SetEmpty();
    }
}
