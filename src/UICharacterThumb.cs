/*
 * Fills a character thumbnail and grade background from a live character, a spawn ID, spawn data
 * or a table name, or sets a locked or empty state. Only the live-character path and SetEmpty
 * touch the stored reference, and pressing shows a character tooltip only while a reference is
 * held.
 */
using UnityEngine;

public class UICharacterThumb : MonoBehaviour
{
    [SerializeField] private UISprite _characterThumb;
    [SerializeField] private UISprite _characterThumbBg;

    private CharacterInStage _refCharacter;

    public void SetCharacterThumbnail(CharacterInStage character)
    {
        _refCharacter = character;
        // The reference is stored before the null check, so a null character also clears it and
        // later presses show nothing.
        if (character == null)
        {
            Debug.Log("Error: character error");
            _characterThumb.gameObject.SetActive(false);
            return;
        }

        _characterThumb.gameObject.SetActive(true);

        _characterThumbBg.alpha = 1;
        _characterThumb.spriteName = character.ThumbName;
        _characterThumbBg.spriteName = "ui_unitThumb_bg_" + character.Grade.ToString().ToLower();
        _characterThumb.gameObject.SetActive(true);
    }

    public void SetCharacterThumbnail(string spawnID)
    {
        _characterThumb.gameObject.SetActive(true);
        _characterThumbBg.alpha = 1;

        // Linear search by spawn ID. When nothing matches, the thumbnail is left active with its
        // previous sprite names.
        CharacterSpawnData charSpawnData = SpawnManager.Instance.AllCharSpawnData.Find(x => x.SpawnID == spawnID);

        if(charSpawnData == null)
        {
            Debug.Log("Failed to find charSpawnData");
            return;
        }

        SetCharacterThumbnailBySpawnData(charSpawnData);
    }

    public void SetCharacterThumbnailBySpawnData(CharacterSpawnData charSpawnData)
    {
        _characterThumb.gameObject.SetActive(true);
        _characterThumbBg.alpha = 1;
        _characterThumb.spriteName = charSpawnData.ThumbName;
        // A hero whose sprite is missing from the atlas is switched to skin 01 on the spawn data.
        // ThumbName is then read again to pick up the new name.
        if (_characterThumb.GetSprite(charSpawnData.ThumbName) == null && charSpawnData.Grade == CharacterGrade.HERO)
        {
            Debug.Log(string.Format("No ThumbnailFile(Normal) of {0}, ThumbName : {1}",
                                  charSpawnData.UName, charSpawnData.ThumbName));
            charSpawnData.ForceToChangeSkinForNormal("01");  // Try Skin01
            _characterThumb.spriteName = charSpawnData.ThumbName; // Set Skin01
        }
        _characterThumbBg.spriteName = "ui_unitThumb_bg_" + charSpawnData.Grade.ToString().ToLower();
        _characterThumb.gameObject.SetActive(true);
    }

    public void SetCharacterThumbnailByUName(string uName)
    {
        _characterThumb.gameObject.SetActive(true);
        _characterThumbBg.alpha = 1;

        CharacterData cData = TableDataManager.Instance.FindCharacterData(uName);
        if (cData == null)
        {
            Debug.Log(uName + " might be a wrong name.");
            return;
        }

        if (cData.grade != CharacterGrade.HERO)
        {
            // Non-hero names map directly, e.g. "ui_thumb_" plus the given name.
            _characterThumb.spriteName = "ui_thumb_" + uName;
        }
        else
        {
            // Hero names add "_skin" and the text of skinID. If the atlas has no such sprite, the
            // skin01 name is used instead.
            string outpuSpriteName = "ui_thumb_" + uName + "_skin" + cData.skinID.ToString();
            if (_characterThumb.GetSprite(outpuSpriteName) == null)
            {
                _characterThumb.spriteName = "ui_thumb_" + uName + "_skin01";
            }
            else
            {
                _characterThumb.spriteName = outpuSpriteName;
            }
        }
        _characterThumbBg.spriteName = "ui_unitThumb_bg_" + cData.grade.ToString().ToLower();
    }

    /// <summary>
    /// Keeps any stored reference, so pressing a locked slot can still open the tooltip.
    /// </summary>
    public void SetLocked()
    {
        _characterThumb.gameObject.SetActive(false);
        _characterThumbBg.spriteName = "ui_unitThumb_bg_locked";
    }

    /// <summary>
    /// Clearing the reference here makes OnPress ignore this slot.
    /// </summary>
    public void SetEmpty()
    {
        _refCharacter = null;
        _characterThumb.gameObject.SetActive(false);
        _characterThumbBg.spriteName = "ui_unitThumb_bg_empty_white";
        _characterThumbBg.alpha = 0.15f;
    }

    /// <summary>
    /// Reacts only to the press-down, not to the release.
    /// </summary>
    private void OnPress(bool isPressed)
    {
        if (isPressed && _refCharacter != null)
        {
            CharacterInfoToolTip.Instance.Show(_refCharacter, transform.position);
        }
    }
}
