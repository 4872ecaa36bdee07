/*
 * Starts the menu scene and checks it with clicks, typing and keys. The checks cover what a new or
 * saved player sees, that settings, car, track and name are saved when the player leaves a panel,
 * starts, exits or presses Escape, which animation each panel plays, the ad being hidden and the
 * store link. Lit and dim button colours show which choice is active.
 */
using Assets.Scripts;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests : GameTest
{
    [Fact]
    public void NewPlayerGetsSavedDefaultsAndSavedPlayerIsShown()
    {
        Program.Start();
        Assert.NotEqual("", PlayerPrefs.GetString("PlayerData", ""));
        Assert.Equal("Anonym", Find<InputField>("NameInput").text);
        Assert.Equal(Lit, Find<Image>("HighBtn").color);
        Assert.Equal(Lit, Find<Image>("SoundsOnBtn").color);
        Assert.Equal(CarLit, Find<Image>("SedanBtn").color);
        Assert.StartsWith("Sedan", Find<Text>("CarDescriptionText").text);

        // A saved player with quality 0, sounds off and car 3 must show as Low, SoundsOff and the
        // pickup at the next start.
        PlayerData.SavePlayerData(new PlayerData { Name = "Bea", GraphicsQuality = 0, SoundsOn = false, Car = 3 });
        Program.Start();
        Assert.Equal("Bea", Find<InputField>("NameInput").textComponent.text);
        Assert.Equal(Lit, Find<Image>("LowBtn").color);
        Assert.Equal(Dim, Find<Image>("HighBtn").color);
        Assert.Equal(Lit, Find<Image>("SoundsOffBtn").color);
        Assert.Equal(CarLit, Find<Image>("PickUpBtn").color);
        Assert.StartsWith("Pickup", Find<Text>("CarDescriptionText").text);
    }

    [Fact]
    public void SettingsAreSavedOnLeavingAndShownAtNextStart()
    {
        Program.Start();
        // Choices made in settings only count once the player leaves the panel. The second start
        // shows whether they were saved.
        Do("click GoToSettings", "click ActiveLow", "click ActiveSoundsOff", "click GoToMainMenuFromSettings");
        Program.Start();
        Assert.Equal(Lit, Find<Image>("LowBtn").color);
        Assert.Equal(Lit, Find<Image>("SoundsOffBtn").color);

        // Medium is saved as quality 1, which is expected to light High, not Low, at the next
        // start.
        Do("click GoToSettings", "click ActiveMedium", "click ActiveSoundsOn", "click GoToMainMenuFromSettings");
        Assert.Equal(1, Saved.GraphicsQuality);
        Program.Start();
        Assert.Equal(Lit, Find<Image>("HighBtn").color);
        Assert.Equal(Dim, Find<Image>("LowBtn").color);
        Assert.Equal(Lit, Find<Image>("SoundsOnBtn").color);

        // The last quality clicked before leaving wins, so Low then High saves 2.
        Do("click ActiveLow", "click ActiveHigh", "click GoToMainMenuFromSettings");
        Assert.Equal(2, Saved.GraphicsQuality);
    }

    [Fact]
    public void CarAndTrackChoiceAreShownAndTheTrackIsLoaded()
    {
        Program.Start();
        Do("click ActiveCoupe", "click ActiveHalloweenSpecial");
        Assert.Equal(CarLit, Find<Image>("CoupeBtn").color);
        Assert.Equal(CarDim, Find<Image>("SedanBtn").color);
        Assert.StartsWith("Coupe", Find<Text>("CarDescriptionText").text);
        Assert.Equal("Halloween Special", Find<Text>("TrackDescriptionText").text);
        Assert.Equal(Lit, Find<Image>("HalloweenSpecialBtn").color);
        Assert.Equal(CarDim, Find<Image>("ValleyRingBtn").color);

        // Choosing a track keeps the coupe picked earlier, and starting saves it as car 2.
        Do("click ActiveRiverCrossing", "click StartGame");
        Assert.Equal("TrackRiverCrossing", Application.loadedLevelName);
        Assert.Equal(2, Saved.Car);
    }

    [Fact]
    public void PanelsPlayTheirAnimations()
    {
        Program.Start();
        // Each tuple gives the handler clicked, the panel it hides with that panel's expected
        // animator state, and the panel it shows with its expected state.
        var steps = new[]
        {
            ("GoToSettings", "MainPanel", "HideMainPanel", "SettingsPanel", "ShowSettingsPanel"),
            ("GoToMainMenuFromSettings", "SettingsPanel", "HideSettingsPanel", "MainPanel", "ShowMainPanel"),
            ("GoToTrackSelect", "MainPanel", "HideMainPanel", "TrackSelectPanel", "ShowTrackPanel"),
            ("GoToCarSelect", "TrackSelectPanel", "HideTrackPanel", "CarSelectPanel", "ShowCarPanel"),
            ("GoBackToTrackSelect", "CarSelectPanel", "HideCarPanel", "TrackSelectPanel", "ShowTrackPanel"),
            ("GoToMainMenuFromTrackSelection", "TrackSelectPanel", "HideTrackPanel", "MainPanel", "ShowMainPanel")
        };
        foreach (var (handler, hidden, hide, shown, show) in steps)
        {
            Do("type Dee", "click " + handler);
            Assert.Equal(hide, Find<Animator>(hidden).state);
            Assert.Equal(show, Find<Animator>(shown).state);
        }
        Assert.Equal("Dee", Saved.Name);
    }

    [Fact]
    public void StartSavesTheTypedNameAndHidesTheAd()
    {
        Program.Start();
        // AdHides counts HideAd events. Starting must hide the ad once and save the typed name.
        var hidden = AdHides("type Zed", "click StartGame");
        Assert.Equal("Zed", Saved.Name);
        Assert.Equal(1, hidden);
    }

    [Fact]
    public void RateOpensTheStoreAndExitOrEscapeSavesAndQuits()
    {
        Program.Start();
        // Rating only logs the store link and must not quit.
        Assert.Contains("OpenURL market://details?id=", Log("click RateBtn"));
        Assert.False(PlayerLoop.HasQuit);

        Do("click ActiveCoupe", "click ExitGame");
        Assert.True(PlayerLoop.HasQuit);
        Assert.Equal(2, Saved.Car);

        // The flag is cleared by hand because the constructor resets it only once per test.
        PlayerLoop.HasQuit = false;
        Program.Start();
        // Escape from settings must also save the car picked there (the pickup is 3) before
        // quitting.
        Do("click GoToSettings", "click ActivePickup", "key Escape");
        Assert.True(PlayerLoop.HasQuit);
        Assert.Equal(3, Saved.Car);
    }
}
