using System;
using System.IO;
using Assets.Scripts;
using UnityEngine;
using Xunit;

// The scripts keep static state, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts with no saved data, no cached online scores and no input held, and drives the
/// game through the host's commands.
/// </summary>
public abstract class GameTest
{
    protected static readonly Color Lit = new Color(1, 1, 1, 1);
    protected static readonly Color Dim = new Color(0.4f, 0.4f, 0.4f, 0.8f);
    protected static readonly Color CarLit = new Color(0.4f, 0.8f, 0.8f, 0.8f);
    protected static readonly Color CarDim = new Color(0.6f, 0.6f, 0.6f, 0.4f);

    protected GameTest()
    {
        PlayerPrefs.DeleteAll();
        PlayerLoop.HasQuit = false;
        Input.Axes.Clear();
        foreach (var track in Scenes.Tracks)
        {
            Singleton<SingletonScores>.Instance.SetOnlineHiscores(track, null);
        }
    }

    protected static PlayerData Saved => PlayerData.LoadPlayerData();

    protected static void Do(params string[] commands)
    {
        foreach (var command in commands)
        {
            Program.Execute(command);
        }
    }

    /// <summary>
    /// What the game logs while the commands run.
    /// </summary>
    protected static string Log(params string[] commands)
    {
        var console = Console.Out;
        var log = new StringWriter();
        Console.SetOut(log);
        try
        {
            Do(commands);
        }
        finally
        {
            Console.SetOut(console);
        }
        return log.ToString();
    }

    /// <summary>
    /// How often the ad is hidden while the commands run.
    /// </summary>
    protected static int AdHides(params string[] commands)
    {
        var hidden = 0;
        Action<bool> onHide = shown => hidden++;
        WinStatic.HideAd += onHide;
        try
        {
            Do(commands);
        }
        finally
        {
            WinStatic.HideAd -= onHide;
        }
        return hidden;
    }

    protected static T Find<T>(string name)
    {
        return GameObject.Find(name).GetComponent<T>();
    }

    /// <summary>
    /// A player who has seen the tutorial starts a race from the menu; the countdown runs out.
    /// </summary>
    protected static Engine Race(int car = 1, string trackButton = "ActiveValleyRing", bool soundsOn = true)
    {
        PlayerData.SavePlayerData(new PlayerData { Name = "Ann", GraphicsQuality = 2, SoundsOn = soundsOn, TutorialShown = true, Car = car });
        Program.Start();
        Do("click " + trackButton, "click StartGame", "frames 250");
        return GameObject.FindWithTag("Player").GetComponent<Engine>();
    }

    /// <summary>
    /// Both laps: the three checkpoints in order, then the finish.
    /// </summary>
    protected static void DriveTwoLaps()
    {
        for (var lap = 0; lap < 2; lap++)
        {
            Do("enter Checkpoint1", "enter Checkpoint2", "enter Checkpoint3", "enter Finish");
        }
    }
}
