/*
 * Caches online hiscore lists for the whole game, keyed by level name. LoadHiscores starts a load
 * through AndroidHiscores tagged with the game version. The LoadedEvent handler attached in the
 * constructor stores each result and replaces any earlier list. PlayerDataManager reads the cache
 * with GetOnlineHiscores and writes it back with SetOnlineHiscores after a finish.
 */
using System;
using System.Collections.Generic;
using MetroPlugin;
using UnityEngine;

public class SingletonScores : Singleton<SingletonScores>
{
    /// <summary>
    /// A present key means the level is loaded, even if its list is empty; GetOnlineHiscores
    /// returns null only for absent keys.
    /// </summary>
    private readonly Dictionary<string, List<Hiscore>> _onlineHiscores =
        new Dictionary<string, List<Hiscore>>();

    protected SingletonScores()
    {
        AndroidHiscores.LoadedEvent += (sender , e) =>
        {
            Debug.Log("Add android hiscores");
            if(_onlineHiscores.ContainsKey(e.LevelName))
            {
                _onlineHiscores[e.LevelName] = e.Hiscores;
            }
            else
            {
                _onlineHiscores.Add(e.LevelName, e.Hiscores);
            }
        };
    }

    public List<Hiscore> GetOnlineHiscores(string levelName)
    {
        if (_onlineHiscores.ContainsKey(levelName))
        {
            Debug.Log("Hiscores already loaded");
            return _onlineHiscores[levelName];
        }

        Debug.Log("Hiscores not loaded");
        return null;
    }

    public void LoadHiscores(string levelName)
    {
        AndroidHiscores.LoadHiscores(levelName, PlayerDataManager.Version);
    }

    public void SetOnlineHiscores(string levelName, List<Hiscore> hiscores)
    {
        if (!_onlineHiscores.ContainsKey(levelName))
        {
            Debug.Log("Add hiscores");
            _onlineHiscores.Add(levelName, hiscores);
        }
        else
        {
            Debug.Log("update hiscores");
            _onlineHiscores[levelName] = hiscores;
        }
    }
}
