// Stands in for Unity Ads: every ad ends at once, finished unless a test sets another result.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        public static ShowResult result = ShowResult.Finished;

        /// <summary>
        /// Calls back at once with the set result; Unity Ads shows an ad first and reports later.
        /// </summary>
        public static void Show(string placementId, ShowOptions options) => options?.resultCallback?.Invoke(result);
    }
}
