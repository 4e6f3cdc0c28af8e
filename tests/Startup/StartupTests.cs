/*
 * Tests that a Startup component opens the intro video scene at build index 1 within two steps.
 * The second test expects migration to run only from an older stored version, to log a single
 * migration step and to store the application version.
 */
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

    [Fact]
    public void AnUpgradeMigratesTheSaveFromTheStoredVersionOnly()
    {
        Host.ApplicationVersion = "10.1.0";
        PlayerPrefs.SetString("LAST_VERSION", "4.0.2");
        DataMigration.StartMigration();
        PlayerPrefs.SetString("LAST_VERSION", "10.0.0");
        DataMigration.StartMigration();

        // The second run starts from 10.0.0 and is expected to log no migration, so only the run
        // from 4.0.2 writes a line.
        Assert.Single(Host.LogLines, l => l.StartsWith("Migrated from"));
        Assert.Contains("Migrated from 4.0.2 to 4.1.0", Host.LogLines);
        Assert.Equal("10.1.0", PlayerPrefs.GetString("LAST_VERSION"));
    }
}
