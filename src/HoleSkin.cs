/*
 * Base visual for a hole skin. It starts and stops its particle systems, tints its sprites, turns
 * the skin root, and maps a size ratio onto tube height, top height and particle scale. Subclasses
 * extend SetSize after calling the base.
 */
using UnityEngine;
using DG.Tweening;

public class HoleSkin : MonoBehaviour {

    public Transform _skinTransform;
    public Transform _tubeTransform;
    public Transform _upperTransform;
    public Transform[] _particlesTransform;
    public ParticleSystem[] _fx;
    public SpriteRenderer[] _sprites;

    private void Start()
    {
        // Replaces any inspector value with the parent, so rotations turn the whole skin.
        _skinTransform = transform.parent;
    }

    public void StartFX()
    {
        if(_fx.Length > 0)
        {
            foreach(var fx in _fx)
            {
                fx.Play();
            }
        }
    }

    public void StopFX()
    {
        if (_fx.Length > 0)
        {
            foreach (var fx in _fx)
            {
                fx.Stop();
            }
        }
    }

    public void SetColor(Color c)
    {
        if(_sprites.Length > 0) {
            foreach(var spr in _sprites) {
                spr.color = c;
            }
        }
    }

    public virtual void SetRotation(Quaternion rot)
    {
        _skinTransform.rotation = rot;
    }

    /// <summary>
    /// Lerp clamps the ratio to 0..1; at 0.5 the tube is 10.5 tall, the top sits at 1.4 and the
    /// particles aim for a scale of 10.5.
    /// </summary>
    public virtual void SetSize(float sRatio)
    {
        if(_tubeTransform)
        {
            _tubeTransform.localScale = new Vector3(1, Mathf.Lerp(1, 20, sRatio), 1);
        }

        if(_upperTransform)
        {
            _upperTransform.localPosition = Vector3.Lerp(new Vector3(0,0.2f,0), new Vector3(0, 2.6f, 0), sRatio);
        }

        if(_particlesTransform.Length > 0)
        {


            var s = Mathf.Lerp(1, 20, sRatio);

            foreach (var p in _particlesTransform)
            {

                // Kills the previous scale tween so that rapid size changes don't overlap.
                p.DOKill();
                p.DOScale(new Vector3(s, s, s), 0.2f)
                    .SetEase(Ease.OutBack);
            }
        }
    }
}
