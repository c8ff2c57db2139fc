using UnityEngine;

/// <summary>
/// The "wants to enter the inn" marker, tinted by the character's grade and sized by its caller.
/// </summary>
public class CharacterHUDIndicator : MonoBehaviour
{
    [SerializeField] private UISprite _imgIndicator;

    public void InitIndicator(CharacterInStage character, int width, int height)
    {
        _imgIndicator.width = width;
        _imgIndicator.height = height;

        switch (character.Grade)
        {
            case CharacterGrade.RARE:
                _imgIndicator.color = UIColor.CharRare;
                break;
            case CharacterGrade.UNIQUE:
                _imgIndicator.color = UIColor.CharUnique;
                break;
            default:
                _imgIndicator.color = UIColor.CharNormal;
                break;
        }
    }
}
