/*
 * Serializable row for one happening case: text keys, display flags for notices and the timeline,
 * references into other happening tables as strings, and art file names. The two L10N properties
 * pass the stored keys through Localization.Get, so the fields hold keys and the properties return
 * display text.
 */
using System;
using UnityEngine;
using UnityEngine.Playables;

[Serializable]
public class HappeningCaseData
{
    // MAIN COLUMN
    public int uid;
    // SUB COLUMN
    public string uName;
    public string strTitle;
    public string strDesc;
    public string strNotice;

    public bool useHpnCard;
    public string noticeEvent;
    public string deadline;
    public short reactTypeID;
    public bool useNoticePopup;
    public bool showIconOnTL;
    public bool showTitleOnTL;

    public bool hideExpireInfo;


    public bool needVisitor;

    public string drawItem;// DT_HappeningTrigger
    public int copeNum;// DT_HappeningResults

    public string copeItems;// DT_HappeningItems

    public string expireItem;// DT_HappeningItems



    // 아래 조판 파일명은 조합하는 것으로 대체
    // HPN_SpriteList/CharaName/InnerCharaName
    // HPN_Notice/Decision/ResultUI/[ReactTypeID]_EffectType_CharaName/InnerCharaName( OthersName)

    // 일러스트 이미지 파일명
    public string L10N_Title
    {
        // The class keeps no result of its own, so each read calls Localization.Get again.
        get { return Localization.Get(strTitle, true);}
    }
    public string L10N_DescisionDesc
    {
        get { return Localization.Get(strDesc, true); }
    }
    public string illustImg;
    public string spineFileName;
    public string spineAniName;

    public string thumbnailImg;
}
