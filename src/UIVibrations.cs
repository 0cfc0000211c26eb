/*
 * Shows and toggles the saved vibration setting. The button icon and a two-line translated label
 * follow the stored flag, refreshed whenever the object is enabled and after each toggle, which
 * also saves the new value.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UIVibrations : MonoBehaviour {

    [System.Serializable]
    public class EditorReferences {
        public Image vibrationIcon;
        public Sprite vibrationOnSprite;
        public Sprite vibrationOffSprite;
        public Text vibrationText;
    }
    [SerializeField]
    public EditorReferences references = new EditorReferences();

    #region MONO
    private void OnEnable() {
        // Refreshing on enable keeps the button matching a value changed elsewhere while it was
        // hidden.
        UpdateButton();
    }
    #endregion

    #region PUBLIC
    public void CALLBACK_BUTTON_ToggleVibrations() {
        PlayerData.Instance.Vibrations = !PlayerData.Instance.Vibrations;
        PlayerData.Instance.SaveData();

        UpdateButton();
    }
    #endregion

    #region PRIVATE
    void UpdateButton() {
        bool vibrations = PlayerData.Instance.Vibrations;

        if (vibrations) {
            references.vibrationIcon.sprite = references.vibrationOnSprite;
            // The label is the translated title over the translated yes or no on a second line.
            references.vibrationText.text = string.Format("{0}\n{1}", LocalizationManager.GetTranslation("TXT_VIBRATIONS"),
                                                            LocalizationManager.GetTranslation("TXT_YES"));
        }
        else {
            references.vibrationIcon.sprite = references.vibrationOffSprite;
            references.vibrationText.text = string.Format("{0}\n{1}", LocalizationManager.GetTranslation("TXT_VIBRATIONS"),
                                                            LocalizationManager.GetTranslation("TXT_NO"));
        }
    }
    #endregion
}
