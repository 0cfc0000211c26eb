/*
 * Switches off a BrightnessContrastGamma effect on the same GameObject at Start, if one is
 * attached.
 */
using Colorful;
using UnityEngine;

public class AndroidBrightnessDisable : MonoBehaviour
{
    void Start()
    {
        BrightnessContrastGamma brightnessEffect = GetComponent<BrightnessContrastGamma>();
        if (brightnessEffect)
            brightnessEffect.enabled = false;
    }
}
