// Plain stand-in for the Unity engine (UnityEngine.Playables): not the engine itself.
// Only as far as the callers' "using UnityEngine.Playables;" needs.
namespace UnityEngine.Playables
{
}
