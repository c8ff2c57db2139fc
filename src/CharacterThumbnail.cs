using UnityEngine;

/// <summary>
/// Base of the stage character thumbnails: the portrait and its grade frame. Subclasses add their
/// markers and restyle the frame after calling the base setter.
/// </summary>
public class CharacterThumbnail : MonoBehaviour
{
    [SerializeField] protected UISprite characterThumb;
    [SerializeField] protected UISprite characterThumbBg;

    protected CharacterInStage refCharacter;

    public virtual void SetCharacterThumbnail(CharacterInStage character)
    {
        refCharacter = character;
        if (character == null)
        {
            SetEmpty();
            return;
        }

        characterThumb.spriteName = character.ThumbName;
        characterThumb.gameObject.SetActive(true);
        // The frame sprite is named after the lower-cased grade, as in UICharacterThumb.
        characterThumbBg.spriteName = "ui_unitThumb_bg_" + character.Grade.ToString().ToLower();
        characterThumbBg.alpha = 1f;
    }

    /// <summary>
    /// Drops the character and shows a faint empty frame.
    /// </summary>
    public void SetEmpty()
    {
        refCharacter = null;
        characterThumb.gameObject.SetActive(false);
        characterThumbBg.spriteName = "ui_unitThumb_bg_empty_white";
        characterThumbBg.alpha = 0.15f;
    }
}
