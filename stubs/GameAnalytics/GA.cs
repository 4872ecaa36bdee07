// Stand-in for the GameAnalytics SDK: the analytics service is not rebuilt, so each design event
// is logged with its value.
public static class GA
{
    public static class API
    {
        public static class Design
        {
            public static void NewEvent(string eventName, float eventValue)
            {
                UnityEngine.Debug.Log("GA design event " + eventName + ": " + eventValue);
            }
        }
    }
}
