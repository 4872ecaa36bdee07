/*
 * Drives the game through scripted input steps and checks the race flow: which car spawns at the
 * start, the first-race tutorial, the Ready/Set/Go countdown, checkpoint and lap counting, local
 * best times at the finish, the online hiscore table and the finish panel buttons. Each test
 * either saves player or hiscore data before starting, or calls Race and DriveTwoLaps from the
 * shared base. It then advances frames and inspects scene objects, animator states and texts.
 */
using System;
using System.Linq;
using System.Threading;
using Assets.Scripts;
using MetroPlugin;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class RaceTests : GameTest
{
    [Fact]
    public void OnlyTheChosenCarStandsAtTheStartAndScoresAreAskedOnceATrack()
    {
        // Car = 2 must spawn the coupe at StartPosition and no other car model. GraphicsQuality 0
        // must reach QualitySettings.
        PlayerData.SavePlayerData(new PlayerData { Name = "Ann", GraphicsQuality = 0, TutorialShown = true, Car = 2 });
        Program.Start();
        Do("click StartGame", "frames 1");
        Assert.Null(GameObject.Find("Car_Sedan"));
        Assert.Null(GameObject.Find("Car_Pickup"));
        var car = GameObject.FindWithTag("Player");
        Assert.Equal("Car_Coupe", car.name);
        Assert.Equal(GameObject.Find("StartPosition").transform.position, car.transform.position);
        Assert.Equal(0, QualitySettings.GetQualityLevel());

        // The singleton caches the online list per track. The first request yields five entries,
        // and after Restart the very same list instance comes back, so scores are asked for only
        // once per track.
        var scores = Singleton<SingletonScores>.Instance.GetOnlineHiscores("TrackValleyRing");
        Assert.Equal(5, scores.Count);
        Do("click Restart", "frames 1");
        Assert.Same(scores, Singleton<SingletonScores>.Instance.GetOnlineHiscores("TrackValleyRing"));
    }

    [Fact]
    public void FirstRaceShowsTheTutorialUntilTheSecondTap()
    {
        // No player data is saved here, so the default TutorialShown of false applies. The first
        // Fire1 press marks the tutorial as shown and moves it to its second step.
        Program.Start();
        Do("click StartGame", "frames 1", "key Fire1");
        Assert.True(Saved.TutorialShown);
        Assert.Equal("Tutorial_Switch2", Find<Animator>("TutorialPanel").state);

        // Even after 200 frames the countdown has not begun, because the tutorial waits for a
        // second tap. 62 frames after that tap the panel is gone and Ready is flying in.
        Do("frames 200");
        Assert.Null(Find<Animator>("Ready").state);
        Do("key Fire1", "frames 62");
        Assert.Null(GameObject.Find("TutorialPanel"));
        Assert.Equal("FlyToCamera", Find<Animator>("Ready").state);
    }

    [Fact]
    public void CountdownShowsReadySetGoThenStartsTheEngineAndTheClock()
    {
        PlayerData.SavePlayerData(new PlayerData { Name = "Ann", GraphicsQuality = 2, TutorialShown = true, Car = 1 });
        Program.Start();
        // Timeline in frames after StartGame: Ready animates at 62, Set replaces it by 123
        // (62+61), Go replaces Set by 184, and the engine is enabled only once Go is removed at
        // 244.
        Do("click StartGame", "frames 62");
        var engine = GameObject.FindWithTag("Player").GetComponent<Engine>();
        Assert.Equal("FlyToCamera", Find<Animator>("Ready").state);
        Assert.Null(Find<Animator>("Set").state);

        Do("frames 61");
        Assert.Null(GameObject.Find("Ready"));
        Assert.True(Find<Text>("Set").enabled);
        Assert.Equal("FlyToCamera", Find<Animator>("Set").state);

        Do("frames 61");
        Assert.Null(GameObject.Find("Set"));
        Assert.True(Find<Text>("Go").enabled);
        Assert.False(engine.IsEnabled);

        Do("frames 60");
        Assert.Null(GameObject.Find("Go"));
        Assert.True(engine.IsEnabled);
        // Sleeping 30 ms before the next frame lets real time pass, so the clock text must have
        // left 00:00:00.
        Thread.Sleep(30);
        Do("frames 1");
        Assert.NotEqual("00:00:00", Find<Text>("TimeTxt").text);
    }

    [Fact]
    public void OnlyTheNextCheckpointCountsAndTheRaceEndsAfterTheFinalLap()
    {
        var engine = Race();
        var handler = Find<CheckpointHandler>("Checkpoints");
        // Entering Checkpoint2 before Checkpoint1 leaves the counter at 0, since only the next
        // checkpoint in order advances it.
        Do("enter Checkpoint2");
        Assert.Equal(0, handler.CurrentCheckpoint);
        Do("enter Checkpoint1", "enter Finish");
        Assert.Equal(1, handler.CurrentCheckpoint);
        Assert.Equal(1, handler.CurrentLap);

        // Checkpoints 2 and 3 followed by Finish reach lap 2 of 2. The finish panel appears, and
        // the engine is disabled, only when a further full lap ends at Finish.
        Do("enter Checkpoint2", "enter Checkpoint3", "enter Finish");
        Assert.Equal(2, handler.CurrentLap);
        Assert.Equal("Lap: 2 / 2", Find<Text>("LapTxt").text);
        Assert.Null(GameObject.Find("FinishPanel"));

        Do("enter Checkpoint1", "enter Checkpoint2", "enter Checkpoint3", "enter Finish");
        Assert.Equal("ShowFinishPanel", Find<Animator>("FinishPanel").state);
        Assert.True(Find<Text>("FinishedTxt").enabled);
        Assert.False(engine.IsEnabled);
    }

    [Fact]
    public void FinishShowsTheTimeAndKeepsTheBestOfEachTrack()
    {
        // Seeds three bests. 0.001 ms on ValleyRing can't be beaten, and 600000 on RiverCrossing
        // is slower than any run. A stored 0 on HalloweenSpecial is replaced as well, so zero
        // counts as no record.
        LocalHiscore.SaveLocalHiscore(new LocalHiscore { Track = "TrackValleyRing", Time = 0.001, Car = 3 });
        LocalHiscore.SaveLocalHiscore(new LocalHiscore { Track = "TrackRiverCrossing", Time = 600000, Car = 3 });
        LocalHiscore.SaveLocalHiscore(new LocalHiscore { Track = "TrackHalloweenSpecial", Time = 0, Car = 3 });

        Race();
        DriveTwoLaps();
        Assert.Equal(0.001, LocalHiscore.LoadHiscore("TrackValleyRing").Time);
        // 83456 ms shows as 01:23:45: 1 minute, 23 seconds, and hundredths 45 from the remaining
        // 456 ms. The best of 0.001 ms shows as 00:00:00 and stays stored.
        CheckpointHandler.RaceTime = TimeSpan.FromMilliseconds(83456);
        PlayerDataManager.SaveAndShowHiscoresInUI(83456);
        Assert.Equal("Time: 01:23:45", Find<Text>("CurrentTimeTxt").text);
        Assert.Equal("Your best: 00:00:00", Find<Text>("LocalBestTimeTxt").text);

        foreach (var track in new[] { "RiverCrossing", "HalloweenSpecial" })
        {
            // Race(1, ...) uses car 1 on the track's Active object. The new best must record car 1
            // and match the current time text after its six-character "Time: " prefix.
            Race(1, "Active" + track);
            DriveTwoLaps();
            var best = LocalHiscore.LoadHiscore("Track" + track);
            Assert.InRange(best.Time, 0.001, 60000);
            Assert.Equal(1, best.Car);
            Assert.Equal("Your best: " + Find<Text>("CurrentTimeTxt").text.Substring(6), Find<Text>("LocalBestTimeTxt").text);
        }
        Assert.Equal(0.001, LocalHiscore.LoadHiscore("TrackValleyRing").Time);
    }

    [Fact]
    public void OnlineTableShowsTheTenFastestAndTheRunJoinsTheCachedList()
    {
        Race();
        var cached = Singleton<SingletonScores>.Instance.GetOnlineHiscores("TrackValleyRing");
        // Five very fast entries go into the cached list itself, so the player's run must be
        // appended to that same list and rank below them.
        cached.AddRange(Enumerable.Range(1, 5).Select(i => new Hiscore { Name = "Fast" + i, Time = i / 1000.0, Car = 3 }));
        DriveTwoLaps();
        Assert.Contains(cached, s => s.Name == "Ann" && s.Car == 1);

        // The loading text is still shown 170 frames after the finish and is gone 11 frames later.
        Do("frames 170");
        Assert.NotNull(GameObject.Find("LoadingTxt"));
        Do("frames 11");
        Assert.Null(GameObject.Find("LoadingTxt"));
        var texts = GameObject.Find("HiscorePanel").GetComponentsInChildren<Text>().Select(t => t.text).ToList();
        var fastest = cached.OrderBy(s => s.Time).Take(10).Select(s => s.Name);
        // The panel's texts come in threes (name, time, car) for the ten fastest. Fast1 at 0.001
        // ms with car 3 reads "Fast1", "00:00:00", "[Pickup]".
        Assert.Equal(fastest, texts.Where((text, i) => i % 3 == 0));
        Assert.Equal(new[] { "Fast1", "00:00:00", "[Pickup]" }, texts.Take(3));

        Do("click Restart", "frames 1");
        Assert.Same(cached, Singleton<SingletonScores>.Instance.GetOnlineHiscores("TrackValleyRing"));
    }

    [Fact]
    public void FinishPanelRestartsTheTrackOrGoesToTheMenu()
    {
        Race();
        DriveTwoLaps();
        // Restart must hide exactly one ad and reload ValleyRing from time zero. One frame later,
        // Menu loads mainMenu.
        var hidden = AdHides("click Restart");
        Assert.Equal(1, hidden);
        Assert.Equal("TrackValleyRing", Application.loadedLevelName);
        Assert.Equal(0, Time.timeSinceLevelLoad);

        Do("frames 1", "click Menu");
        Assert.Equal("mainMenu", Application.loadedLevelName);
    }
}
