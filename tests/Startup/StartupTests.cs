using StandIn;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class StartupTests : GameTest
{
    [Fact]
    public void StartingTheGameLoadsTheIntroVideoScene()
    {
        new GameObject("Startup").AddComponent<Startup>();

        Host.Step(2);

        Assert.Equal("Intro Video scene", SceneManager.GetActiveScene().name);
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
    }
}
