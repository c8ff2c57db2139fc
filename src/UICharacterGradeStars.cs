using UnityEngine;

/// <summary>
/// A character's grade as stars: one for NORMAL, two for RARE, three for UNIQUE, four for
/// LEGENDARY.
/// </summary>
public class UICharacterGradeStars : MonoBehaviour
{
    [SerializeField] private UISprite[] _stars;

    public void SetCharacterGrade(CharacterGrade grade)
    {
        int numOfStars = Mathf.Max(0, (int)grade) + 1;
        for (int i = 0; i < _stars.Length; i++)
        {
            _stars[i].gameObject.SetActive(i < numOfStars);
        }
    }
}
