/// CHARACTER
using UnityEngine;
using static UnityEngine.UI.CanvasScaler;

/// <summary>
/// Row of the character table, with display name and title resolved through pools for normal-grade
/// characters.
/// </summary>
public class CharacterData
{
    public int uid;
    public string uName;
    public string strNameBase; // 이름 DEF 값

    public NamePoolType namePool; // 이름 Pool

    public string strTitleBase; // 칭호 DEF 값
    public TitlePoolType titlePool; // 칭호 pool
    public CharacterType unitType; // 캐릭터 종류
    public CampType camp; // 캐릭터 본거지. //
    public CharacterGrade grade; // 등급
    public bool isNotInPool;    // 뽑기불가.
    public short doubtIncPow;   // 의심 증가율 수치


    public sbyte speed; // 행동 스피드 : 미사용
    public sbyte atk; // 공격력
    public sbyte hp; // 내구도

    public string unitHpnListKey; // 유닛 발생목록 ID


    //// Story & Dialogue 진행 관련
    public FacilitySubType favorFacilType; // 선호시설 TYPE
    public sbyte spawnChap; // 스토리 챕터 발생

    public bool isHidePersonal;   // 성격 비공개 여부
    public string strPersonality1; // 성격1
    public string strPersonality2; // 성격2
    public string strPersonality3; // 성격3


    // 파일명 데이터
    public string thumbnail; // 썸네일 (출퇴근 등)

    public string spineName; // 대화 연출용 Spine 파일명
    public int skinID; // 대화 연출용 스파인 스킨 ID


    public string backerNameImg; // 대화 연출용 등장 캐릭터 이름 배경 파일명

    // Spawn ScoreByGradeLv1/2/3
    public short defaultSpawnScore; // gradeLv1/2/3 선호 등급 발생 점수


    // LOCALIZING
    public string StrTitle // 최종 출력용 이름 (NormalCharacter면 칭호랜덤풀에서 출력, 나머지는 로컬라이징type//csv노출값 출력)
    {
        // A normal-grade character with no fixed title gets a fresh random pick on every read, so
        // cache the result if it must stay the same. A missing pool gives an empty string.
        get
        {
            if (grade == CharacterGrade.NORMAL && string.IsNullOrEmpty(strTitleBase)) // 기본 캐릭터에게 고유 칭호값이 없으면 칭호Pool에서 랜덤 추출
            {
                var textTitle = TableDataManager.Instance.FindNormalTitlePool(titlePool);
                if (textTitle != null)
                {
                    var poolSet = textTitle.Split(DIConstants.SeparatorChar);
                    // Random.Range with int bounds excludes the upper bound, so every index from 0
                    // to Length-1 can come up. For a pool "A,B,C" split into three entries, the
                    // result is 0, 1 or 2.
                    return poolSet[UnityEngine.Random.Range(0, poolSet.Length)];
                }
                else
                    return "";
            }
            else // 기본 캐릭터가 아니라면 각 개별 캐릭터 Table에 직접 입력된 칭호 사용
                return strTitleBase;
        }
    }
    /// <summary>
    /// Same rule as StrTitle. A random name is drawn on each read when a normal-grade character has
    /// no fixed name.
    /// </summary>
    public string StrName
    {
        get
        {
            if (grade == CharacterGrade.NORMAL && string.IsNullOrEmpty(strNameBase)) // 기본 캐릭터에게 고유 이름값이 없으면 이름Pool에서 랜덤 추출
            {
                var textName = TableDataManager.Instance.FindNormalNamePool(namePool);
                if (textName != null)
                {
                    var poolSet = textName.Split(DIConstants.SeparatorChar);
                    return poolSet[UnityEngine.Random.Range(0, poolSet.Length)];
                }
                else
                    return "";
            }
            else // 기본 캐릭터가 아니라면 각 개별 캐릭터 Table에 직접 입력된 이름 사용
                return strNameBase;
        }
    }

    /// <summary>
    /// A character marked not in pool is never spawned. Otherwise it becomes available from its
    /// spawn chapter onward. For example, spawnChap 3 allows chapters 3, 4 and later.
    /// </summary>
    public bool IsSpawnableOnStory(sbyte curChap)
    {
        if (isNotInPool)
            return false;

        return curChap >= spawnChap;
    }


}
