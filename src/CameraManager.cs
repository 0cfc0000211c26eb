/*
 * Drives the gameplay camera rig. SetTarget points the SmoothFollow and the focus area at a
 * transform, LateUpdate keeps the sub camera 20 units above that target, and ToggleGrayscale fades
 * a grayscale effect in or out over 0.3 seconds.
 */
using UnityEngine;
using UnityStandardAssets.Utility;
using DG.Tweening;
using Colorful;

public partial class CameraManager : MonoBehaviour
{

    public static CameraManager Instance = null;

    public SmoothFollow lookat;
    public Camera subCamera;

    public float focusAreaSize;

    private Transform cameraTransform;
    private Transform target;

    public Grayscale grayscale;
    public Tween grayscaleTween;

    private void Awake()
    {
        Instance = this;

        cameraTransform = Camera.main.transform;
        grayscale.enabled = false;
    }

    public void SetTarget(Transform t)
    {
        target = t;

        // A null target leaves the follow and the focus area as they were, and LateUpdate then
        // does nothing.
        if (target != null)
        {
            focusArea = new FocusArea(target.position, focusAreaSize);

            lookat.target = t;
        }
    }

    public void SetDistance(float height, float distance)
    {
        lookat.SetDistance(distance);
        lookat.SetHeight(height);
    }

    private void LateUpdate()
    {
        if(target == null) return;

        focusArea.Update(target.position);

        subCamera.transform.position = target.transform.position + Vector3.up * 20;
    }

    public void ToggleGrayscale(bool s)
    {
        // Any running fade is killed first so that two tweens never write Amount at once.
        if (grayscaleTween != null)
        {
            grayscaleTween.Kill();
        }

        if (s)
        {
            grayscale.enabled = true;
            grayscale.Amount = 0;

            grayscaleTween = DOTween.To(() => grayscale.Amount, (x) => grayscale.Amount = x, 1, 0.3f);
        }
        else
        {
            // The effect stays enabled until the fade to 0 completes.
            grayscale.Amount = 1;
            grayscaleTween = DOTween.To(() => grayscale.Amount, (x) => grayscale.Amount = x, 0, 0.3f)
                .OnComplete(() => grayscale.enabled = false);
        }
    }
}
