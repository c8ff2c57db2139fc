// Plain stand-in for Steamworks integration (HeathenEngineering.SteamworksIntegration): not the plug-in itself. No Steam client: nothing is initialised.
using UnityEngine;

namespace HeathenEngineering.SteamworksIntegration
{
    /// <summary>Would create the Steamworks objects; with no Steam client it creates nothing.</summary>
    public class SteamworksCreator : MonoBehaviour { }

    /// <summary>Steam Input: never initialised here, so current stays null and no Steam controller is seen.</summary>
    public class SteamInputManager : MonoBehaviour
    {
        public static SteamInputManager current { get; private set; }

        /// <summary>Re-reads the connected Steam Input controllers (there are none).</summary>
        public void RefreshNow() { }

        /// <summary>The Steam Input type of the active controller, or "" when Steam Input has none.</summary>
        public static string GetSteamInputControllerType() => "";
    }
}
