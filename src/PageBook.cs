using UnityEngine;
using UnityEngine.UI;

public class PageBook : MonoBehaviour
{
    /// <summary>
    /// Opens the rulebook directly on its guest book section, after the click sound.
    /// </summary>
    public void OnClickBtn_BookofBook()
    {
        AudioManager.Instance.PlaySound(UISfx.Click.ToString());

        UIRulebook.Instance.Show(EDocSubIndex.GuestBook);
    }
}
