using System;
using UnityEngine;
using UnityEngine.Playables;

/// <summary>
/// Memento collection row, placed by index and subIndex.
/// </summary>
[Serializable]
public class MementoData
{
    public int uid;
    public short index; // 갤러리ID - 그룹이나 행 개념으로 사용 (이벤트갤러리에서는 이벤트ID 등)
    public short subIndex; // 갤러리 서브index
    public bool isNotUse; // Page Design-Change

    public MementoType mementoType; // 메멘토 
    public string strName; // 갤러리명칭//
    public string strDesc;

    /// <summary>
    /// Always returns the same fixed localization key, whatever the row holds.
    /// </summary>
    public string GetStrTitleByAdv { get { return "mementoTitle_Adv"; } }


    public string imgThumbnail; // 수집아이콘IMG
    public string imgFileName; // ImgFileName

    public string extraData; // 추가 파라메터 값 (시나리오 주차 등)
}
