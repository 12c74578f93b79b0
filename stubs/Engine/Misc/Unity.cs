// Stand-ins for Unity Analytics (an event is logged), Unity Ads (ready once initialized; Show reports
// finished), and the namespaces the scripts only name: IngameDebugConsole,
// Unity.Collections.LowLevel.Unsafe and UnityEngine.Networking.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { Ok }

    public static class Analytics
    {
        public static AnalyticsResult CustomEvent(string eventName) => CustomEvent(eventName, null);
        public static AnalyticsResult CustomEvent(string eventName, IDictionary<string, object> data)
        {
            Debug.Log("Analytics: " + eventName + (data == null ? string.Empty : " {" + string.Join(", ", data.Select(p => p.Key + "=" + p.Value)) + "}"));
            return AnalyticsResult.Ok;
        }
    }
}

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        public static bool isSupported => true;
        public static bool isInitialized { get; private set; }
        public static void Initialize(string gameId) => isInitialized = true;
        public static bool IsReady() => isInitialized;
        public static bool IsReady(string placementId) => isInitialized;
        public static void Show() => Runtime.Show("Ad shown");
        public static void Show(string placementId, ShowOptions options)
        {
            Runtime.Show("Ad shown: " + placementId);
            options?.resultCallback?.Invoke(ShowResult.Finished);
        }
    }
}

namespace IngameDebugConsole
{
    /// <summary>The in-game log console; the scripts only import its namespace.</summary>
    public static class DebugLogConsole { }
}

namespace Unity.Collections.LowLevel.Unsafe
{
    /// <summary>Imported by one script, never used.</summary>
    public static class UnsafeUtility { }
}

namespace UnityEngine.Networking
{
    /// <summary>Imported by the scripts, which use WWW instead.</summary>
    public class UnityWebRequest { }
}
