// Stand-in for TextMeshPro (TMPro): a 3D text component that holds its font asset and draws nothing.
using UnityEngine;

namespace TMPro
{
    public class TMP_FontAsset : ScriptableObject { }

    public class TextMeshPro : Component
    {
        public TMP_FontAsset font;
    }
}
