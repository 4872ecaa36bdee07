/*
 * Checks persistence rules: player data defaults and round trips through PlayerPrefs, local
 * hiscores stored per track, and that a run slower than the online top ten is not added to the
 * cached list.
 */
using System;
using System.Linq;
using Assets.Scripts;
using Assets.Scripts.Bson;
using MetroPlugin;
using UnityEngine;
using Xunit;

public class RulesTests : GameTest
{
    [Fact]
    public void PlayerDataLoadsDefaultsSavedValuesAndRecordsWithoutOptionalKeys()
    {
        var first = PlayerData.LoadPlayerData();
        Assert.Equal(("Anonym", 2, 1, true, false), (first.Name, first.GraphicsQuality, first.Car, first.SoundsOn, first.TutorialShown));
        // Loading with nothing stored writes the defaults back, so the PlayerData key is no longer
        // empty.
        Assert.NotEqual("", PlayerPrefs.GetString("PlayerData", ""));

        PlayerData.SavePlayerData(new PlayerData { Name = "Cy", GraphicsQuality = 0, Car = 3, SoundsOn = false, TutorialShown = true });
        var back = PlayerData.LoadPlayerData();
        Assert.Equal(("Cy", 0, 3, false, true), (back.Name, back.GraphicsQuality, back.Car, back.SoundsOn, back.TutorialShown));

        // A base64 BSON record holding only Player.Name, stored under the same key, must load with
        // every missing field at its default.
        var old = new BSONObject();
        old["Player.Name"] = "Old";
        PlayerPrefs.SetString("PlayerData", Convert.ToBase64String(SimpleBson.Dump(old)));
        var loaded = PlayerData.LoadPlayerData();
        Assert.Equal(("Old", 2, 1, true, false), (loaded.Name, loaded.GraphicsQuality, loaded.Car, loaded.SoundsOn, loaded.TutorialShown));
    }

    [Fact]
    public void LocalHiscoreIsNullUntilSavedAndReadsBackPerTrack()
    {
        Assert.Null(LocalHiscore.LoadHiscore("TrackValleyRing"));
        LocalHiscore.SaveLocalHiscore(new LocalHiscore { Track = "TrackValleyRing", Time = 83456.5, Car = 2 });
        var score = LocalHiscore.LoadHiscore("TrackValleyRing");
        Assert.Equal(("TrackValleyRing", 83456.5, 2), (score.Track, score.Time, score.Car));
        Assert.Null(LocalHiscore.LoadHiscore("TrackRiverCrossing"));
    }

    [Fact]
    public void RunOutsideTheOnlineTopTenIsNotAdded()
    {
        Race();
        var cached = Singleton<SingletonScores>.Instance.GetOnlineHiscores("TrackValleyRing");
        // The five initial entries plus 11 entries of 1 to 11 ms make 16. The top ten are then 1
        // to 10 ms, so Ann's run falls outside and is not appended.
        cached.AddRange(Enumerable.Range(1, 11).Select(i => new Hiscore { Name = "Fast" + i, Time = i / 1000.0 }));
        DriveTwoLaps();
        Assert.Equal(16, cached.Count);
        Assert.DoesNotContain(cached, s => s.Name == "Ann");
    }
}
