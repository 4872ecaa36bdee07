/*
 * Shows and hides an ad through an Android Java plugin object kept in one static field. ShowAd or
 * HideAd subscribers are raised before the plugin is touched. Any exception from the plugin is
 * logged rather than thrown.
 */
using System;
using UnityEngine;

namespace Assets.Scripts
{
    public class WinStatic : MonoBehaviour
    {
        private static AndroidJavaObject _adPlugin;
        public static event Action<bool> ShowAd;
        public static event Action<bool> HideAd;

        public static void ShowWinAd()
        {
            if (ShowAd != null)
            {
                ShowAd(true);
            }
            try
            {
                // The first show call only constructs the plugin object; later show calls invoke
                // its ShowAd method.
                if (_adPlugin == null)
                {
                    Debug.Log("GOOGLE ADS STARTED");
                    _adPlugin = new AndroidJavaObject("com.WeldaLio.evriren.AdPlugin", "YOUR_ADMOB_AD_UNIT_ID");
                }
                else
                {
                    _adPlugin.Call("ShowAd");   

                }
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        public static void HideWinAd()
        {
            if (HideAd != null)
            {
                HideAd(true);
            }

            try
            {
                // Hiding before any show finds no plugin object, so only the HideAd event is
                // raised.
                if (_adPlugin != null)
                {
                   _adPlugin.Call("HideAd");                   
                }
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }
    }
}
