// Plain stand-in for 2D weather effects (AkilliMum.SRP.D2WeatherEffects.URP.D2FogsSprite): not the plug-in itself. Draws nothing.
using UnityEngine;

namespace AkilliMum.SRP.D2WeatherEffects.URP
{
    /// <summary>Camera fog effect component; only looked up by the game.</summary>
    public class D2FogsSprite : MonoBehaviour { }
}
