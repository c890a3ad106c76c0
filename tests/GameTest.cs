// Each test starts from an empty world with its own saved data, and plays through the host's commands.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public abstract class GameTest : IDisposable
{
    readonly StringWriter output = new StringWriter();
    readonly TextWriter console = Console.Out;

    protected GameTest()
    {
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString()));
        Engine.Reset();
        Console.SetOut(output);
    }

    public void Dispose() { Console.SetOut(console); }

    protected void Start(string scene = "MainMenu") { Program.Start(scene); }

    protected void Run(params string[] lines) { foreach (string line in lines) Program.Run(line); }

    // What the host printed since the last call.
    protected string Printed()
    {
        string text = output.ToString();
        output.GetStringBuilder().Clear();
        return text;
    }

    protected static GameObject Find(string path) { return GameObject.Find(path); }
    protected static T Get<T>(string path) { return GameObject.Find(path).GetComponent<T>(); }

    // The clips of the owner's sound objects that are playing.
    protected static List<string> Playing(GameObject owner)
    {
        var names = new List<string>();
        foreach (Transform t in owner.transform)
            if (t.GetComponent<AudioSource>().isPlaying) names.Add(t.GetComponent<AudioSource>().clip.name);
        return names;
    }
}
