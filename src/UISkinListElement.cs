/*
 * Shows one skin card in the carousel: its icon and tint, a selected marker, a zoomed or shrunk
 * state, and an info popup describing the achievement that unlocks the skin, with its progress or
 * best score. The carousel calls SetZoom every frame, so the popup logic only starts a grow or a
 * shrink when the popup's state needs to change, and _infoPopupTween marks a shrink in progress.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public partial class UISkinListElement : MonoBehaviour {

    [System.Serializable]
    public class EditorReferences {
        public Image circleImage;
        public GameObject selectedObject;
        public Canvas canvas;

        [Header("Infos")]
        public GameObject infoPopupObject;
        public Text infoUnlockText;
        public GameObject progressionObject;
        public Image progressionBarImage;
        public Text progressionText;
        public GameObject bestObject;
        public Text bestText;
    }
    [SerializeField]
    public EditorReferences references = new EditorReferences();

    private SkinParameters _parameters;
    public SkinParameters Parameters {
        get {
            return _parameters;
        }
    }

    private Achievement _achievement;

    /// <summary>
    /// Tint kept so SetUnlocked(true) can restore it after the locked look; white until SetColor
    /// runs.
    /// </summary>
    private Color _currentColor;

    /// <summary>
    /// Non-null only while the popup shrink tween is running; cleared when it completes.
    /// </summary>
    private Tween _infoPopupTween = null;

    public UISkinListElement() {
        _currentColor = Color.white;
    }

    #region PUBLIC
    public void SetSprite(Sprite s) {
        references.circleImage.sprite = s;
    }

    public void SetColor(Color c) {
        _currentColor = c;
        references.circleImage.color = c;
    }

    public void SetSelected(bool s) {
        references.selectedObject.SetActive(s);
    }

    public void SetZoom(bool s) {
        if (s) {
            transform.localScale = Vector3.one;
            // Sorting order 10 draws the zoomed card over the shrunk ones, which use 1.
            references.canvas.sortingOrder = 10;

            if (HoleLobbyManager.Instance.EnableAchievements || DebugManager.Instance.TestModeEnabled) {
                // Opens when the popup is hidden or still shrinking; a shrink in progress is
                // killed and the popup regrows from zero height.
                if (!references.infoPopupObject.activeSelf || _infoPopupTween != null) {
                    if (_achievement == null) {
                        UpdateInfos();
                    }

                    // Cards with no achievement for their skin never show the popup.
                    if (_achievement) {
                        references.infoPopupObject.SetActive(true);
                        _infoPopupTween.Kill();
                        _infoPopupTween = null;
                        references.infoPopupObject.transform.localScale = new Vector3(1f, 0f, 1f);
                        references.infoPopupObject.transform.DOScaleY(1f, .2f).SetEase(Ease.OutBack);
                    }
                }
            }
        }
        else {
            transform.localScale = Vector3.one * .75f;
            references.canvas.sortingOrder = 1;

            if (HoleLobbyManager.Instance.EnableAchievements || DebugManager.Instance.TestModeEnabled) {
                // Shrinks only a visible popup that is not already shrinking, so the calls made
                // each frame do not restart it; DOKill stops a grow tween still running.
                if (references.infoPopupObject.activeSelf && _infoPopupTween == null) {
                    if (_infoPopupTween != null) {
                        _infoPopupTween.Kill();
                    }
                    references.infoPopupObject.transform.DOKill();
                    _infoPopupTween = references.infoPopupObject.transform.DOScaleY(0f, .2f).SetEase(Ease.Linear).OnComplete(delegate {
                        references.infoPopupObject.SetActive(false);
                        _infoPopupTween = null;
                    });
                }
            }
        }
    }

    public void SetUnlocked(bool s) {
        // Unlocked cards get back the tint stored by SetColor.
        if (s) {
            references.circleImage.color = _currentColor;
        }
        else {
            references.circleImage.color = new Color(0f, 0f, 0f, 200f);
        }
    }

    public void SetParameters(SkinParameters parameters) {
        _parameters = parameters;

        // Every card starts with its popup hidden.
        references.infoPopupObject.SetActive(false);
    }

    public void UpdateInfos() {
        if (HoleLobbyManager.Instance.EnableAchievements) {
            _achievement = AchievementManager.instance.GetAchievementForSkin(_parameters.skinIndex);

            if (_achievement != null) {
                references.infoUnlockText.text = _achievement.GetDescription();

                // Both detail blocks are hidden first so at most one shows; progression wins over
                // best score when both flags are set.
                references.progressionObject.SetActive(false);
                references.bestObject.SetActive(false);
                // Progression
                if (_achievement.hasProgression) {
                    references.progressionObject.SetActive(true);
                    // The float cast keeps the fill fractional, e.g. 3 of 10 gives 0.3.
                    references.progressionBarImage.fillAmount = (float)_achievement.GetCurrentState() / _achievement.GetObjective();
                    references.progressionText.text = string.Format("{0} / {1}", _achievement.GetCurrentState(), _achievement.GetObjective());
                    references.progressionBarImage.color = _parameters.mainColor;
                    references.progressionText.color = _parameters.mainColor;
                }
                else if (_achievement.hasBestScore) {
                    references.bestObject.SetActive(true);
                    references.bestText.text = string.Format("{0} {1}", LocalizationManager.GetTranslation("TXT_GAME_BEST").ToUpper(), _achievement.GetBest());
                    references.bestText.color = _parameters.mainColor;
                }
            }
        }
    }
    #endregion
}
