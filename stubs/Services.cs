// Stand-ins for the outside services that are not rebuilt: GameAnalytics, the ad plug-ins (UnityMonetization,
// AdManager), the analytics plug-in (AnalyticsManager) and the device's vibration. Each prints what it was
// asked to do. UIFeedbackType is the iOS haptic plug-in's enum only.
using UnityEngine;

namespace GameAnalyticsSDK
{
    public enum GAProgressionStatus { Start, Complete, Fail }

    public static class GameAnalytics
    {
        public static void Initialize() { }

        public static void NewProgressionEvent(GAProgressionStatus progressionStatus, string progression01) =>
            Debug.Log("[gameanalytics] " + progressionStatus + " " + progression01);

        public static void NewProgressionEvent(GAProgressionStatus progressionStatus, string progression01, int score) =>
            Debug.Log("[gameanalytics] " + progressionStatus + " " + progression01 + " score " + score);
    }
}

public class UnityMonetization : MonoBehaviour
{
    public void ShowAd() => Debug.Log("[ad] rewarded ad");
}

public class AdManager
{
    public static readonly AdManager instance = new AdManager();

    public void ShowInterstitialAd() => Debug.Log("[ad] interstitial ad");
}

public class AnalyticsManager
{
    public static readonly AnalyticsManager instance = new AnalyticsManager();

    public void Game_Start() => Debug.Log("[analytics] Game_Start");
    public void Game_End(string level) => Debug.Log("[analytics] Game_End " + level);
    public void Game_End_Levels(string level) => Debug.Log("[analytics] Game_End_Levels " + level);
}

public static class Vibration
{
    public static void Vibrate(long milliseconds) => Debug.Log("[vibrate] " + milliseconds + " ms");
}

public enum UIFeedbackType { Selection, Success, Warning, Error }
