// Plain stand-in for the Unity engine (UnityEngine.U2D): not the engine itself.
namespace UnityEngine.U2D
{
    /// <summary>The packed sprites are not here: GetSprite gives a blank sprite with the asked name.</summary>
    public class SpriteAtlas : Object
    {
        public Sprite GetSprite(string name) { return new Sprite { name = name }; }
    }
}
