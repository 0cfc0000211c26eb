/*
 * Gives each renderer a fixed color, then every 0.05 seconds shifts the recorded local poses one
 * slot across the renderers, so the colors appear to travel around the skin. Start records the
 * poses before it starts the coroutine that cycles them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class HoleSkinRainbow : MonoBehaviour
{

    public MeshRenderer[] renderers;

    public Color[] colors;

    private Transform[] rendTransforms;
    private Vector3[] localPositions;
    private Quaternion[] localRotations;
    private Vector3[] localScales;

    private void Start()
    {
        rendTransforms = new Transform[renderers.Length];
        localPositions = new Vector3[renderers.Length];
        localRotations = new Quaternion[renderers.Length];
        localScales = new Vector3[renderers.Length];

        for (int i = 0; i < renderers.Length; i++)
        {
            var rend = renderers[i];

            // A property block tints this renderer without creating a material copy; colors needs
            // at least as many entries as renderers.
            var block = new MaterialPropertyBlock();
            rend.GetPropertyBlock(block);

            block.SetColor("_Color", colors[i]);
            rend.SetPropertyBlock(block);

            var trans = rend.transform;

            rendTransforms[i] = trans;
            localPositions[i] = trans.localPosition;
            localRotations[i] = trans.localRotation;
            localScales[i] = trans.localScale;
        }

        StartCoroutine(RainbowCoroutine());
    }

    private IEnumerator RainbowCoroutine()
    {
        // Rainbow pattern
        var idx = 0;

        while (true)
        {
            for (int i = 0; i < rendTransforms.Length; i++)
            {
                // With three renderers and idx 1, renderer 0 takes pose 1, renderer 1 takes pose 2
                // and renderer 2 takes pose 0; idx wraps after n steps, which restores the
                // starting layout.
                rendTransforms[i].localPosition = localPositions[(idx + i) % localPositions.Length];
                rendTransforms[i].localRotation = localRotations[(idx + i) % localRotations.Length];
                rendTransforms[i].localScale = localScales[(idx + i) % localScales.Length];
            }

            idx++;

            if (idx >= rendTransforms.Length) idx = 0;

            yield return new WaitForSeconds(0.05f);
        }
    }
}
