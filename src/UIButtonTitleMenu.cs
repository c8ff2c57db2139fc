using UnityEngine;

/// <summary>
/// Title menu entry, on the entry's label: while hovered the label grows to the focus size and the
/// hover mark shows.
/// </summary>
public class UIButtonTitleMenu : MonoBehaviour
{
    [SerializeField] private GameObject _objHoverMark;
    [SerializeField] private int _fontSizeHover = 54;
    [SerializeField] private int _fontSizeNormal = 40;

    /// <summary>
    /// OnHover event from NGUI.
    /// </summary>
    private void OnHover(bool isOver)
    {
        SetHoverLook(isOver);
    }

    /// <summary>
    /// Shows the hover look at once, for the entry the menu focuses without a pointer event.
    /// </summary>
    public void SetActiveHoverDirectly()
    {
        SetHoverLook(true);
    }

    private void SetHoverLook(bool isOver)
    {
        GetComponent<UILabel>().fontSize = isOver ? _fontSizeHover : _fontSizeNormal;
        _objHoverMark.SetActive(isOver);
    }
}
