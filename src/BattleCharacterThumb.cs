using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One battle token in the battle window. It stands either for a single HP token of a unit, or,
/// when a camp has too many tokens, for a whole unit with its token count shown.
/// </summary>
public class BattleCharacterThumb : MonoBehaviour
{
    [SerializeField] private UISprite _imgThumb;
    [SerializeField] private UISprite _imgThumbBg;
    [SerializeField] private UILabel _labelTokenCount;
    [SerializeField] private GameObject _fxProvoke;
    [SerializeField] private GameObject _fxAvoid;
    [SerializeField] private GameObject _objDead;

    private string _refBattleID = "";
    private int _tokenCount;
    private bool _isInDrawing;

    /// <summary> Battle ID of the unit shown; "" while hidden. </summary>
    public string RefBattleID => _refBattleID;
    /// <summary> True once the slot has no token left to draw (hit through or dead). </summary>
    public bool IsInDrawing => _isInDrawing;

    /// <summary>
    /// Shows the unit. With showCount the slot holds tokenCount tokens and shows how many are
    /// left; otherwise it is one token.
    /// </summary>
    public void SetCharacterThumbnail(CharacterForBattle btUnit, bool showCount, int tokenCount)
    {
        _refBattleID = btUnit.BattleID;
        _tokenCount = tokenCount;
        _isInDrawing = false;

        if (btUnit.Body != null)
        {
            _imgThumb.spriteName = btUnit.Body.ThumbName;
            _imgThumbBg.spriteName = "ui_unitThumb_bg_" + btUnit.Body.Grade.ToString().ToLower();
        }
        else
        {
            // NPC battle IDs are "uName_n".
            int sep = _refBattleID.LastIndexOf('_');
            string uName = sep > 0 ? _refBattleID.Substring(0, sep) : _refBattleID;
            _imgThumb.spriteName = "ui_thumb_" + uName;
            _imgThumbBg.spriteName = "ui_unitThumb_bg_" + CharacterGrade.NORMAL.ToString().ToLower();
        }
        _imgThumb.alpha = 1f;

        _labelTokenCount.gameObject.SetActive(showCount);
        _labelTokenCount.text = _tokenCount.ToString();

        _fxProvoke.SetActive(false);
        _fxAvoid.SetActive(false);
        _objDead.SetActive(false);
        gameObject.SetActive(true);
    }

    public void HideCharacterThumbnail()
    {
        _refBattleID = "";
        _isInDrawing = false;
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Plays one draw on this token. A dodge leaves its tokens; a hit takes one, and the slot is
    /// spent when none are left or the unit died.
    /// </summary>
    public void DrawToken(List<BtCharThumbFXType> fxTypes)
    {
        bool isAvoided = fxTypes.Contains(BtCharThumbFXType.AVOID);
        bool isDead = fxTypes.Contains(BtCharThumbFXType.DEAD);

        _fxProvoke.SetActive(fxTypes.Contains(BtCharThumbFXType.PROVOKE));
        _fxAvoid.SetActive(isAvoided);

        if (!isAvoided)
        {
            _tokenCount = Mathf.Max(0, _tokenCount - 1);
            _labelTokenCount.text = _tokenCount.ToString();
        }

        if (isDead)
        {
            _objDead.SetActive(true);
            _imgThumb.alpha = 0.5f;
        }

        _isInDrawing = isDead || (!isAvoided && _tokenCount <= 0);
    }
}
