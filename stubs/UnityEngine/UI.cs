// Stand-in for the engine's UI components (UnityEngine.UI, UnityEngine.Events): they hold their values and draw nothing.
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction<T0>(T0 arg0);
}

namespace UnityEngine
{
    /// <summary>Draw order of a UI canvas.</summary>
    public class Canvas : Behaviour
    {
        public int sortingOrder;
    }

    /// <summary>Fades and locks a UI subtree as a whole.</summary>
    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool interactable = true;
    }
}

namespace UnityEngine.UI
{
    /// <summary>Base of everything drawn on a canvas: a colour and a rect.</summary>
    public abstract class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
        /// <summary>UI objects always have a RectTransform; one replaces a plain Transform the builder left.</summary>
        public RectTransform rectTransform => transform as RectTransform ?? gameObject.AddComponent<RectTransform>();
    }

    public class Text : Graphic
    {
        public string text = "";
        public int fontSize = 14;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        [SerializeField] private float m_FillAmount = 1f;
        public float fillAmount { get => m_FillAmount; set => m_FillAmount = Mathf.Clamp01(value); }
    }

    public class Button : MonoBehaviour
    {
        public bool interactable = true;
    }

    public class Dropdown : MonoBehaviour
    {
        public class OptionData
        {
            public string text;
            public OptionData(string text) { this.text = text; }
        }

        public List<OptionData> options = new List<OptionData>();
        public int value;

        public void AddOptions(List<OptionData> list) { options.AddRange(list); }
    }
}
