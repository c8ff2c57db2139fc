/*
 * Loads the shared notice popup prefab and fills its title and description labels. The static Show
 * logs an error and returns null when the popup fails to load.
 */
using UnityEngine;

public class NoticePopup : PopupBase
{
    public UILabel titleText;
    public UILabel descText;

    public static NoticePopup Show(string title, string description, PopupCloseCallback closeCallback = null)
    {
        var popup = Show<NoticePopup>("Prefabs/UI/Popups/CommonNoticePopup", closeCallback);
        if (popup == null)
        {
            Debug.LogError("Failed To Load Popup");
            return null;
        }

        popup.Init(title, description);
        return popup;
    }

    public void Init(string title, string description)
    {
        titleText.text = title;
        descText.text = description;
    }
}
