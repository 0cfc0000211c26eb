using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One row of the live ranking: rank, name, points (battle royale: size) and a bar whose length is
/// the ratio to the leader's points.
/// </summary>
public class UIRealTimeRankingElement : MonoBehaviour
{
    [System.Serializable]
    public class EditorReferences
    {
        public Text rankText;
        public Text nameText;
        public Text pointsText;
        public Image barImage;
    }

    [SerializeField]
    public EditorReferences references = new EditorReferences();

    public void SetDisplay(bool display)
    {
        gameObject.SetActive(display);
    }

    public void Set(int rank, int points, string playerName, Color c, float ratio)
    {
        references.rankText.text = rank.ToString();
        references.rankText.color = c;
        references.nameText.text = playerName;
        references.pointsText.text = points.ToString();
        // fillAmount keeps the ratio within 0..1.
        references.barImage.fillAmount = ratio;
    }

    public void SetBattleRoyal(int rank, int size, string playerName, Color c, float ratio, int points)
    {
        Set(rank, points, playerName, c, ratio);
        references.pointsText.text = string.Format(LocalizationManager.GetTranslation("TXT_GAME_SIZE"), size);
    }

    public void SetBarColor(Color bar, Color text)
    {
        references.barImage.color = bar;
        references.nameText.color = text;
        references.pointsText.color = text;
    }
}
