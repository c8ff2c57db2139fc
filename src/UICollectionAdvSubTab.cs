/*
 * Colors every sprite of a grade sub-tab. An active UNIQUE tab uses the unique character color, an
 * active tab of any other grade uses the rare color, and any inactive tab turns Brown300.
 */
using UnityEngine;

public class UICollectionAdvSubTab : MonoBehaviour
{
    [SerializeField] private UISprite[] _sprites;
    /// <summary>
    /// Set in the inspector; the adventurer list compares it with its current grade to decide which
    /// tab is active.
    /// </summary>
    [SerializeField] private CharacterGrade _tabGrade;

    public CharacterGrade Grade => _tabGrade;
    
    #region Method
    public void Set(bool isActive)
    {
        if (isActive)
        {
            switch (_tabGrade)
            {
                case CharacterGrade.UNIQUE:
                    SetSpriteColor(UIColor.CharUnique);
                    return;
                case CharacterGrade.RARE:
                default:
                    SetSpriteColor(UIColor.CharRare);
                    return;
            }
        }

        SetSpriteColor(UIColor.Brown300);
    }

    private void SetSpriteColor(Color color)
    {
        foreach (var sprite in _sprites)
        {
            sprite.color = color;
        }
    }
    #endregion Method
}
