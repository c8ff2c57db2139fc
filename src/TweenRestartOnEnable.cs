using UnityEngine;

/// <summary>
/// Replays the tweens on its object from the start whenever the object is enabled, or when Play
/// is called.
/// </summary>
public class TweenRestartOnEnable : MonoBehaviour
{
    private void OnEnable()
    {
        Play(true);
    }

    public void Play(bool forward)
    {
        foreach (UITweener tween in GetComponents<UITweener>())
        {
            tween.ResetToBeginning();
            tween.Play(forward);
        }
    }
}
