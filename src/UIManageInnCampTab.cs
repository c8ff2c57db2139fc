using UnityEngine;

public class UIManageInnCampTab : UIButtonCallbackController
{
    [SerializeField] GameObject _imgSelected;

    /// <summary>
    /// _imgSelected is shown when selected and hidden otherwise.
    /// </summary>
    public void SetSelected(bool isSelect)
    {
        _imgSelected.SetActive(isSelect);
    }
}
