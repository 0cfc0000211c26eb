/*
 * Keeps one persistent IAPManager that sends store requests to VoodooSauce and gets the results
 * back through a nested delegate registered in Awake. Purchase records which UIInApp asked and
 * puts it in its loading state. The delegate clears that state when a completion or failure
 * arrives for the same product id. A completed no-ads purchase turns on premium and hides
 * cross-promo, and an initialization failure disables IAP in the lobby.
 */
using UnityEngine;
using UnityEngine.Purchasing;

public class IAPManager : MonoBehaviour
{
    public static IAPManager Instance;
    private bool _isInitialized;
    public bool IsInitialized { get { return _isInitialized; } }
    
    public const string RESTORE_PURCHASES = "com.samplestudio.holeio.iap.restore";
    public const string NO_ADS_ID = "com.samplestudio.holeio.iap.noads";

    /// <summary>
    /// Only the latest request is held, so a new Purchase call replaces any button still waiting
    /// for its result.
    /// </summary>
    private UIInApp _currentIAP;
    
    private IAPManagerDelegate iapDelegate;

    public class IAPManagerDelegate : IPurchaseDelegate
    {
        private IAPManager manager;

        public IAPManagerDelegate(IAPManager m)
        {
            manager = m;
        }

        public void OnInitializeSuccess()
        {
            manager._isInitialized = true;
        }

        public void OnInitializeFailure(InitializationFailureReason reason)
        {
            HoleLobbyManager.Instance.DisableIAP();
        }

        public void OnPurchaseComplete(string productId)
        {
            // The premium check makes a repeated no-ads completion a no-op.
            if (productId == NO_ADS_ID && !VoodooSauce.IsPremium())
            {
                VoodooSauce.EnablePremium();
                AdManager.Instance.HideCrossPromo();
            }

            // The ids are compared so that a result for another product leaves the pending button
            // loading.
            if (manager._currentIAP != null && manager._currentIAP.ProductId == productId)
            {
                manager._currentIAP.SetLoading(false);
                manager._currentIAP = null;
            }
        }

        public void OnPurchaseFailure(string productId, PurchaseFailureReason reason)
        {
            if (manager._currentIAP != null && manager._currentIAP.ProductId == productId)
            {
                manager._currentIAP.SetLoading(false);
                manager._currentIAP = null;
            }
        }
    }

    private void Awake()
    {
        // A later copy destroys itself, so only the first instance registers a delegate and
        // survives scene loads.
        if (Instance != null)
        {
            Destroy(gameObject);
        }
        else
        {
            Instance = this;
            iapDelegate = new IAPManagerDelegate(this);
            VoodooSauce.RegisterPurchaseDelegate(iapDelegate);
            DontDestroyOnLoad(gameObject);
        }
    }

    public void Purchase(UIInApp iap)
    {
        _currentIAP = iap;
        _currentIAP.SetLoading(true);

        // Restore follows the same button flow, and its loading state clears only when a result
        // reports the restore id.
        if (iap.ProductId == RESTORE_PURCHASES)
        {
            VoodooSauce.RestorePurchases();
        }
        else
        {
            VoodooSauce.Purchase(iap.ProductId);
        }
    }
}
