/*
 * Plays an optional sound when the pointer enters the button and another when it is pressed down;
 * leaving and releasing play nothing.
 */
using UnityEngine;

/// <summary>
/// 버튼에 사운드를 묶어 자동으로 재생시켜주는 스크립트
/// </summary>
public class PlayButtonSfx : MonoBehaviour
{
    [SerializeField] SoundDataAsset hoverSoundDataAsset;
    [SerializeField] SoundDataAsset pressSoundDataAsset;

    private void OnHover(bool isOver)
    {
        if (isOver)
        {
            // An unassigned asset just skips the sound.
            if (!hoverSoundDataAsset) return;
            SoundManager.Instance.PlaySound(hoverSoundDataAsset);
        }
    }

    private void OnPress(bool isPressed)
    {
        if (isPressed)
        {
            if (!pressSoundDataAsset) return;
            SoundManager.Instance.PlaySound(pressSoundDataAsset);
        }
    }
}
