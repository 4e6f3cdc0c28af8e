using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using StandIn;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Base of every test: each starts from a fresh scene, empty PlayerPrefs and a disconnected Photon.</summary>
public abstract class GameTest : IDisposable
{
    /// <summary>
    /// Non-public members too, so that serialized private fields and Unity callbacks can be
    /// reached.
    /// </summary>
    private const BindingFlags Members = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;

    protected GameTest()
    {
        // A folder per process, so separate test runs never share saved data.
        Host.PersistentDataPath = Path.Combine(Path.GetTempPath(), "Energy Boat Challenge tests " + Environment.ProcessId);
        Host.SceneBuilder = null;
        Host.Reset();
        // The field is static and would outlive a test; the failed-join test expects it empty.
        ReconnectHelper.LastRoomCode = "";
    }

    public void Dispose()
    {
        Host.SceneBuilder = null;
        // Resets again on the way out, so one test's scene and network state never reach the next.
        Host.Reset();
    }

    /// <summary>Sets a serialized field, as the scene or asset file does in Unity.</summary>
    protected static T Set<T>(T target, string field, object value)
    {
        // FieldOf also looks in base classes, so inherited private fields work.
        FieldOf(target.GetType(), field).SetValue(target, value);
        return target;
    }

    /// <summary>A script on a new object, its serialized fields (name, value, ...) set before Awake, as a scene file does.</summary>
    protected static T Build<T>(params object[] fields) where T : UnityEngine.Component
    {
        UnityEngine.GameObject go = new UnityEngine.GameObject(typeof(T).Name);
        // Awake is held back until the object is activated, after the fields are set.
        go.SetActive(false);
        T component = go.AddComponent<T>();
        // Fields come in name/value pairs, and an odd count throws on the missing value.
        for (int i = 0; i < fields.Length; i += 2)
        {
            Set(component, (string)fields[i], fields[i + 1]);
        }
        go.SetActive(true);
        return component;
    }

    /// <summary>The loading screen a scene holds and keeps across scenes (the one already there, if any).</summary>
    protected static LoadingScreen NewLoadingScreen()
    {
        // One screen already exists across scene loads, so no second one is made.
        if (LoadingScreen.Instance != null)
        {
            return LoadingScreen.Instance;
        }
        UnityEngine.GameObject root = new UnityEngine.GameObject("Loading screen");
        root.SetActive(false);
        LoadingScreen screen = root.AddComponent<LoadingScreen>();
        object Child(Type type)
        {
            UnityEngine.GameObject go = new UnityEngine.GameObject(type.Name);
            go.transform.SetParent(root.transform);
            return go.AddComponent(type);
        }
        Set(screen, "_LoadingScreen", Child(typeof(UnityEngine.CanvasGroup)));
        Set(screen, "_welcomeScreen", Child(typeof(UnityEngine.CanvasGroup)));
        Set(screen, "_message", Child(typeof(TMPro.TextMeshProUGUI)));
        Set(screen, "_sceneHelper", UnityEngine.ScriptableObject.CreateInstance<SceneHelper>());
        // Sets _fadeImage0 to _fadeImage4.
        for (int i = 0; i < 5; i++)
        {
            Set(screen, "_fadeImage" + i, Child(typeof(UnityEngine.UI.Image)));
        }
        root.SetActive(true);
        return screen;
    }

    /// <summary>Reads a field that the game keeps to itself.</summary>
    protected static TValue Get<TValue>(object target, string field)
    {
        return (TValue)FieldOf(target.GetType(), field).GetValue(target);
    }

    /// <summary>Calls a method as Unity or a button wired in the editor does.</summary>
    protected static object Call(object target, string method, params object[] args)
    {
        for (Type type = target.GetType(); type != null; type = type.BaseType)
        {
            // Overloads are matched on the runtime types of the arguments, so no argument may be
            // null. DeclaredOnly with the loop lets private methods of base classes be found.
            MethodInfo info = type.GetMethod(method, Members | BindingFlags.DeclaredOnly, null, Array.ConvertAll(args, a => a.GetType()), null);
            if (info == null && args.Length == 0)
            {
                info = type.GetMethod(method, Members | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
            }
            if (info != null)
            {
                return info.Invoke(target, args);
            }
        }
        throw new MissingMethodException(target.GetType().Name, method);
    }

    /// <summary>Runs the inspector's context-menu entry of that name, as the editor does.</summary>
    protected static void Menu(object target, string item)
    {
        // Throws if no method carries that menu entry.
        target.GetType().GetMethods(Members).First(m => m.GetCustomAttributes<UnityEngine.ContextMenu>().Any(a => a.menuItem == item)).Invoke(target, null);
    }

    private static string s_webServerUrl;

    /// <summary>Points the game at the web server stand-in, started once on a free local port.</summary>
    protected static string UseWebServer()
    {
        if (s_webServerUrl == null)
        {
            // Port 0 lets the system pick a free port; the probe is stopped so the server can bind
            // it.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            // A background thread does not keep the test process alive when the tests end.
            new Thread(() => Program.Main(new[] { port.ToString() })) { IsBackground = true }.Start();
            s_webServerUrl = "http://127.0.0.1:" + port;
            // Gives the server time to start listening before the first request.
            Thread.Sleep(300);
        }
        // The server starts once per process, but the URL is set on every call, since each test
        // starts from a fresh state.
        return GameServer.Url = s_webServerUrl;
    }

    private static FieldInfo FieldOf(Type type, string field)
    {
        for (; type != null; type = type.BaseType)
        {
            // DeclaredOnly skips inherited members, so each base type is searched in turn.
            FieldInfo info = type.GetField(field, Members | BindingFlags.DeclaredOnly);
            if (info != null)
            {
                return info;
            }
        }
        throw new MissingFieldException(field);
    }
}
