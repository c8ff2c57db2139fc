// Plain stand-in for UI Particle (UIParticleAttractor): not the plug-in itself. Attracts nothing visible.
using UnityEngine;

/// <summary>Pulls UI particles to a target; the game only enables and disables it.</summary>
public class UIParticleAttractor : MonoBehaviour { }
