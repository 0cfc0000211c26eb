using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A purchase button for one product (IAPManager.NO_ADS_ID or RESTORE_PURCHASES); shows a loading
/// state while IAPManager waits for the store's answer.
/// </summary>
public class UIInApp : MonoBehaviour {

    [System.Serializable]
    public class EditorReferences {
        public Button button;
        public GameObject loadingObject;
    }
    [SerializeField]
    public EditorReferences references = new EditorReferences();

    public string ProductId;

    #region PUBLIC

    /// <summary>
    /// While loading, the loading object shows and the button cannot be pressed.
    /// </summary>
    public void SetLoading(bool loading) {
        references.loadingObject.SetActive(loading);
        references.button.interactable = !loading;
    }

    public void CALLBACK_BUTTON_Purchase() {
        IAPManager.Instance.Purchase(this);
    }

    #endregion
}
