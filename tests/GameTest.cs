using System;
using System.IO;
using System.Reflection;
using StandIn;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Base of every test: each starts from a fresh scene, empty PlayerPrefs and a disconnected Photon.</summary>
public abstract class GameTest : IDisposable
{
    private const BindingFlags Members = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;

    protected GameTest()
    {
        Host.PersistentDataPath = Path.Combine(Path.GetTempPath(), "Energy Boat Challenge tests " + Environment.ProcessId);
        Host.SceneBuilder = null;
        Host.Reset();
    }

    public void Dispose()
    {
        Host.SceneBuilder = null;
        Host.Reset();
    }

    /// <summary>Sets a serialized field, as the scene or asset file does in Unity.</summary>
    protected static T Set<T>(T target, string field, object value)
    {
        FieldOf(target.GetType(), field).SetValue(target, value);
        return target;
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

    private static FieldInfo FieldOf(Type type, string field)
    {
        for (; type != null; type = type.BaseType)
        {
            FieldInfo info = type.GetField(field, Members | BindingFlags.DeclaredOnly);
            if (info != null)
            {
                return info;
            }
        }
        throw new MissingFieldException(field);
    }
}
