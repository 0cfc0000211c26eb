using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The big message in the middle of the match screen: the last seconds, then time out, victory or
/// eaten. Each message pops in and fades out on its own.
/// </summary>
public class UIRemainingTime : MonoBehaviour
{
    [System.Serializable]
    public class EditorReferences
    {
        public Text text;
    }

    [SerializeField]
    public EditorReferences references = new EditorReferences();

    public void Show(int sec)
    {
        Display(sec.ToString(), 0.5f);
    }

    public void TimeOut()
    {
        Display(LocalizationManager.GetTranslation("TXT_GAME_TIME_OUT"), 1.2f);
    }

    public void Victory()
    {
        Display(LocalizationManager.GetTranslation("TXT_GAME_VICTORY"), 1.2f);
    }

    public void Eaten()
    {
        Display(LocalizationManager.GetTranslation("TXT_GAME_EATEN"), 1.2f);
    }

    private void Display(string message, float fadeDelay)
    {
        Text t = references.text;
        gameObject.SetActive(true);
        t.DOKill(false);
        t.rectTransform.DOKill(false);

        t.text = message;
        Color c = t.color;
        c.a = 1f;
        t.color = c;

        t.rectTransform.localScale = Vector3.one * 1.5f;
        t.rectTransform.DOScale(Vector3.one, 0.3f).SetEase(Ease.OutBack);
        t.DOFade(0f, 0.3f).SetDelay(fadeDelay).OnComplete(() => gameObject.SetActive(false));
    }
}
