using UnityEngine;

/// <summary>
/// Title menu entry: while hovered its label grows to the focus size and its hover mark shows.
/// </summary>
public class UIButtonTitleMenu : UIButton
{
    [SerializeField] private UILabel _label;
    [SerializeField] private GameObject _objHoverMark;
    [SerializeField] private int _fontSizeHover = 54;
    [SerializeField] private int _fontSizeNormal = 40;

    public override void OnHover(bool isOver)
    {
        base.OnHover(isOver);
        SetHoverLook(isOver);
    }

    /// <summary>
    /// Shows the hover state at once, for the entry the menu focuses without a pointer event.
    /// </summary>
    public void SetActiveHoverDirectly()
    {
        SetState(State.Hover, true);
        SetHoverLook(true);
    }

    private void SetHoverLook(bool isOver)
    {
        _label.fontSize = isOver ? _fontSizeHover : _fontSizeNormal;
        _objHoverMark.SetActive(isOver);
    }
}
