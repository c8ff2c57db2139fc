/*
 * Button handler that plays the common press sound and opens the rulebook at its GuestBook
 * section.
 */
using UnityEngine;
using UnityEngine.UI;

public class PageBook : MonoBehaviour
{
    public void OnClickBtn_BookofBook()
    {
        SoundManager.Instance.PlaySoundByName("sfx_commonbtn_press");

        UIRulebook.Instance.Show(EDocSubIndex.GuestBook);
    }
}
