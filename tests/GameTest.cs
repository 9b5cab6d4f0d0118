// Starts each test from nothing, as the example starts the game, and keeps what the game logs.
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest : IDisposable
{
    protected readonly List<string> log = new List<string>();

    protected GameTest()
    {
        Host.Reset();
        Levels.Register();
        ControlMobileUI.throttleInputUI = ControlMobileUI.brakeInputUI = ControlMobileUI.ReverseInput = false;
        MainMenu.map_id = 1;
        Application.logMessageReceived += Keep;
    }

    void Keep(string message, string stackTrace, LogType type) => log.Add(type == LogType.Log ? message : type + ": " + message);

    public void Dispose()
    {
        Application.logMessageReceived -= Keep;
        Assert.DoesNotContain(log, l => l.StartsWith("Exception"));
    }

    protected static void Run(params string[] lines)
    {
        foreach (string line in lines) Commands.Run(line);
    }

    /// <summary>Plays frames until the condition holds, for at most about ten seconds.</summary>
    protected static void Until(Func<bool> condition)
    {
        for (int i = 0; i < 500 && !condition(); i++) Commands.Frame();
        Assert.True(condition());
    }

    protected static GameObject Find(string path) => GameObject.Find(path);

    protected static string TextAt(string path) => Find(path).GetComponent<UnityEngine.UI.Text>().text;

    protected bool Logged(string part) => log.Exists(l => l.Contains(part));
}
