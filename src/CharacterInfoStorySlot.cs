using UnityEngine;

/// <summary>
/// One side-story line of a character: NORMAL shows the text, LOCKED shows a lock instead, NONE
/// hides the slot.
/// </summary>
public class CharacterInfoStorySlot : MonoBehaviour
{
    [SerializeField] private UILabel _labelStory;
    [SerializeField] private GameObject _objLocked;

    public void SetText(string story, CharacterPersonalityState state)
    {
        gameObject.SetActive(state != CharacterPersonalityState.NONE);
        _labelStory.text = story;
        _labelStory.gameObject.SetActive(state == CharacterPersonalityState.NORMAL);
        _objLocked.SetActive(state == CharacterPersonalityState.LOCKED);
    }
}
