using UnityEngine;



/// <summary>
/// Room tile row. It matches the facility tile table but adds a doubt tier and a grade limit.
/// </summary>
public class RoomTileData // #DT_RoomTile
{
    // MAIN COLUMN
    public int uid;  // id
    public string uName; // 이름(풀네임), 구분용
    public string strName;  // 이름(출력용)
    public string strDesc; // 설명

    public CampType campType; // 본거지 구분

    public RoomType roomType; // 층/호실 구분
    public FacilitySubType tileSubType; // 타입 내 서브구분
    public int posIndex; // 상하 정렬 순서 값

    // 필요 스탯
    public int costCampToken;
    public int costGoldToken;

    // 최저 타입, 초과 시 추가 부여 (수용인원 고려 해서)
    public int capacity;

    public FameTier needFameTier;
    public int needOperLv;
    public int needServLv;
    public int needFoodLv;

    // 출력에 사용 될 최대/최소 값 도출용 
    // 해당 Enum 값만큼 저장 된 몬스터 중 가장 높은 스탯을 가진 몬스터의 스탯값(원본)을 가져온다//
    // Enum값 List를 StatData로 치환해서 최대값의 적립수

    /// AbilityValue
    public InnStatTier tierCharge;
    public InnStatTier tierFame;
    public InnStatTier tierDoubt;
    public InnStatTier tierOper;
    public InnStatTier tierServ;
    public InnStatTier tierFood;

    // 출력에 사용 될 원본 스탯 Text값
    public string orgCharge;
    public string orgFame;
    public string orgDoubt;
    public string orgOper;
    public string orgServ;
    public string orgFood;


    /// <summary>
    /// The character grade limit for this room.
    /// </summary>
    public CharacterGrade gradeLimit;

    public string hpnKeyEasy; // 기본 발생 몬스터 (쉬움 난이도)
    public string hpnKeyNormal;
    public string hpnKeyHard;

    // 사용할 자원 파일명
    public string iconImgName; // 버튼에 표시되는 아이콘 이미지
    public string prefabName; // Bg 프리팹 이름

    public string tileImgName; // 기본 방 1개 이미지
    public string cardImgName; // 타일 큰 그림

    public string sfxName;
}
