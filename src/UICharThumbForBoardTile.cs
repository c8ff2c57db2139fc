/*
 * Board-tile thumbnail that uses the depth background and exposes one-shot markers for favorite,
 * down, staying and happening, each switched on by its call. OnDisable switches all of them off,
 * so a reused thumbnail starts clean.
 */
using UnityEngine;

public class UICharThumbForBoardTile : CharacterThumbnail
{
    [SerializeField] private GameObject _favoriteEffect;
    [SerializeField] private GameObject _downEffect;
    [SerializeField] private GameObject _stayingEffect;
    [SerializeField] private GameObject _hpnCard;

    private bool _isFavorite = false;
    private bool _isUniqueHpn = false;
    private bool _isNormalHpn = false;
    private bool _isSweetDreamed = false;
    private Vector3 revisingPosition = new Vector3(0f, 0f, 0f);

    public override void SetCharacterThumbnail(CharacterInStage character)
    {
        base.SetCharacterThumbnail(character);
        // The background name is built from the lowercased grade plus a depth suffix, so a HERO
        // grade gives "ui_unitThumb_bg_hero_depth".
        characterThumbBg.spriteName = "ui_unitThumb_bg_" + character.Grade.ToString().ToLower() + "_depth";
    }

    public void SetHpnIcon()
    {
        _hpnCard.SetActive(true);
        Debug.Log("해프닝 발생 !");
    }

    public void PlayFavoriteEffect()
    {
        _favoriteEffect.SetActive(true);
    }

    public void PlayDownEffect()
    {
        _downEffect.SetActive(true);
    }

    public void PlayStayingEffect()
    {
        _stayingEffect.SetActive(true);
    }

    private void OnDisable()
    {
        _favoriteEffect.SetActive(false);
        _downEffect.SetActive(false);
        _hpnCard.SetActive(false);
        _stayingEffect.SetActive(false);
    }


}
