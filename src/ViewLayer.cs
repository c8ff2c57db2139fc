/// <summary>
/// Parent of the views that ViewLoader loads.
/// </summary>
public class ViewLayer : LayerBase<ViewLayer>
{
}
