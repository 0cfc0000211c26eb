/*
 * Swaps the TextMeshPro font when the localization language changes. The translated object is used
 * as the font, and with no translation the fallback font applies, which defaults to the font the
 * text starts with.
 */
using Lean.Localization;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
[RequireComponent(typeof(TextMeshPro))]
[DisallowMultipleComponent]
public class LeanLocalizationTMPFont : LeanLocalizedBehaviour {

    [Tooltip("If PhraseName couldn't be found, this font will be used")]
    public TMP_FontAsset FallbackFont;

    public override void UpdateTranslation(LeanTranslation translation) {
        var ui = GetComponent<TextMeshPro>();

        if (translation != null) {
            ui.font = translation.Object as TMP_FontAsset;
        }
        else {
            ui.font = FallbackFont;
        }
    }

    protected virtual void Awake() {
        if (FallbackFont == null) {
            var text = GetComponent<TextMeshPro>();
            FallbackFont = text.font;
        }
    }
}
