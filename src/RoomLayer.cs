/// <summary>
/// Parent of the attic room groups.
/// </summary>
public class RoomLayer : LayerBase<RoomLayer>
{
}
