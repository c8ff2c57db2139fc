/*
 * Fills a quest card's detail view from a Quest in a single SetQuestInfo call. It sets the title,
 * description, illustration from the quest atlas, optional success text, camp flag, grade
 * background and label, check mark and reward effects.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIQuestCardBase : MonoBehaviour
{
    [SerializeField] protected UILabel _textTitle;
    [SerializeField] protected UILabel _textGrade;
    [SerializeField] protected UILabel _textDesc;
    [SerializeField] protected TMP_Text _textDescSuccess;
    [SerializeField] protected UILabel _textDescFailed;

    [SerializeField] protected UISprite campFlagImg;
    [SerializeField] protected UISprite cardBgImg;

    [SerializeField] private UnityEngine.SpriteRenderer _cardIllustSprite;
    [SerializeField] protected UISprite _imgCheckMark;

    [SerializeField] private UIHappeningEffectGroup uiEffectGroup;

    [SerializeField] private UnityEngine.U2D.SpriteAtlas _atlasQuest;
    public void SetQuestInfo(Quest refQuest)
    {
        _textTitle.text = refQuest.L10N_Title;
        _textDesc.text = refQuest.L10N_Desc;
        // IllustImg is used as the sprite name looked up in the atlas.
        var sprite = _atlasQuest.GetSprite(refQuest.IllustImg);
        _cardIllustSprite.sprite = sprite;
        
        // The success text component is optional and is skipped when unassigned.
        if (_textDescSuccess != null)
        {
            _textDescSuccess.text = refQuest.L10N_DescSuccess;
        }

        // Any camp other than SEASIDE or MOUNTAIN, including INN, gets the third flag.
        switch (refQuest.Camp)
        {
            case CampType.SEASIDE:
                campFlagImg.spriteName = "campflag_s_1";
                break;
           
            case CampType.MOUNTAIN:
                campFlagImg.spriteName = "campflag_s_2";
                break;
            
            case CampType.INN:
            default:
                campFlagImg.spriteName = "campflag_s_3";
                break;
        }
        // Only OPTIONAL and ESSENTIAL set the background and grade text; any other grade keeps
        // what the view last showed.
        switch (refQuest.QuestGrade)
        {
            case QuestGrade.OPTIONAL:
                {
                    cardBgImg.spriteName = "questcard_bg_optional";
                    _textGrade.text = Localization.Get("STRSYS_UI_QUESTCARD_GRADE_OPTIONAL");
                }
                break;
            case QuestGrade.ESSENTIAL:
                {
                    cardBgImg.spriteName = "questcard_bg_important";
                    _textGrade.text = Localization.Get("STRSYS_UI_QUESTCARD_GRADE_ESSENTIAL");
                }
                break;
        }

        // The check mark appears only for finished, successful quests, while the success text is
        // dimmed to 0.3 for every finished quest.
        if (refQuest.State == QuestState.DONE)
        {
            if (refQuest.IsSuccess)
            {
                _imgCheckMark.gameObject.SetActive(true);
            }
            else
            {
                _imgCheckMark.gameObject.SetActive(false);
            }
            if (_textDescSuccess != null)
                _textDescSuccess.alpha = 0.3f;
        }
        else
        {
            _imgCheckMark.gameObject.SetActive(false);
            if (_textDescSuccess != null)
                _textDescSuccess.alpha = 1f;
        }

        // Array.FindAll returns an array, possibly empty, so the effects are shown whenever a
        // success reward array exists, whatever its entries.
        if (refQuest.GetRewardsInfo(QuestDoneType.SUCCESS) != null 
            && Array.FindAll(refQuest.GetRewardsInfo(QuestDoneType.SUCCESS), x=> x != null) != null)
        {
            uiEffectGroup.SetQuestReward(refQuest);
            uiEffectGroup.gameObject.SetActive(true);
        }
        else
        {
            uiEffectGroup.HideAllEffectIcons();
            uiEffectGroup.gameObject.SetActive(false);
        }

    }


}
