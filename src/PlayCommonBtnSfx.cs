/*
 * Plays the shared button sounds, looked up by name, on pointer enter and press down; each flag
 * can switch its sound off.
 */
using UnityEngine;

public class PlayCommonBtnSfx : MonoBehaviour
{
    [SerializeField] bool hoverSound = true;
    [SerializeField] bool pressSound = true;
   
    void OnHover (bool isOver)
    {
        if (isOver && hoverSound)
        {
            SoundManager.Instance.PlaySoundByName("sfx_commonbtn_hover");
        }
    }

    void OnPress (bool isPressed)
    {
        if (isPressed && pressSound)
        {
            SoundManager.Instance.PlaySoundByName("sfx_commonbtn_press");
        }
    }
}
