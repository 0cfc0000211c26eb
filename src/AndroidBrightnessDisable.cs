using UnityEngine;

/// <summary>
/// Turns off the brightness/contrast/gamma post effect on this object, if one is attached, once at
/// start.
/// </summary>
public class AndroidBrightnessDisable : MonoBehaviour
{
    void Start()
    {
        Colorful.BrightnessContrastGamma PSeffect = GetComponent<Colorful.BrightnessContrastGamma>();
        if (PSeffect)
            PSeffect.enabled = false;
    }
}
