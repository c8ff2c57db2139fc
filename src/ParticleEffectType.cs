/// <summary>
/// The reward type GoldAcquireEffect.Play takes: 0 plays "earn", 1 the camp's fame animation.
/// </summary>
public enum ParticleEffectType
{
    GoldAcquire = 0,
    FameAcquire = 1,
}
