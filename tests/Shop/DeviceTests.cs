using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using StandIn;
using UnityEngine;
using Xunit;

public class DeviceTests : GameTest
{
    private static string s_serverUrl;

    [Fact]
    public void AnElementNotMeantForDesktopIsHiddenOnStart()
    {
        GameObject hidden = new GameObject("Touch controls");
        hidden.SetActive(false);
        hidden.AddComponent<PlatformDependentElement>()._standalone = false;
        GameObject shown = new GameObject("Quit button");
        shown.AddComponent<PlatformDependentElement>();

        hidden.SetActive(true);

        Assert.False(hidden.activeSelf);
        Assert.True(shown.activeSelf);
    }

    [Fact]
    public async Task StatisticsArePostedToTheGameServerOnStart()
    {
        if (s_serverUrl == null)
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            new Thread(() => Program.Main(new[] { port.ToString() })) { IsBackground = true }.Start();
            s_serverUrl = "http://127.0.0.1:" + port;
            Thread.Sleep(300);
        }
        GameServer.Url = s_serverUrl;
        Host.ApplicationVersion = "4.2.1";

        new GameObject("Statistics").AddComponent<PlayerStatisticSender>();
        for (int i = 0; i < 4; i++)
        {
            Host.Step(1);
            Host.WaitForWebRequests();
        }

        string posted = await new HttpClient().GetStringAsync(s_serverUrl + "/statistics");
        Assert.Contains("\"platform\":\"" + Application.platform + "\",\"version\":\"4.2.1\"", posted);
        Assert.Contains(Host.LogLines, l => l.StartsWith("GameServer: Posted to /statistics"));
    }
}
