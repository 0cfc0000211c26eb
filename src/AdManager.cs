/*
 * Wraps the VoodooSauce ad calls behind a scene singleton set in Awake. When DebugManager's test
 * mode is on, availability checks report true, and interstitial and rewarded requests complete at
 * once without showing anything, so DebugManager.Instance must exist before any of these are
 * called.
 */
using System;
using UnityEngine;
using Voodoo.Sauce.Internal;

public class AdManager : MonoBehaviour {

    public static AdManager Instance;

    public bool DebugMode
    {
        get { return DebugManager.Instance.TestModeEnabled; }
    }

    private void Awake()
    {
        Instance = this;
    }

    public bool IsPremium()
    {
        return VoodooSauce.IsPremium();
    }

    public bool IsRewardedVideoAvailable()
    {
        if (DebugMode) return true;

        return VoodooSauce.IsRewardedVideoAvailable();
    }

    public bool IsInterstitialAvailable()
    {
        if(DebugMode) return true;

        return VoodooSauce.IsInterstitialAvailable();
    }

    public void ShowFS(Action onComplete)
    {
        if (DebugMode)
        {
            if (onComplete != null) onComplete();

            return;
        }

        VoodooSauce.ShowInterstitial(onComplete);
    }

    /// <summary>
    /// In test mode the callback gets true, so callers take the rewarded branch as if the video had
    /// been watched.
    /// </summary>
    public void ShowRV(Action<bool> onComplete)
    {
        if (DebugMode)
        {
            if (onComplete != null) onComplete(true);

            return;
        }

        VoodooSauce.ShowRewardedVideo(onComplete);
    }

    /// <summary>
    /// Unlike the calls above, banner display ignores test mode.
    /// </summary>
    public void ShowBanner(Action<float> onComplete)
    {
        VoodooSauce.ShowBanner(onComplete);
    }
    public void HideBanner()
    {
        VoodooSauce.HideBanner();
    }
    public void ShowCrossPromo()
    {
        if (DebugMode) return;

    }

    public void HideCrossPromo()
    {
        if (DebugMode) return;

    }

    public void ShowRater()
    {
        VoodooSauce.TryToShowAppRater();
    }
}
