/*
 * Animates the settings popup in and out. Showing activates it, fades a black backdrop to partial
 * alpha and pops the panel from zero scale; hiding shrinks it and deactivates the object once the
 * shrink ends.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UISettings : MonoBehaviour {

    [System.Serializable]
    public class EditorReferences {
        public Image fadeImage;
        public Transform popupTransform;
    }
    [SerializeField]
    public EditorReferences references = new EditorReferences();

    public void Show() {
        gameObject.SetActive(true);
        references.fadeImage.color = new Color(0f, 0f, 0f, 0f);
        // Ends at 100 of 255, about 0.39 alpha.
        references.fadeImage.DOFade(100f / 255f, 0.3f);
        references.popupTransform.localScale = Vector3.zero;
        references.popupTransform.DOScale(Vector3.one, .3f).SetEase(Ease.OutBack);
    }

    private void HideFinished() {
        gameObject.SetActive(false);
    }
    public void Hide() {
        references.fadeImage.DOFade(0f, .3f);
        references.popupTransform.DOScale(Vector3.zero, .3f).SetEase(Ease.InBack).OnComplete(HideFinished);
    }

    public void CALLBACK_BUTTON_CloseSettings() {
        Hide();
    }
}
