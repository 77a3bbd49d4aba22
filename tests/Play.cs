using System;
using System.IO;
using System.Reflection;
using Example;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One run of the start, as a user drives it: typed commands through the example's session, with a
/// persistent folder of its own. The output is what the run printed since the last read.
/// </summary>
public sealed class Play : IDisposable
{
    readonly StringWriter _out = new StringWriter();
    int _read;
    public readonly Session Session;
    public readonly string Folder;

    public Play(bool boot = true, string folder = null)
    {
        Folder = folder ?? Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
        Application.persistentDataPath = Folder;
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        Application.systemLanguage = SystemLanguage.English;
        // The data loader keeps its state in statics, as it would across one player's life.
        typeof(cGSFUDataLoader).GetField("_state", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, 0);
        Session = new Session(_out);
        Session.Start();
        if (boot) Run("wait 4");
    }

    /// <summary>Runs the commands; returns what was printed meanwhile.</summary>
    public string Run(params string[] commands)
    {
        foreach (var c in commands) Session.Run(c);
        string all = _out.ToString(), now = all.Substring(_read);
        _read = all.Length;
        return now;
    }

    /// <summary>From the menu through the new-game popups into the running first level.</summary>
    public string NewGame()
    {
        return Run("click New game", "click Start", "click Set out", "wait 2.5", "click Just go", "wait 0.2");
    }

    public static cGameManager Game { get { return cGameManager.main; } }

    public void Dispose()
    {
        Session.Dispose();
        Engine.Reset();
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        try { Directory.Delete(Folder, true); } catch (IOException) { }
    }
}
