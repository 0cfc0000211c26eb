/*
 * Runs the popup that offers a rewarded video before a solo game. Showing pops the panel in and
 * fades its backdrop in, with the buttons locked until the pop ends; hiding reverses this and
 * restores the backdrop alpha afterward. Either button logs the choice, and the outcome is handed
 * to the lobby manager before the solo game starts.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIRewardedVideo : MonoBehaviour {

    [System.Serializable]
    public class EditorReferences {

        [Header("Rank Up")]
        public GameObject rvObject;
        public Transform rvPopup;
        public Image fadeImage;
        public Button yesButton;
        public Button noButton;
    }
    [SerializeField]
    public EditorReferences references = new EditorReferences();

    #region PUBLIC

    public void ShowRV() {
        references.rvObject.SetActive(true);
        references.rvPopup.localScale = Vector3.zero;
        references.yesButton.interactable = false;
        references.noButton.interactable = false;

        // From() makes the fade run from alpha 0 up to the image's current alpha.
        references.fadeImage.DOFade(0f, .3f).From();
        references.rvPopup.DOScale(Vector3.one, .3f).SetEase(Ease.OutBack).OnComplete(delegate {
            references.yesButton.interactable = true;
            references.noButton.interactable = true;
        });
    }

    private float _shownFadeAlpha;

    private void HideRVFinished() {
        references.rvObject.SetActive(false);
        // Back to its shown alpha, which ShowRV's From() fades in to the next time.
        Color color = references.fadeImage.color;
        color.a = _shownFadeAlpha;
        references.fadeImage.color = color;
    }
    public void HideRV() {
        references.yesButton.interactable = false;
        references.noButton.interactable = false;

        // Saved before fading to 0 so HideRVFinished can put it back.
        _shownFadeAlpha = references.fadeImage.color.a;
        references.fadeImage.DOFade(0f, .3f);
        references.rvPopup.DOScale(Vector3.zero, .3f).SetEase(Ease.InBack).OnComplete(HideRVFinished);
    }

    public void CALLBACK_BUTTON_OnYes() {
        AnalyticsManager.LogBiggerRV(true);

        // With no video available the tap does nothing and the popup stays open.
        if (AdManager.Instance.IsRewardedVideoAvailable()) {
            AdManager.Instance.ShowRV((bool success) => StartGame(success));
        }
    }
    public void CALLBACK_BUTTON_OnNo() {
        AnalyticsManager.LogBiggerRV(false);
        StartGame(false);
    }
    #endregion

    /// <summary>
    /// The flag is set before StartSoloGame so the started game sees it; a failed or skipped video
    /// passes false.
    /// </summary>
    private void StartGame(bool bigger) {
        HoleLobbyManager.Instance.EnableBiggerStart = bigger;
        HideRV();
        HoleLobbyManager.Instance.StartSoloGame();
    }
}
