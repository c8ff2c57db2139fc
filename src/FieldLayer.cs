/// <summary>
/// Parent of the objects that stand on the stage field, such as HUDs and thumbnails.
/// </summary>
public class FieldLayer : LayerBase<FieldLayer>
{
}
