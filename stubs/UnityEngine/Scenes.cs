// Stand-in for UnityEngine.SceneManagement, UnityEngine.Analytics and UnityEngine.Advertisements.
// Scenes are built from what the host registers; analytics write a log line; ads show nothing: IsReady is true and
// Show reports Finished on the next frame.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Standin;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() { return new Scene { name = Engine.ActiveScene, buildIndex = Engine.ActiveSceneIndex }; }
        public static void LoadScene(string name) { Engine.RequestScene(name); }
        public static void LoadScene(int index) { Engine.RequestScene(index); }
        public static AsyncOperation LoadSceneAsync(string name) { return Engine.RequestScene(name); }
        public static AsyncOperation LoadSceneAsync(int index) { return Engine.RequestScene(index); }
    }
}

namespace UnityEngine.Analytics
{
    /// <summary>
    /// Unity's AnalyticsResult has more values, such as AnalyticsDisabled and TooManyRequests; this
    /// stub keeps two, and CustomEvent below returns Ok every time.
    /// </summary>
    public enum AnalyticsResult
    {
        Ok,
        NotInitialized
    }

    public static class Analytics
    {
        public static AnalyticsResult CustomEvent(string name)
        {
            return CustomEvent(name, null);
        }

        public static AnalyticsResult CustomEvent(string name, IDictionary<string, object> data)
        {
            var details = data == null ? string.Empty : " " + string.Join(", ", data.Select(p => p.Key + "=" + p.Value));
            Debug.Log("Analytics: " + name + details);
            return AnalyticsResult.Ok;
        }
    }
}

namespace UnityEngine.Advertisements
{
    public enum ShowResult
    {
        Failed,
        Skipped,
        Finished
    }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        public static bool IsReady() { return true; }
        public static bool IsReady(string zoneId) { return true; }

        /// <summary>For a test only: what the next ads report instead of Finished.</summary>
        public static ShowResult ResultForTest { get; set; } = ShowResult.Finished;

        public static void Show(string zoneId = null, ShowOptions options = null)
        {
            Debug.Log("Advertisement: shown (nothing is displayed here)");
            Engine.NextFrame(() =>
            {
                if (options != null && options.resultCallback != null)
                {
                    options.resultCallback(ResultForTest);
                }
            });
        }
    }
}
