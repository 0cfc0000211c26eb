using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One row of the game-over ranking: a hole's name in its colour and its points; the row's rank is
/// its place in the list.
/// </summary>
public class UIFinalRankingElement : MonoBehaviour
{
    [System.Serializable]
    public class EditorReferences
    {
        public Text nameText;
        public Text pointsText;
        [Tooltip("Highlight shown on the local player's row")]
        public GameObject localPlayerObject;
    }

    [SerializeField]
    public EditorReferences references = new EditorReferences();

    public void SetDisplay(bool display)
    {
        gameObject.SetActive(display);
    }

    public void Set(int points, string playerName, Color c)
    {
        references.nameText.text = playerName;
        references.nameText.color = c;
        references.pointsText.text = points.ToString();
    }

    public void SetLocalPlayer(bool isLocalPlayer)
    {
        references.localPlayerObject.SetActive(isLocalPlayer);
    }
}
