// Stand-ins for Unity's UI text, its ad service and its analytics service, written for this project
// from the calls that src/ makes. None of them is the real service: no video plays and nothing is sent.
namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text;
    }
}

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public System.Action<ShowResult> resultCallback;
    }

    /// <summary>
    /// Plays no video: Show answers at once with the result that the host set for the next view.
    /// </summary>
    public static class Advertisement
    {
        public static ShowResult nextResult = ShowResult.Finished;
        private static bool initialized;

        public static void Initialize(string gameId, bool testMode) {
            initialized = true;
        }

        public static bool IsReady(string placementId) {
            return initialized;
        }

        public static void Show(string placementId, ShowOptions options) {
            ShowResult result = nextResult;
            nextResult = ShowResult.Finished;
            options.resultCallback(result);
        }
    }
}

namespace UnityEngine.Analytics
{
    /// <summary>
    /// Prints each event and its value.
    /// </summary>
    public static class AnalyticsEvent
    {
        public static void GameOver(int score) {
            System.Console.WriteLine("Analytics: GameOver " + score);
        }

        public static void LevelStart(int level) {
            System.Console.WriteLine("Analytics: LevelStart " + level);
        }
    }
}
