// Stand-in for the Colorful camera post effects (Colorful): components that hold their settings and draw nothing.
using UnityEngine;

namespace Colorful
{
    /// <summary>Grayscale effect; Amount 0 (colour) to 1 (fully gray).</summary>
    public class Grayscale : MonoBehaviour
    {
        public float Amount = 1f;
    }

    /// <summary>Brightness/contrast/gamma effect; only switched on or off by the scripts.</summary>
    public class BrightnessContrastGamma : MonoBehaviour { }
}
