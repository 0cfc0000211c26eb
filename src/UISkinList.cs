/*
 * Builds and drives the skin carousel. InitList clones one element per skin from the template and
 * must run once before Show. Show marks the owned skin, sets which cards are visible and unlocked,
 * snaps the scroll to that skin and grows the panel. While shown, Update follows the scroll
 * position each frame, zooming the centered card and switching the select button on whether that
 * skin is unlocked; the select callback then records the choice.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using DG.Tweening.Core.Enums;

public class UISkinList : MonoBehaviour {

    [System.Serializable]
    public class EditorReferences {
        public UISkinListElement skinPrefab;
        public ScrollSnap scrollSnap;
        public GameObject selectButton;
        public GameObject selectDisabledButton;
    }
    [SerializeField]
    public EditorReferences references = new EditorReferences();

    private List<UISkinListElement> _currentSkins;
    private bool _isShown;

    #region PUBLIC

    public void InitList() {
        _currentSkins = new List<UISkinListElement>();

        foreach (SkinParameters s in SkinManager.Instance.Skins) {
            // Clones go under the template's parent, so they appear in the scroll content in skin
            // order and their list index matches the skin list index.
            UISkinListElement skin = Instantiate(references.skinPrefab, references.skinPrefab.transform.parent);
            skin.SetParameters(s);
            skin.SetSprite(s.skinIcon);
            skin.SetColor(s.skinColor);
            skin.SetSelected(false);
            skin.SetZoom(false);
            skin.gameObject.SetActive(true);
            _currentSkins.Add(skin);
        }

        // The template is removed once all clones exist, so a second InitList call would have
        // nothing to clone.
        Destroy(references.skinPrefab.gameObject);

        gameObject.SetActive(false);
        _isShown = false;
    }

    public void Show() {
        gameObject.SetActive(true);

        // Index of the owned skin in the skin list; it also indexes _currentSkins because both
        // follow the same order.
        int selectedIndex = SkinManager.Instance.Skins.FindIndex(s => s.skinIndex == PlayerData.Instance.Skin);
        SetSelectedSkin(selectedIndex);

        for (int i = 0; i < _currentSkins.Count; ++i) {
            _currentSkins[i].UpdateInfos();
            _currentSkins[i].SetZoom(selectedIndex == i);

            // Test mode shows every card unlocked; otherwise default skins are left as they are,
            // and the others depend on the achievements setting.
            if (DebugManager.Instance.TestModeEnabled) {
                _currentSkins[i].gameObject.SetActive(true);
                _currentSkins[i].SetUnlocked(true);
            }
            // If achievements are not enabled, and current skin is not default one, disable it
            else if (!_currentSkins[i].Parameters.isDefaultSkin) {
                if (HoleLobbyManager.Instance.EnableAchievements) {
                    _currentSkins[i].gameObject.SetActive(true);
                    _currentSkins[i].SetUnlocked(PlayerData.Instance.IsSkinUnlocked(_currentSkins[i].Parameters.skinIndex));
                }
                else {
                    _currentSkins[i].gameObject.SetActive(false);
                }
            }
        }

        UISkinListElement selectedElement = _currentSkins[selectedIndex];
        // The scroll works in sibling order among the content's children, so it is given the
        // card's sibling index rather than its list index.
        references.scrollSnap.MoveToIndex(selectedElement.transform.GetSiblingIndex());

        transform.localScale = new Vector3(1f, 0f, 1f);
        transform.DOScaleY(1f, .3f).SetEase(Ease.OutBack);

        _isShown = true;
    }

    public void Hide() {
        _isShown = false;

        for (int i = 0; i < _currentSkins.Count; ++i) {
            _currentSkins[i].SetZoom(false);
        }

        transform.DOScaleY(0f, .3f).SetEase(Ease.InBack).OnComplete(delegate {
            gameObject.SetActive(false);
        });
    }

    public void SetSelectedSkin(int index) {
        for (int i = 0; i < _currentSkins.Count; ++i) {
            _currentSkins[i].SetSelected(index == i);
        }
    }

    public void SetSelectButtonEnabled(bool b) {
        if (DebugManager.Instance.TestModeEnabled) {
            b = true;
        }

        references.selectButton.SetActive(b);
        references.selectDisabledButton.SetActive(!b);
    }
    #endregion

    #region MONO
    private void Update() {
        // Runs only while shown and once the scroll holds more than one child; the scroll's
        // current index is used directly as the list index.
        if (references.scrollSnap.transform.childCount > 1 && _isShown) {
            int currentCardIndex = references.scrollSnap.CurrentIndex;

            SetSelectButtonEnabled(PlayerData.Instance.IsSkinUnlocked(_currentSkins[currentCardIndex].Parameters.skinIndex));

            for (int i = 0; i < _currentSkins.Count; ++i) {
                _currentSkins[i].SetZoom(currentCardIndex == i);
            }
        }
    }
    #endregion

    #region LISTENER

    public void CALLBACK_BUTTON_SelectSkin(ScrollSnap snap) {
        if (PlayerData.Instance.IsSkinUnlocked(_currentSkins[snap.CurrentIndex].Parameters.skinIndex) || DebugManager.Instance.TestModeEnabled) {
            SetSelectedSkin(snap.CurrentIndex);
            HoleLobbyManager.Instance.SelectSkin(snap.CurrentIndex);
        }
    }
    #endregion
}
