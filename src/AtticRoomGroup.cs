using UnityEngine;

/// <summary>
/// One attic room prefab: its interactable objects and the stretch of floor Sara can walk on.
/// </summary>
public class AtticRoomGroup : MonoBehaviour
{
    [SerializeField] private AtticObject[] _atticObjects;
    /// <summary>
    /// Left and right x of the walkable floor, relative to the room.
    /// </summary>
    [SerializeField] private Vector2 _playableRangeX;

    public AtticObject[] AtticObjects => _atticObjects;

    /// <summary>
    /// The walkable range in world x.
    /// </summary>
    public Vector2 GetPlayableRangeX()
    {
        float roomX = transform.position.x;
        return new Vector2(roomX + _playableRangeX.x, roomX + _playableRangeX.y);
    }

    public void DespawnIndicatorUIs()
    {
        foreach (var atticObject in _atticObjects)
        {
            if (atticObject.speechBubbleUI == null)
                continue;

            UILoader.Despawn(atticObject.speechBubbleUI.transform);
            atticObject.speechBubbleUI = null;
        }
    }
}
