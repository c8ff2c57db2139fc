using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Effects are spawned from Resources through the pool (EffectLoader, ResourceManager, SpawnPool).</summary>
public class EffectLoaderTests : System.IDisposable
{
    public EffectLoaderTests() { EngineLoop.Reset(); }
    public void Dispose() { EngineLoop.Reset(); }

    [Fact]
    public void DespawnedEffectIsReusedAndALiveOneIsNot()
    {
        Transform first = EffectLoader.SpawnByPath("Prefabs/Effects/VfxSkillReserved");
        Assert.NotNull(first);
        Assert.True(first.gameObject.activeInHierarchy);

        EffectLoader.Despawn(first);
        Assert.False(first.gameObject.activeInHierarchy);

        Transform second = EffectLoader.SpawnByPath("Prefabs/Effects/VfxSkillReserved");
        Transform third = EffectLoader.SpawnByPath("Prefabs/Effects/VfxSkillReserved");
        Assert.Same(first, second);
        Assert.NotSame(second, third);
    }

    [Fact]
    public void ObjectsNotFromThePoolAreNotDespawned()
    {
        var stranger = new GameObject("stranger");
        ResourceManager.Instance.Despawn(stranger.transform);
        Assert.True(stranger.activeSelf);
        Assert.Null(EffectLoader.Spawn(null));
    }
}
