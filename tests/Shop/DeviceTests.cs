/*
 * Checks two start-up behaviours. PlatformDependentElement hides its object when the flag for the
 * current platform is cleared. PlayerStatisticSender posts the platform and application version to
 * a local web server. Host sets the platform and version, steps frames and waits for web requests.
 */
using System.Net.Http;
using System.Threading.Tasks;
using StandIn;
using UnityEngine;
using Xunit;

public class DeviceTests : GameTest
{
    [Fact]
    public void AnElementNotMeantForDesktopIsHiddenOnStart()
    {
        GameObject hidden = new GameObject("Touch controls");
        hidden.SetActive(false);
        // Only the desktop flag is cleared, so this object hides itself on activation on the
        // test's starting platform, while the button with every flag left on stays active.
        hidden.AddComponent<PlatformDependentElement>()._standalone = false;
        GameObject shown = new GameObject("Quit button");
        shown.AddComponent<PlatformDependentElement>();

        hidden.SetActive(true);

        Assert.False(hidden.activeSelf);
        Assert.True(shown.activeSelf);

        // On Android the flags give the opposite result: the touch controls stay, and the button
        // with _android cleared hides itself.
        Host.Platform = RuntimePlatform.Android;
        GameObject touch = new GameObject("Touch controls"), quit = new GameObject("Quit button");
        touch.AddComponent<PlatformDependentElement>()._standalone = false;
        quit.SetActive(false);
        quit.AddComponent<PlatformDependentElement>()._android = false;
        quit.SetActive(true);
        Assert.True(touch.activeSelf);
        Assert.False(quit.activeSelf);
    }

    [Fact]
    public async Task StatisticsArePostedToTheGameServerOnStart()
    {
        string url = UseWebServer();
        Host.ApplicationVersion = "4.2.1";

        new GameObject("Statistics").AddComponent<PlayerStatisticSender>();
        // Four frames, each followed by a wait for web requests, give the sender time to post
        // before the server's record is read back.
        for (int i = 0; i < 4; i++)
        {
            Host.Step(1);
            Host.WaitForWebRequests();
        }

        string posted = await new HttpClient().GetStringAsync(url + "/statistics");
        Assert.Contains("\"platform\":\"" + Application.platform + "\",\"version\":\"4.2.1\"", posted);
        Assert.Contains(Host.LogLines, l => l.StartsWith("GameServer: Posted to /statistics"));
    }
}
