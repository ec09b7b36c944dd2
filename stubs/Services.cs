// Stand-in for the ad and analytics services (UnityEngine.Advertisements, UnityEngine.Analytics)
// and for the third-party UIParticleSystem script. Ads play nothing: Show answers at once with the
// viewer's answer that the host set (Finished unless told Skipped or Failed). Analytics prints the
// event.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace UnityEngine.Advertisements {
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions {
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement {
        static bool initialized;
        public static bool isSupported = true;
        /// <summary>What the viewer does with the next ads; the host's `ad` command sets it.</summary>
        public static ShowResult viewerAnswer = ShowResult.Finished;

        internal static void Reset() { initialized = false; viewerAnswer = ShowResult.Finished; }
        public static void Initialize(string gameId, bool testMode = false) => initialized = true;
        public static bool IsReady(string placementId) => initialized;

        public static void Show(string placementId, ShowOptions options) {
            Debug.Log("Ad " + placementId + ": " + viewerAnswer);
            options?.resultCallback?.Invoke(viewerAnswer);
        }
    }
}

namespace UnityEngine.Analytics {
    public enum AnalyticsResult { Ok }

    public static class Analytics {
        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData) {
            Debug.Log("Analytics " + customEventName + " " + string.Join(", ", eventData.Select(p => p.Key + "=" + p.Value)));
            return AnalyticsResult.Ok;
        }
    }
}

namespace UnityEngine.SocialPlatforms.Impl {
    /// <summary>Only named by the scripts' using lines.</summary>
    internal class Placeholder { }
}

/// <summary>A third-party UI particle script: nothing is drawn, it only counts its plays.</summary>
public class UIParticleSystem : MonoBehaviour {
    public int plays;
    public void PlayParticleSystem() => plays++;
}
