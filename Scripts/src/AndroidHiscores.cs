using System;
using System.Collections.Generic;
using MetroPlugin;

/// <summary>
/// The online hiscore service as the game calls it, handed on to the plugin's Hiscores.
/// </summary>
public static class AndroidHiscores
{
    /// <summary>
    /// Raised with a level's online scores once they have loaded.
    /// </summary>
    public static event EventHandler<HiscoresLoadedEventArgs> LoadedEvent;

    public static void LoadHiscores(string levelName, string version)
    {
        var scores = Hiscores.GetHiscores(levelName, version);
        if (LoadedEvent != null)
        {
            LoadedEvent(null, new HiscoresLoadedEventArgs { LevelName = levelName, Hiscores = scores });
        }
    }

    public static void SaveHiscores(Hiscore score)
    {
        Hiscores.SaveHiscore(score);
    }
}

public class HiscoresLoadedEventArgs : EventArgs
{
    public string LevelName { get; set; }
    public List<Hiscore> Hiscores { get; set; }
}
