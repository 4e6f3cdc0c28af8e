using System;
using StandIn;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Base of every test: each starts from a fresh scene, empty PlayerPrefs and a disconnected Photon.</summary>
public abstract class GameTest : IDisposable
{
    protected GameTest()
    {
        Host.Reset();
    }

    public void Dispose()
    {
        Host.Reset();
    }
}
