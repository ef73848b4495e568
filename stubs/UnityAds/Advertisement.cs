// Stand-in for Unity Ads (not its code): no ad service here. Initialize makes every placement
// ready; Show records the placement and answers its result callback at once: Finished, unless a
// test has set NextResult for the next show.
using System;
using System.Collections.Generic;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        static bool initialized;
        static readonly List<string> shown = new List<string>();

        /// <summary>Test hook: the result of the next show only, then back to Finished.</summary>
        public static ShowResult? NextResult { get; set; }

        /// <summary>The placements shown, in order.</summary>
        public static IReadOnlyList<string> Shown => shown;

        public static void Initialize(string gameId, bool testMode) => initialized = true;

        public static bool IsReady(string placementId) => initialized;

        /// <summary>Before Initialize nothing is shown and the result is Failed.</summary>
        public static void Show(string placementId, ShowOptions options)
        {
            ShowResult result = ShowResult.Failed;
            if (initialized)
            {
                shown.Add(placementId);
                result = NextResult ?? ShowResult.Finished;
                NextResult = null;
            }
            options?.resultCallback?.Invoke(result);
        }

        internal static void Reset()
        {
            initialized = false;
            shown.Clear();
            NextResult = null;
        }
    }
}
