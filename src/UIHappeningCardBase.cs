using UnityEngine;
using Spine.Unity;
using MoreMountains.Feedbacks;

/// <summary>
/// 카드 UI의 뼈대. UIHappeningCard와 UIHappeningPopupCard는 이 껍데기를 공유함
/// </summary>
public class UIHappeningCardBase : MonoBehaviour
{
    /// <summary>
    /// 이벤트 제목
    /// </summary>
    [SerializeField] private protected UILabel _textTitle;

    /// <summary>
    /// 이벤트 설명
    /// </summary>
    [SerializeField] private protected UILabel _textDesc;

    /// <summary>
    /// 캠프 국기 그림
    /// </summary>
    [SerializeField] private protected UISprite campFlagImg;

    /// <summary>
    /// 윗 띠지
    /// </summary>
    [SerializeField] private protected UISprite titleRibbonImg;

    /// <summary>
    /// 일러스트 이미지
    /// </summary>
    [SerializeField] private protected SpriteRenderer _cardIllustSprite;

    /// <summary>
    /// 일러스트 이미지에 연결되어있는 캐릭터 썸네일
    /// </summary>
    [SerializeField] private protected UICharacterThumb uiCharacterThumb;

    /// <summary>
    /// 완료 팝업에서만 사용하는 '완료된 이벤트명 선택지' 텍스트
    /// </summary>
    [SerializeField] private protected UILabel _textCopedTitle;

    /// <summary>
    /// 완료 팝업에서 처리할 이벤트 내용. 부정적 효과는 상태 이상 아이콘으로, 긍정적 효과는 일러스트로 보여줌
    /// </summary>
    [SerializeField] private protected UIHappeningEffectGroup _uiHpnEffectGroup;

    /// <summary>
    /// 캐릭터 변경 이벤트에서, 변경 후의 설명글에 대한 메시지
    /// </summary>
    [SerializeField] private protected bool _isNoticeDesc;

    /// <summary>
    /// Both illustration paths look sprites up in this atlas by name.
    /// </summary>
    [SerializeField] private protected UnityEngine.U2D.SpriteAtlas _atlasHpn = null;

    // 유닛 이벤트용 spine 배경화면
    [SerializeField] private protected SkeletonAnimation _spineCharacter;

    /// <summary>
    /// 이벤트 내용. 이 껍데기로 무엇을 보여줘야할지는 세부 코드에서 결정
    /// </summary>
    public void SetHpnCaseInfo(HappeningCase refHpnCase)
	{
        // 제목, 설명
        _textTitle.text = refHpnCase.L10N_Title;

        // The notice text is used on cards that show the description after a character change.
        // Otherwise the decision text is used.
        if (_isNoticeDesc)
        {
            _textDesc.text = refHpnCase.L10N_NoticeDesc;
        }
        else
        {
            _textDesc.text = refHpnCase.L10N_DecisionDesc;
        }

        // Unit events show a Spine character over the facility background. Other events show a
        // static illustration and hide the Spine object.
        if (refHpnCase.IsUnitHpn)
        {
            //고유 이벤트는 배경 이미지가 고유 상태로 출력 된다.
            SetHpnCardBgImagesForUniqueHpn(refHpnCase);
        }
        else
        {
            SetHpnCardIllustImage(refHpnCase);
        }

        //캐릭터 인물 일러스트.
        if (refHpnCase.NeedVisitor)
        {
            uiCharacterThumb.SetCharacterThumbnail(refHpnCase.UnitSpawnID);
            uiCharacterThumb.gameObject.SetActive(true);
        }
        else
        {
            uiCharacterThumb.gameObject.SetActive(false);
        }

        switch (refHpnCase.MainCampType)
        {
            case CampType.MOUNTAIN:
                titleRibbonImg.spriteName = "hpncard_titlebg_forest";
                campFlagImg.spriteName = "camp_icon_2";
                break;
            case CampType.SEASIDE:
                titleRibbonImg.spriteName = "hpncard_titlebg_seaside";
                campFlagImg.spriteName = "camp_icon_1"; ;
                break;
            case CampType.INN:
                titleRibbonImg.spriteName = "hpncard_titlebg_inn";
                campFlagImg.spriteName = "camp_icon_inn";
                break;
        }

        // When a case is COPED but has no item in progress, the coped title is left as it was. In
        // the other branch, _textCopedTitle may be unassigned, so it is null-checked there.
        if (refHpnCase.State == HpnCaseState.COPED)
        {
            HappeningItem curProgressingItem = refHpnCase.CurProgressingItem;

            if (curProgressingItem != null)
            {
                _textCopedTitle.gameObject.SetActive(true);
                _textCopedTitle.text = curProgressingItem.L10N_ButtonTitle;
                // The second argument tells whether the item in progress is the case's finished
                // coped item.
                _uiHpnEffectGroup.SetHappeningEffect(curProgressingItem, curProgressingItem == refHpnCase.CurDoneCopedItem);
            }
        }
        else
        {
            if (_textCopedTitle != null)
                _textCopedTitle.gameObject.SetActive(false);
        }
    }

    //일러스트 이미지를 셋팅함.
    private protected void SetHpnCardIllustImage(HappeningCase refHpnCase)
    {
        Sprite illustSprite = _atlasHpn.GetSprite(refHpnCase.IllustImg);

        _cardIllustSprite.sprite = illustSprite;
        _spineCharacter.gameObject.SetActive(false);
    }

    // 고유 이벤트 카드 상단 배경화면을 설정해줌.
    private protected void SetHpnCardBgImagesForUniqueHpn(HappeningCase refHpnCase)
    {
        //'유닛 HPN'의 경우 캐릭터 1명을 위한 특별 연출이라고 보면 됩니다.
        //스파인 splash image)
        Sprite topBg = _atlasHpn.GetSprite(refHpnCase.HpnCardBgImgRelatedFacil);
        _cardIllustSprite.sprite = topBg;

        HappeningCaseData upgradeHpnCaseData = TableDataManager.Instance.FindHappeningCaseData(refHpnCase.UName);
        SetSpineData(upgradeHpnCaseData.spineFileName, upgradeHpnCaseData.spineAniName);

    }

    /// <summary>
    /// Initialize is called twice. The first builds the skeleton from the new asset, and the second
    /// applies the animation name set after the object is activated.
    /// </summary>
    private protected void SetSpineData(string spineFileName, string spineAniName)
    {
        _spineCharacter.initialSkinName = "default";

        SkeletonDataAsset skeletonDataAsset = SpineLoader.LoadSkeletonDataAssetByName(spineFileName);
        _spineCharacter.skeletonDataAsset = skeletonDataAsset;
        _spineCharacter.Initialize(true);

        _spineCharacter.gameObject.SetActive(true);
        _spineCharacter.AnimationName = spineAniName;
        _spineCharacter.Initialize(true);
    }   
}
