/*
 * Stores the player's name, car choice, graphics quality and sound and tutorial flags in
 * PlayerPrefs under the single key "PlayerData". Saving packs the fields into a BSON object with
 * dotted keys, dumps it to bytes, Base64-encodes them and writes that string, while loading
 * reverses each step. A load that finds no string builds defaults, saves them and returns them.
 * Those defaults match the fallbacks BSonDeserialize uses for missing keys: car 1, quality 2,
 * sounds on, tutorial not shown.
 */
using UnityEngine;
using Assets.Scripts.Bson;
using System;

namespace Assets.Scripts
{
    /// <summary>
    /// Settings and name, saved as one Base64 BSON string under "PlayerData".
    /// </summary>
    [Serializable]
    public class PlayerData
    {
        [SerializeField]
        public string Name { get; set; }

        [SerializeField]
        public int GraphicsQuality { get; set; }

        [SerializeField]
        public bool SoundsOn { get; set; }

        [SerializeField]
        public bool TutorialShown { get; set; }
        
        [SerializeField]
        public int Car { get; set; }

        /// <summary>
        /// The keys written here must match those BSonDeserialize reads; a mismatched key makes
        /// that field fall back to its default on load.
        /// </summary>
        public static byte[] BSonSerialize(PlayerData p)
        {
            BSONObject obj = new BSONObject();
            obj["Player.Name"] = p.Name;
            obj["Player.Car"] = p.Car;
            obj["Settings.Quality"] = p.GraphicsQuality;
            // Booleans are stored as 1 or 0 and read back by comparing with 1.
            obj["Settings.SoundsOn"] = p.SoundsOn ? 1 : 0;
            obj["Settings.TutorialShown"] = p.TutorialShown ? 1 : 0;

            return SimpleBson.Dump(obj);
        }

        public static PlayerData BSonDeserialize(byte[] data)
        {
            BSONObject obj = SimpleBson.Load(data);
            PlayerData p = new PlayerData();
            // The name key is required; the others fall back to defaults, so records saved without
            // them still load.
            p.Name = (string)obj["Player.Name"];

            if(obj.ContainsKey("Player.Car"))
            {
                p.Car = (int)obj["Player.Car"];
            }
            else
            {
                p.Car = 1;
            }

            if (obj.ContainsKey("Settings.Quality"))
            {
                p.GraphicsQuality = (int)obj["Settings.Quality"];
            }
            else
            {
                p.GraphicsQuality = 2;
            }

            if (obj.ContainsKey("Settings.SoundsOn"))
            {
                // For example, a stored 1 gives true, while 0 or any other number gives false.
                p.SoundsOn = (int)obj["Settings.SoundsOn"] == 1;
            }
            else
            {
                p.SoundsOn = true;
            }

            if (obj.ContainsKey("Settings.TutorialShown"))
            {
                p.TutorialShown = (int)obj["Settings.TutorialShown"] == 1;
            }
            else
            {
                p.TutorialShown = false;
            }

            return p;
        }

        /// <summary>
        /// Returns false and logs instead of throwing if saving fails.
        /// </summary>
        public static bool SavePlayerData(PlayerData p)
        {
            try
            {
                Debug.Log("Save player data");

                var data = BSonSerialize(p);

                // Base64 turns the raw BSON bytes into text because the value is stored with
                // SetString.
                string s = System.Convert.ToBase64String(data);

                PlayerPrefs.SetString("PlayerData", s);

                Debug.Log("Save data: " + s);

                // Writes the preferences to storage now instead of leaving them unsaved until the
                // application quits.
                PlayerPrefs.Save();

                return true;
            }
            catch (System.Exception ex)
            {
                Debug.LogException(ex);
                return false;
            }
        }

        public static PlayerData LoadPlayerData()
        {
            Debug.Log("Load player data");

            string s = PlayerPrefs.GetString("PlayerData", string.Empty);

            // With nothing stored, the defaults are saved at once so later loads find a record.
            if (s == string.Empty)
            {
                Debug.Log("No playerdata exist");

                var p = new PlayerData();
                p.Name = "Anonym";
                p.GraphicsQuality = 2;
                p.Car = 1;
                p.SoundsOn = true;
                p.TutorialShown = false;

                // The returned flag is ignored, so the defaults are returned even if saving them
                // failed.
                SavePlayerData(p);

                return p;
            }

            Debug.Log(s);

            // An invalid Base64 string throws FormatException here, and unlike saving, nothing
            // catches it.
            byte[] data = System.Convert.FromBase64String(s);

            return BSonDeserialize(data);
        }
    }
}
