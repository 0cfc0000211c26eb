/*
 * Every LateUpdate, turns this object so its forward axis points from the main camera toward it,
 * which keeps it facing the view.
 */
using UnityEngine;

public class LookAtCamera : MonoBehaviour {

    private Transform mainCamera;
    private Transform myTransform;

    private void Awake()
    {
        mainCamera = Camera.main.transform;
        myTransform = transform;
    }

    private void LateUpdate()
    {
        myTransform.rotation = Quaternion.LookRotation(myTransform.position - mainCamera.position);
    }
}
