// Plain stand-in for OutlineFx (OutlineFx.OutlineFx): not the plug-in itself. Draws no outline; keeps its colour.
using UnityEngine;

namespace OutlineFx
{
    /// <summary>Outline drawn around the object's renderers in Color.</summary>
    public class OutlineFx : MonoBehaviour
    {
        public Color Color { get; set; } = Color.white;
    }
}
