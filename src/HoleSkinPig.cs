/*
 * Pig hole skin that also pushes the nose from -0.2 to -7 on local z as the size grows.
 */
using UnityEngine;
using DG.Tweening;

public class HoleSkinPig : HoleSkin {

    public override void SetSize(float sRatio)
    {
        base.SetSize(sRatio);

        if(noseTransform)
        {
            noseTransform.localPosition = Vector3.Lerp(new Vector3(0, 0, -0.2f), new Vector3(0, 0, -7), sRatio);
        }
    }

    public Transform noseTransform;
}
