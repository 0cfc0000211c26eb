/*
 * Fire ring skin whose light range grows from 7 to 140 with size.
 */
using UnityEngine;

public class HoleSkinRingOfFire : HoleSkin
{

    public Light light;

    public override void SetSize(float sRatio)
    {
        base.SetSize(sRatio);

        if (light)
        {
            light.range = Mathf.Lerp(7, 140, sRatio);
        }
    }
}
