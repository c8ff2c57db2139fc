// Plain stand-in for Text Animator (Febucci.UI and its sub-namespaces): not the library itself.
// The game's files import these namespaces but use none of their types; one small type each makes the
// namespaces exist.
namespace Febucci.UI.Core
{
    /// <summary>Base of the text animators.</summary>
    public abstract class TAnimCore : UnityEngine.MonoBehaviour { }
}

namespace Febucci.UI.Core.Parsing
{
    /// <summary>An event tag met in the text: its name and parameters.</summary>
    public struct EventMarker { public string name; public string[] parameters; }
}

namespace Febucci.UI.Effects
{
    /// <summary>Base of the letter effects.</summary>
    public abstract class AnimationScriptableBase : UnityEngine.ScriptableObject { }
}

namespace Febucci.UI.Styles
{
    /// <summary>A style tag and the rich text it opens and closes with.</summary>
    public struct Style { public string styleTag, openingTag, closingTag; }
}

namespace Febucci.UI
{
    /// <summary>The animator for TextMesh Pro text.</summary>
    public class TextAnimator_TMP : Core.TAnimCore { }
}
