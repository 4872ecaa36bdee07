/*
 * Defines a high-score record (car number, player name and id, time, track and version) and a
 * static class that returns lists of these records and exposes a method for saving one.
 */
using System;
using System.Collections.Generic;

namespace MetroPlugin {
	public class Hiscore
	{
	  public int Car { get; set; }
	  public string Name { get; set; }
	  /// <summary>
	  /// A double, so fractional times such as 123.1231 are kept.
	  /// </summary>
	  public double Time { get; set; }
	  public string Track { get; set; }
	  public string PlayerId { get; set; }
	  public string Version { get; set; }
	}

	public class Hiscores
	{
	  /// <summary>
	  /// Each call builds a new list of five entries, not sorted by Time, with Version left null.
	  /// </summary>
	  public static List<Hiscore> GetHiscores(String track, String version) {
		var scores = new List<Hiscore>();
		scores.Add(new Hiscore { Car = 1, Name = "Testimies Pat", PlayerId = "234234234", Time = 123.1231, Track = "testTrack" });
		scores.Add(new Hiscore { Car = 2, Name = "Testimies Pat", PlayerId = "234234234", Time = 234, Track = "testTrack" });
		scores.Add(new Hiscore { Car = 3, Name = "Testimies Pat", PlayerId = "234234234", Time = 421, Track = "testTrack" });
		scores.Add(new Hiscore { Car = 1, Name = "Testimies Pat", PlayerId = "234234234", Time = 126, Track = "testTrack" });
		scores.Add(new Hiscore { Car = 2, Name = "Testimies Pat", PlayerId = "234234234", Time = 121.1231, Track = "testTrack" });

		return scores;
	  }

	  public static void SaveHiscore(Hiscore score) {
	  }
	}
}
