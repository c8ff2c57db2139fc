// Plain stand-in for the Unity engine (UnityEngine.Rendering, URP's post-processing): not the engine itself.
// Settings are kept; nothing is rendered.

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode { Off = 0, On = 1, TwoSided = 2, ShadowsOnly = 3 }

    /// <summary>Only as far as <c>using static UnityEngine.Rendering.DebugUI;</c> needs.</summary>
    public static class DebugUI { }

    /// <summary>The weight is kept.</summary>
    public class Volume : MonoBehaviour
    {
        public float weight = 1f;
    }
}

// Only as far as the callers' "using UnityEngine.Rendering.Universal;" needs.
namespace UnityEngine.Rendering.Universal
{
}
