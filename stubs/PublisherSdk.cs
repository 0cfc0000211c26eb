// Stand-in for the publisher SDK (ads, analytics, A/B cohorts, purchases): no ad network, purchases answered unpaid, analytics kept in memory.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;

namespace Voodoo.Sauce.Internal
{
    /// <summary>The SDK's settings asset (Resources/VoodooSettings): the A/B tests that are running.</summary>
    public class VoodooSettings : ScriptableObject
    {
        public string[] RunningABTests = new string[0];
    }
}

/// <summary>The game's receiver of store answers.</summary>
public interface IPurchaseDelegate
{
    void OnInitializeSuccess();
    void OnInitializeFailure(InitializationFailureReason reason);
    void OnPurchaseComplete(string productId);
    void OnPurchaseFailure(string productId, PurchaseFailureReason reason);
}

public static class VoodooSauce
{
    private const string PrefsCohort = "VoodooSauce_Cohort";
    private static IPurchaseDelegate _purchaseDelegate;
    private static bool _premium;

    /// <summary>Analytics calls, in order, e.g. "GameStarted", "GameFinished:true:42", "Custom:GameStart:Solo".</summary>
    public static readonly List<string> Events = new List<string>();
    /// <summary>Whether the game last asked for the banner to be shown (none is ever displayed).</summary>
    public static bool BannerShown;
    /// <summary>
    /// The product id the game's restore button waits on (the host sets it from the game's own constant;
    /// this SDK cannot know it). Restore finds nothing and answers that id with a failure, so the button
    /// leaves its loading state; while it is null a restore answers nothing.
    /// </summary>
    public static string RestoreProductId;

    // A/B cohort: the group stored in PlayerPrefs, "Control" when none.
    public static string GetPlayerCohort() { return PlayerPrefs.GetString(PrefsCohort, "Control"); }

    // Premium (no ads): only set by the game after a completed purchase; kept in memory.
    public static bool IsPremium() { return _premium; }
    public static void EnablePremium() { _premium = true; }

    // Ads: no ad network, so nothing is ever available or shown.
    public static bool IsRewardedVideoAvailable() { return false; }
    public static bool IsInterstitialAvailable() { return false; }
    /// <summary>Nothing is shown; the callback runs at once.</summary>
    public static void ShowInterstitial(Action onComplete) { onComplete?.Invoke(); }
    /// <summary>Nothing is shown; the callback reports the video not watched.</summary>
    public static void ShowRewardedVideo(Action<bool> onComplete) { onComplete?.Invoke(false); }
    /// <summary>Records the request; no banner is displayed, so its callback (banner height) never runs.</summary>
    public static void ShowBanner(Action<float> onBannerShown) { BannerShown = true; }
    public static void HideBanner() { BannerShown = false; }
    public static void TryToShowAppRater() { }

    // Analytics, recorded in Events.
    public static void OnGameStarted() { Events.Add("GameStarted"); }
    public static void OnGameFinished(bool levelComplete, int score) { Events.Add($"GameFinished:{(levelComplete ? "true" : "false")}:{score}"); }
    public static void TrackCustomEvent(string eventName) { Events.Add("Custom:" + eventName); }

    // Purchases: the store initializes with nothing for sale, and every purchase is answered unpaid.
    /// <summary>Answers at once: the store is initialized (with nothing for sale).</summary>
    public static void RegisterPurchaseDelegate(IPurchaseDelegate purchaseDelegate)
    {
        _purchaseDelegate = purchaseDelegate;
        purchaseDelegate.OnInitializeSuccess();
    }

    public static void Purchase(string productId)
    {
        _purchaseDelegate?.OnPurchaseFailure(productId, PurchaseFailureReason.PaymentDeclined);
    }

    public static void RestorePurchases()
    {
        if (RestoreProductId != null) _purchaseDelegate?.OnPurchaseFailure(RestoreProductId, PurchaseFailureReason.Unknown);
    }

    // Test hooks.
    /// <summary>Reports a completed purchase, as a paid store would.</summary>
    public static void CompletePurchaseForTest(string productId) { _purchaseDelegate?.OnPurchaseComplete(productId); }

    /// <summary>Reports a failed store initialization to the registered delegate.</summary>
    public static void FailInitializationForTest(InitializationFailureReason reason) { _purchaseDelegate?.OnInitializeFailure(reason); }

    /// <summary>Forgets the delegate, premium, banner and events (RestoreProductId is kept).</summary>
    public static void ResetForTest()
    {
        _purchaseDelegate = null;
        _premium = false;
        BannerShown = false;
        Events.Clear();
    }
}
