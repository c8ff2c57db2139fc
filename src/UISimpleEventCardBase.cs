/*
 * Fills a simple-event card. The title key and frame follow IsPositive, the flag and background
 * sprites follow the camp type, and the happening effects are set and then shown.
 */
using UnityEngine;

public class UISimpleEventCardBase : MonoBehaviour
{
    [SerializeField] protected UILabel _textTitle;
    [SerializeField] protected UILabel _textDesc;
    [SerializeField] protected UISprite _campFlagImg;
    [SerializeField] protected UISprite _cardBgImg;
    [SerializeField] protected UISprite _cardFrameImg;
    [SerializeField] private UIHappeningEffectGroup _uiEffectGroup;

    public void SetCardInfo(SimpleEventItem refSe)
    {
        string textKey = refSe.IsPositive ? "STRSYS_UI_SE_TITLE_POSITIVE" : "STRSYS_UI_SE_TITLE_NEGATIVE";
        _textTitle.text = Localization.Get(textKey);
        _textDesc.text = refSe.L10N_Desc;

        // Camp types other than mountain, seaside and inn leave both sprites as they were.
        switch (refSe.CampType)
        {
            case CampType.MOUNTAIN:
                _campFlagImg.spriteName = "camp_icon_2";
                _cardBgImg.spriteName = "simpleevent_card_bg_mou";
                break;
            case CampType.SEASIDE:
                _campFlagImg.spriteName = "camp_icon_1";
                _cardBgImg.spriteName = "simpleevent_card_bg_sea";
                break;
            case CampType.INN:
                _campFlagImg.spriteName = "camp_icon_inn";
                _cardBgImg.spriteName = "simpleevent_card_bg_inn";
                break;
            default:
                break;
        }

        if (refSe.IsPositive)
        {
            _cardFrameImg.spriteName = "simpleevent_card_frame_positive";
        }
        else
        {
            _cardFrameImg.spriteName = "simpleevent_card_frame_negative";
        }

        _uiEffectGroup.SetHappeningEffect(refSe, true);
        _uiEffectGroup.gameObject.SetActive(true);
    }
}
