using System;
using UnityEngine;

/// <summary>
/// Quest row with per-difficulty check parameters, events and results.
/// </summary>
[Serializable]
public class QuestData
{
    public int uid;
    public string uName;
    public string strTitle; // 퀘스트 명칭
    public string strDesc; // 퀘스트 개요
    public CampType campType; // 기본 환경없이 동작한다면 추출 될 수 없다.
    // easy/normal/hard 에서 bool값을 리턴하는 난이도별 필터 함수를 넣어서 퀘스트 로컬라이징 할 때 리턴

    public QuestGrade questGrade; // 3
    public string duration; // 5

    public QConditionType conditionType;
    public string checkParamEasy; // 9
    public string checkParamNormal; // 10
    public string checkParamHard; // 11

    public string noticeEvent;
    public string successEvent;
    public string failedEvent;

    public string strCondition; // 선행 조건 조각
    

    public string questResults_Success; // 성공 시 보상
    public string questResults_Failed; // 실패 시 보상

    // 결과 화면 출력용 59
    public string strResultDesc_Success; // 성공 설명 조각
    public string strResultDesc_Failed; // 실패 설명 조각

    // 사용할 연출 파일명 및 Unit Race
    public string thumbIconImg;
    public string illustImg;


    /// <summary>
    /// Localized title and description, looked up on each read.
    /// </summary>
    public string L10N_Title
    {
        get { return Localization.Get(strTitle, true); }
    }
    public string L10N_Desc
    {
        get { return Localization.Get(strDesc, true); }
    }
}
