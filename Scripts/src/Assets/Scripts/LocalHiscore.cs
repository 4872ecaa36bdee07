/*
 * Keeps one best-time record per track in PlayerPrefs. To save, the car, track and time are packed
 * into a BSON document, Base64-encoded, and stored under "Scores." plus the track name. Loading
 * reverses those steps, so both halves must use the same three field names.
 */
using UnityEngine;
using System;
using Assets.Scripts.Bson;

namespace Assets.Scripts
{
    [Serializable]
    public class LocalHiscore
    {
        [SerializeField]
        public string Track { get; set; }

        [SerializeField]
        public double Time { get; set; }

        [SerializeField]
        public int Car { get; set; }

        public static byte[] BSonSerialize(LocalHiscore p)
        {
            BSONObject obj = new BSONObject();
            obj["Car"] = p.Car;
            obj["Track"] = p.Track;
            obj["Time"] = p.Time;

            // SimpleBson.Dump turns the document into raw bytes, which LoadHiscore later feeds
            // back through SimpleBson.Load.
            return SimpleBson.Dump(obj);
        }

        public static LocalHiscore BSonDeserialize(byte[] data)
        {
            BSONObject obj = SimpleBson.Load(data);

            return new LocalHiscore() 
            {
                Car = (int)obj["Car"],
                Track = (string)obj["Track"],
                Time = (double)obj["Time"]
            };
        }
        
        public static void SaveLocalHiscore(LocalHiscore score)
        {
            Debug.Log("Convert local score to BSON -> track: " + score.Track); 
            
            var data = BSonSerialize(score);

            // PlayerPrefs stores only strings, so the binary BSON is Base64-encoded first.
            string s = System.Convert.ToBase64String(data);

            // There is one key per track, so saving again for the same track replaces the earlier
            // record; nothing here compares times.
            PlayerPrefs.SetString("Scores." + score.Track, s);

            Debug.Log("Save data: " + s);

            PlayerPrefs.Save();
        }

        public static LocalHiscore LoadHiscore(string track)
        {
            string s = PlayerPrefs.GetString("Scores." + track, string.Empty);

            // A missing key returns the empty default, so a track with no saved record gives null
            // and callers must check for it.
            if (s == string.Empty)
            {
                return null;
            }

            byte[] data = System.Convert.FromBase64String(s);

            return BSonDeserialize(data);
        }
    }
}
