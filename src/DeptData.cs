using System;
using UnityEngine;
using UnityEngine.Playables;


// 타운 Map 라벨
// 사무실 NPC
// 메인 버튼


[Serializable]
public class DeptData
{
    /// <summary>
    /// Row describing a department, with its display text and images.
    /// </summary>
    public int uid;
    public string uName; // 기능 명칭
    public string strName; // 부서 명칭
    public string strDesc; // 설명
    public DeptType deptType; // 소속부서

    public string iconImage;
    public string cardImage; // 비슷한 스타일의 명함 이미지

}
