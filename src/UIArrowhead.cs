using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Arrow at the edge of the screen pointing at another hole, in that hole's colour. Hidden while
/// that hole is close to the player's (on screen) or dead, and removed with it.
/// </summary>
public class UIArrowhead : MonoBehaviour
{
    [System.Serializable]
    public class EditorReferences
    {
        [Tooltip("The arrow, on a child: it is hidden and shown")]
        public Image arrowImage;
        [Tooltip("Distance from the screen centre to the arrow")]
        public float radius = 250f;
        [Tooltip("Holes nearer than this many widths of the player's hole are on screen")]
        public float hideDistance = 6f;
    }

    [SerializeField]
    public EditorReferences references = new EditorReferences();

    private Hole _hole;
    private RectTransform _rectTransform;

    public void Set(Hole hole)
    {
        _hole = hole;
        _rectTransform = GetComponent<RectTransform>();
        references.arrowImage.color = hole.HoleColor;
    }

    private void Update()
    {
        if (_hole == null)
        {
            Destroy(gameObject);
            return;
        }

        Hole player = GameManager.Instance.CurrentHole;
        if (player == null)
            return;

        Vector3 d = _hole.transform.position - player.transform.position;
        d.y = 0f;
        bool visible = !_hole.IsDead && d.magnitude > references.hideDistance * player.references.contentTransform.localScale.x;
        references.arrowImage.gameObject.SetActive(visible);
        if (!visible)
            return;

        // The camera looks along the world's z, so world z is the screen's up.
        Vector2 direction = new Vector2(d.x, d.z).normalized;
        _rectTransform.anchoredPosition = direction * references.radius;
        _rectTransform.localEulerAngles = new Vector3(0f, 0f, Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg - 90f);
    }
}
