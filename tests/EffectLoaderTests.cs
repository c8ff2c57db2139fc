/*
 * Checks that Despawn leaves an object made outside the pool active and that Spawn with null gives
 * null. EngineLoop is reset before and after each test, and the assembly attribute runs the test
 * classes one at a time.
 */
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Effects are spawned from Resources through the pool (EffectLoader, ResourceManager, SpawnPool).</summary>
public class EffectLoaderTests : System.IDisposable
{
    public EffectLoaderTests() { EngineLoop.Reset(); }
    public void Dispose() { EngineLoop.Reset(); }

    [Fact]
    public void ObjectsNotFromThePoolAreNotDespawned()
    {
        var stranger = new GameObject("stranger");
        ResourceManager.Instance.Despawn(stranger.transform);
        Assert.True(stranger.activeSelf);
        Assert.Null(EffectLoader.Spawn(null));
    }
}
