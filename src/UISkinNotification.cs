/*
 * Slides unlock banners down from the top of the screen. A skin unlock that arrives while a banner
 * is up is queued, and each banner's completion shows the oldest queued skin, so skins appear one
 * at a time in arrival order. Animal capture banners start at once, even over a skin banner, and
 * take over the completion role through currentSequence.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using DG.Tweening;
using TMPro;

public class UISkinNotification : MonoBehaviour {

    [System.Serializable]
    public class EditorReferences {
        [Header("Skin")]
        public GameObject normalNotif;
        public RectTransform skinNotification;
        public Image skinIcon;
        public Text unlockTitleText;
        public Text unlockConditionText;
        public Transform unlockCheckTransform;

        [Header("Animal")]
        public GameObject animalNotif;
        public RectTransform animalNotification;
        public Text animalNameText;
    }
    [SerializeField]
    public EditorReferences references = new EditorReferences();

    #region PRIVATE MEMBER
    /// <summary>
    /// True from a banner's start until its completion callback runs; it decides whether skin
    /// unlocks are queued.
    /// </summary>
    private bool showingSkinUnlock = false;
    private List<SkinParameters> toShowSkinList = new List<SkinParameters>();
    private Sequence currentSequence;
    #endregion

    #region PUBLIC
    public void SkinUnlocked(SkinParameters skin) {
        if (!showingSkinUnlock) {
            ShowNotification(skin);
        }
        else {
            toShowSkinList.Add(skin);
        }
    }

    private void ShowNotification(SkinParameters skin) {
        gameObject.SetActive(true);
        references.normalNotif.SetActive(true);
        references.animalNotif.SetActive(false);

        // A call made while a banner is showing does nothing; SkinUnlocked queues instead.
        if (!showingSkinUnlock) {
            // Starts off screen at Y 300, slides to Y 100, and later returns to 300.
            references.skinNotification.anchoredPosition = new Vector2(0f, 300f);
            references.unlockCheckTransform.localScale = Vector3.zero;

            showingSkinUnlock = true;

            references.skinIcon.sprite = skin.skinIcon;
            references.unlockTitleText.color = skin.mainColor;

            Achievement achievementForSkin = AchievementManager.instance.GetAchievementForSkin(skin.skinIndex);
            references.unlockConditionText.text = achievementForSkin.GetDescription();

            // Timeline: slide in 0.5 s, wait 0.3 s, pop the check mark 0.2 s, hold 1.5 s, slide
            // out 0.3 s, 2.8 s in all.
            Sequence seq = DOTween.Sequence();
            currentSequence = seq;
            seq.Append(references.skinNotification.DOAnchorPosY(100f, .5f).SetEase(Ease.OutBack));
            seq.AppendInterval(.3f);
            seq.Append(references.unlockCheckTransform.DOScale(1f, .2f).SetEase(Ease.OutBack));
            seq.AppendInterval(1.5f);
            seq.Append(references.skinNotification.DOAnchorPosY(300f, .3f).SetEase(Ease.InBack));
            seq.OnComplete(delegate {
                // A banner started since then holds the flag; its own end shows what is queued.
                if (currentSequence != seq) return;
                showingSkinUnlock = false;
                if (toShowSkinList.Count > 0) {
                    // The queue runs first in, first out; the shown item is removed after
                    // ShowNotification has read it.
                    ShowNotification(toShowSkinList[0]);
                    toShowSkinList.RemoveAt(0);
                }
            });
        }
    }

    public void ShowAnimalNotification(string animalName) {
        gameObject.SetActive(true);
        references.normalNotif.SetActive(false);
        references.animalNotif.SetActive(true);
        references.animalNotification.anchoredPosition = new Vector2(0f, 300f);

        // Set without checking, so skin unlocks that arrive during the animal banner queue behind
        // it.
        showingSkinUnlock = true;

        // The translated template's {0} takes the translated animal name.
        references.animalNameText.text = string.Format(LocalizationManager.GetTranslation("TXT_SKIN_ZOO_ESCAPE_CAPTURE"), LocalizationManager.GetTranslation(animalName));

        Sequence seq = DOTween.Sequence();
        currentSequence = seq;
        seq.Append(references.animalNotification.DOAnchorPosY(100f, .5f).SetEase(Ease.OutBack));
        // Holds 1.5 s after a 0.5 s slide in, then slides out in 0.3 s.
        seq.AppendInterval(1.5f);
        seq.Append(references.animalNotification.DOAnchorPosY(300f, .3f).SetEase(Ease.InBack));
        seq.OnComplete(delegate {
            if (currentSequence != seq) return;
            showingSkinUnlock = false;
            if (toShowSkinList.Count > 0) {
                ShowNotification(toShowSkinList[0]);
                toShowSkinList.RemoveAt(0);
            }
        });
    }
    #endregion
}
