using UnityEngine;


public class SupportEffectData
{
    // MAIN COLUMN
    public int uid;  // id
    public string uName; // 이름(풀네임), 구분용
    public string strName; // 이름
    public SupportType supportType; // 보조버프 필터링
    public string strSetFxDesc; // 보조버프 문구
    public string imgIcon; // 버튼에 표시되는 아이콘 이미지
}
