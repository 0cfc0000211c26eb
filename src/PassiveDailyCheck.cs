/*
 * Counts play days in the DaysPlayed achievement data by comparing the current UTC time with a
 * timestamp saved in PlayerPrefs. The check runs two frames after start and again whenever the app
 * regains focus or resumes. Each check stores a new timestamp.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;

/// <summary>
/// Helper class that count the days player played since...
/// </summary>
public class PassiveDailyCheck : MonoBehaviour
{
    public const string PLAYER_PREFS_LAST_CONNECTION = "LastConnection";

	private IEnumerator Start()
    {
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();

        CheckDailyReward();
    }

    public void CheckDailyReward()
    {
        if(PlayerPrefs.HasKey(PLAYER_PREFS_LAST_CONNECTION))
        {
            DateTime now = DateTime.UtcNow;
            // Counts only when more than 24 hours have passed since the last stored check: last at
            // 10:00 and now 11:00 the next day is 25 hours, so it counts.
            DateTime lastTime = GetLastTime().AddDays(1);
            if (lastTime < now)
            {
                //can get reward
                AchievementManager.instance.IncrementPersistentData(AchievementKeys.DaysPlayed, 1);
            }
        }
        SetLastTimeAsNow();
    }

    void OnApplicationFocus(bool isFocus)
    {
        if(isFocus)
            CheckDailyReward();
    }

    void OnApplicationPause(bool paused)
    {
        if (!paused)
            CheckDailyReward();
    }

    void OnApplicationQuit()
    {
        SetLastTimeAsNow();
    }

    void SetLastTimeAsNow()
    {
        PlayerPrefs.SetString(PLAYER_PREFS_LAST_CONNECTION, DateTime.UtcNow.ToString());
    }

    DateTime GetLastTime()
    {
        return DateTime.Parse(PlayerPrefs.GetString(PLAYER_PREFS_LAST_CONNECTION, DateTime.UtcNow.ToString()));
    }

}
