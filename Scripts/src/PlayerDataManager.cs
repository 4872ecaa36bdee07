/*
 * Sets up a race scene and records its results. Awake loads the saved player data and this track's
 * local best. If the shared SingletonScores cache has no online scores, it requests them. It then
 * applies the graphics quality, keeps only the chosen car active and hands it to TrackHandler. At
 * the finish, SaveAndShowHiscoresInUI stores the local best and then the online score, and writes
 * both times to the UI; the ShowNetHiscores coroutine later lists the cached online top ten. The
 * static fields carry state between these calls, so Awake must have run first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts;
using MetroPlugin;
using UnityEngine;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;

public class PlayerDataManager : MonoBehaviour
{
    public const string Version = "1.0";
    /// <summary>
    /// Loaded in Awake; its Car, Name and GraphicsQuality drive the car choice, the quality level
    /// and every saved score.
    /// </summary>
    public static PlayerData PData;

    /// <summary>
    /// Best local run for the loaded track; null until one exists, then created or updated by
    /// SaveHiscore.
    /// </summary>
    private static LocalHiscore _localScore;
    /// <summary>
    /// Row prefab cloned once per listed online score in ShowNetHiscores.
    /// </summary>
    private static GameObject _netHiscorePrefab;

    // Use this for initialization
    void Awake ()
    {
        GameObject car = null;
        _netHiscorePrefab = Resources.Load<GameObject>("Prefabs/HiscoreContainer");

        PData = PlayerData.LoadPlayerData();
        LoadHiscores();

        // Null means this level's online scores were never loaded or set, so a load is requested;
        // a stored empty list counts as loaded and is not requested again.
        if (Singleton<SingletonScores>.Instance.GetOnlineHiscores(Application.loadedLevelName) == null)
        {
            Singleton<SingletonScores>.Instance.LoadHiscores(Application.loadedLevelName);
        }

        Debug.Log("Player: " + PData.Name + ", quality: " + PData.GraphicsQuality);
        QualitySettings.SetQualityLevel(PData.GraphicsQuality, true);

        // Car 1 keeps the Sedan, 2 the Coupe and 3 the Pickup, deactivating the other two; any
        // other value deactivates nothing and passes a null car to SetPlayer.
        switch (PData.Car)
        {
            case 1:
                GameObject.Find("Car_Pickup").SetActive(false);
                GameObject.Find("Car_Coupe").SetActive(false);
                car = GameObject.Find("Car_Sedan");
                break;
            case 2:
                GameObject.Find("Car_Pickup").SetActive(false);
                GameObject.Find("Car_Sedan").SetActive(false);
                car = GameObject.Find("Car_Coupe");
                break;
            case 3:
                GameObject.Find("Car_Coupe").SetActive(false);
                GameObject.Find("Car_Sedan").SetActive(false);
                car = GameObject.Find("Car_Pickup");
                break;
        }

        // Done in Awake so that TrackHandler.Start, which runs later, can move this car to the
        // start position.
        TrackHandler.SetPlayer(car);	
        
        GA.API.Design.NewEvent("CAR", PData.Car);
    }

    private static void LoadHiscores()
    {
        Debug.Log("Loading local hiscores track: " + Application.loadedLevelName);
        _localScore = LocalHiscore.LoadHiscore(Application.loadedLevelName);

        if (_localScore != null)
        {
            Debug.Log("Localscore: " + _localScore.Time);
        }
    }

    public static void SaveAndShowHiscoresInUI(double milliSeconds)
    {
        // Saving first ensures _localScore holds either this run or an earlier better one before
        // its time is shown below.
        SaveHiscore(milliSeconds);

        var currentTimeTxt = GameObject.Find("CurrentTimeTxt").GetComponent<Text>();
        var localBestTimeTxt = GameObject.Find("LocalBestTimeTxt").GetComponent<Text>();

        // Formats minutes:seconds:hundredths from CheckpointHandler.RaceTime rather than from the
        // argument; e.g. 83,456 ms gives 01:23:45, and whole hours are dropped.
        var timeString = string.Format("{0:00}:{1:00}:{2:00}",
                CheckpointHandler.RaceTime.Minutes,
                CheckpointHandler.RaceTime.Seconds,
                CheckpointHandler.RaceTime.Milliseconds / 10);

        currentTimeTxt.text = "Time: " + timeString;

        // The stored local time is in milliseconds and is shown in the same format.
        var time = TimeSpan.FromMilliseconds(_localScore.Time);
        var bestTime = string.Format("{0:00}:{1:00}:{2:00}",
                time.Minutes,
                time.Seconds,
                time.Milliseconds / 10);

        localBestTimeTxt.text = "Your best: " + bestTime;
    }

    public static IEnumerator ShowNetHiscores()
    {        
        // The cache is read only after a three-second wait; scores that arrive after this point
        // are not shown by this call.
        yield return new WaitForSeconds (3f);

        var container = GameObject.Find("HiscorePanel");
        var containerTrans = container.GetComponent<RectTransform>();
        var loaderTxt = container.transform.Find("LoadingTxt");

        loaderTxt.gameObject.SetActive(false);

        var scores = Singleton<SingletonScores>.Instance.GetOnlineHiscores(Application.loadedLevelName);
        
        if (scores != null && scores.Any())
        {
            // Ascending time puts the fastest first, and at most ten rows are built.
            scores = scores.OrderBy(x => x.Time).Take(10).ToList();
        }
        else
        {
            // With nothing cached, no rows are built and the panel shows only the hidden loader's
            // absence.
            scores = new List<Hiscore>();
        }     
       
        var i = 0;
        foreach (var netScore in scores)
        {
            var fab = (GameObject) Instantiate(_netHiscorePrefab, containerTrans.position, containerTrans.rotation);
            fab.transform.parent = container.transform;

            var trans = fab.GetComponent<RectTransform>();

            // Each row's bottom edge is 30 units lower than the last: row 0 at 130, row 1 at 100,
            // row 9 at -140.
            var posY = 130 - (i*30);

            trans.pivot = new Vector2(0.5f, 0.5f);
            trans.anchorMin = new Vector2(0.22f, 0);
            trans.anchorMax = Vector2.one;
            // Anchors stretch the row from 22% of the parent's width to its right edge and up to
            // its top, so only this bottom offset differs per row.
            trans.offsetMin = new Vector2(0, posY);
            trans.offsetMax = Vector2.zero;
            
            // Reparenting through transform.parent keeps the world scale, so the local scale is
            // set back to one here.
            trans.localScale = Vector3.one;

            var nameTxt = fab.transform.FindChild("OnlinePlayerTxt").GetComponent<Text>();
            nameTxt.text = netScore.Name;

            var time = TimeSpan.FromMilliseconds(netScore.Time);
            var timeTxt = string.Format("{0:00}:{1:00}:{2:00}",
                time.Minutes,
                time.Seconds,
                time.Milliseconds / 10);
            var totalTimeTxt = fab.transform.FindChild("OnlineTimeTxt").GetComponent<Text>();
            totalTimeTxt.text = timeTxt;

            // Car 2 shows Coupe and 3 shows Pickup; every other value, 1 included, shows Sedan.
            var carName = "[Sedan]";
            if (netScore.Car == 2)
            {
                carName = "[Coupe]";
            }
            else if(netScore.Car == 3)
            {
                carName = "[Pickup]";
            }
            var carTxt = fab.transform.Find("OnlineCarTxt").GetComponent<Text>();
            carTxt.text = carName;


            i++;
        }
    }

    private static void SaveHiscore(double milliSeconds)
    {
        Debug.Log("Saving hiscores: " + milliSeconds);
        try
        {
            Debug.Log("Saving local hiscore");
            // First finish on this track: the run becomes the local best without any comparison.
            if (_localScore == null)
            {
                Debug.Log("insert new local score");
                _localScore = new LocalHiscore
                {
                    Car = PData.Car,
                    Time = milliSeconds,
                    Track = Application.loadedLevelName
                };

                LocalHiscore.SaveLocalHiscore(_localScore);
            }
            else
            {
                Debug.Log("Local score time: " + _localScore.Time);
                // A faster run, or a stored time of zero, replaces the record; an equal time
                // leaves it unchanged.
                if (_localScore.Time > milliSeconds || _localScore.Time == 0)
                {
                    Debug.Log("Updating local hiscore");

                    _localScore.Car = PData.Car;
                    _localScore.Time = milliSeconds;
                    _localScore.Track = Application.loadedLevelName;

                    LocalHiscore.SaveLocalHiscore(_localScore);
                    Debug.Log("New local hiscore: " + _localScore.Car + " - " + _localScore.Time);

                }
            }
        }
        catch (Exception ex)
        {
            Debug.LogError("Couldn't save local score: " + ex.Message);
        }

        // Called outside the try, so the online step still runs even if the local save threw.
        SaveNetHiscore(milliSeconds);
    }

    private static void SaveNetHiscore(double milliSeconds)
    {
        // PlayerId comes from the device identifier and Version from this class's constant.
        var newScore = new Hiscore
        {
            Car = PData.Car,
            Name = PData.Name,
            Time = milliSeconds,
            Track = Application.loadedLevelName,
            PlayerId = SystemInfo.deviceUniqueIdentifier,
            Version = Version
        };

        try
        {
            var scores = Singleton<SingletonScores>.Instance.GetOnlineHiscores(Application.loadedLevelName);
            // When nothing is cached there is no ranking check: the run is uploaded and becomes
            // the only cached score.
            if(scores == null || scores.Count == 0)
            {
                Debug.Log("all scores null.. Saving hiscore to online");
                try
                {
                    AndroidHiscores.SaveHiscores(newScore);
                    // If the upload throws, scores stays null or empty, and that value is what
                    // gets cached below.
                    scores = new List<Hiscore>();
                    scores.Add(newScore);
                }
                catch (Exception e)
                {
                    Debug.LogError("Unable to load netscores: " + e.Message);
                }
            }
            else
            {
                // Counts the stored scores that are at least as fast as this run. The run is
                // uploaded while that count is under ten.
                var fasterScores = scores.Where(x => x.Time <= milliSeconds).ToList();
                // E.g. 15 cached times with 9 at or below this run: uploaded; with 10 at or below
                // it: skipped.
                if (fasterScores.Count < 10)
                {
                    Debug.Log("Saving hiscore to online");
                    try
                    {
                        AndroidHiscores.SaveHiscores(newScore);
                        // scores is the same list object held in the cache, so this Add updates
                        // the cache directly before SetOnlineHiscores stores it again.
                        scores.Add(newScore);
                    }
                    catch (Exception e)
                    {
                        Debug.LogError("Unable to load netscores: " + e.Message);
                    }
                }
                else
                {
                    Debug.Log("Not in TOP 10");
                }
            }

            // Reached in every branch, so the cache holds this level's list even when the upload
            // was skipped or failed.
            Singleton<SingletonScores>.Instance.SetOnlineHiscores(Application.loadedLevelName, scores);
        }
        catch (Exception ex)
        {
            Debug.LogError("Couldn't save hiscore: " + ex.Message);
        }
    }
}
