/// <summary>
/// Parent of the popups, tooltips and messages.
/// </summary>
public class PopupLayer : LayerBase<PopupLayer>
{
}
