// Stand-in for the Unity player: starts the first scene's start object and runs the frame loop.
// Usage: dotnet run --project stubs/Start -- [frames]   (default 600 frames, ten seconds of game time)
using System;
using StandIn;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
    public static int Main(string[] args)
    {
        int frames = args.Length > 0 ? int.Parse(args[0]) : 600;
        SceneManager.sceneLoaded += (scene, mode) => Console.WriteLine($"Scene loaded: \"{scene.name}\" (build index {scene.buildIndex})");
        new GameObject("Startup").AddComponent<Startup>();
        Host.Step(frames);
        return 0;
    }
}
