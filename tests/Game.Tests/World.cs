using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class TestStart
{
    // Takes the game's first static values before any test runs.
    [System.Runtime.CompilerServices.ModuleInitializer]
    internal static void FirstValues() { System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(GameHost).TypeHandle); }
}

// Starts the game's persistent managers in a scene of their own, on a save folder, as the main scene has them.
static class World
{
    public static string NewSaveFolder()
    {
        string dir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        return dir;
    }

    public static void Start(string saveFolder)
    {
        Runtime.Reset();
        GameHost.ResetStatics();
        Application.persistentDataPath = saveFolder;
        Runtime.RegisterScene("Test", MainScene.Managers);
        Runtime.LoadScene("Test");
        Frames(2);
    }

    public static void Frames(int count)
    {
        for (int i = 0; i < count; i++) Runtime.Step();
    }
}

// Types a player's commands into the host and returns what it printed.
static class Play
{
    public static string Run(params string[] commands)
    {
        var output = new System.Text.StringBuilder();
        foreach (string command in commands) output.Append(GameHost.Execute(command));
        return output.ToString();
    }
}
