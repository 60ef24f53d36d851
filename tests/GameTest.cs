using System;
using System.IO;
using System.Linq;
using GoogleMobileAds;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from the state of a new process and drives the start program's own scene
/// with its own commands; what the program and the stand-ins print is kept in output.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected StringWriter output;
    readonly TextWriter console = Console.Out;

    protected GameTest()
    {
        Fresh();
    }

    public void Dispose()
    {
        Console.SetOut(console);
    }

    protected void Fresh()
    {
        output = new StringWriter();
        Console.SetOut(output);
        Engine.Reset();
        AdNetwork.fills = true;
        InfoClass.setAds(null);
        InfoClass.setGpgs(null);
        InfoClass.adsControlled = InfoClass.gpgsOn = InfoClass.weCanShowAds = false;
        InfoClass.setContinued(false);
        InfoClass.setReturnToGame(false);
    }

    protected static void Run(params string[] commands)
    {
        foreach (string command in commands)
        {
            Host.Run(command);
        }
    }

    protected static string ScreenShown
    {
        get
        {
            string status = Host.Status();
            int at = status.IndexOf("screen=") + 7;
            return status.Substring(at, status.IndexOf(" level=") - at);
        }
    }

    protected static int Pref(string key)
    {
        return PlayerPrefs.GetInt(key);
    }

    protected int Printed(string text)
    {
        return output.ToString().Split('\n').Count(line => line.Contains(text));
    }

    protected static bool Unlocked(string achievement)
    {
        return Social.achievements.TryGetValue(achievement, out double progress) && progress >= 100;
    }

    protected static PlayerEvents Events => Scene.ball.GetComponent<PlayerEvents>();

    protected static Obstacle[] Obstacles => Engine.Active().Select(o => o.GetComponent<Obstacle>()).Where(o => o != null).ToArray();

    /// <summary>
    /// Play, a touch in the middle, and seconds of the run.
    /// </summary>
    protected static void PlayFor(float seconds)
    {
        Run("play", "touch 0.5", "wait " + seconds);
    }
}
