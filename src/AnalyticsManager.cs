/*
 * Static helpers that turn game events into analytics calls. Session start and end go through
 * VoodooSauce. Rank, skin and multiplayer results become GameAnalytics design events with value 1,
 * and the rewarded-video choices become VoodooSauce custom events.
 */
using GameAnalyticsSDK;
using UnityEngine;
using UnityEngine.SceneManagement;
using mixpanel;
using Voodoo.Sauce.Internal;

public class AnalyticsManager : MonoBehaviour {

    #region Events

    public static void GameStart()
    {
        VoodooSauce.OnGameStarted();
    }

    public static void GameEndWithScore(int score)
    {
        VoodooSauce.OnGameFinished(true, score);
    }

    public static void LogCustomEvent(string evt, int count)
    {
        VoodooSauce.TrackCustomEvent(evt);
    }

    public static void LogRankUnlocked(int rank)
    {
        GameAnalytics.NewDesignEvent(string.Format("Rank:{0}", rank), 1f);
    }

    public static void LogGameEndMulti(int playerCount)
    {
        GameAnalytics.NewDesignEvent(string.Format("GameEnd:Multi:{0}", playerCount), 1f);
        // Mixpanel gets the event only once a cohort has been stored under this key, which is the
        // same key DebugManager writes.
        if (PlayerPrefs.HasKey("VoodooSauce_Cohort"))
        {
            var props = new Value();
            props["value"] = 1;
            Mixpanel.Track("GameEnd:Multi", props);
        }
    }


    public static void LogBiggerRV(bool state)
    {
        // true sends BiggerRV:Yes and false sends BiggerRV:No.
        VoodooSauce.TrackCustomEvent(string.Format("BiggerRV:{0}", state ? "Yes" : "No"));
    }

    public static void LogEndGameRV(bool state)
    {
        VoodooSauce.TrackCustomEvent(string.Format("EndGameRV:{0}", state ? "Yes" : "No"));
    }

    public static void LogSkinUsed(int index)
    {
        GameAnalytics.NewDesignEvent(string.Format("Skin:{0}", index), 1f);
    }
    #endregion
}
