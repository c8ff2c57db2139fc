using UnityEngine;

public class UIManageInnCampTab : UIButtonCallbackController
{
    [SerializeField] GameObject _imgSelected;

    /// <summary>
    /// The tab object itself is hidden when selected and shown otherwise; _imgSelected is not used.
    /// </summary>
    public void SetSelected(bool isSelect)
    {
        gameObject.SetActive(!isSelect);
    }
}
