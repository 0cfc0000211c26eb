/*
 * Drives a car along a Curvy spline at a lane offset and hands it to physics when its child
 * FallingObject becomes fallable. It follows the same fall switching as Animal, but setup happens
 * in ResetObject rather than Start. The visible body is chosen by SetSkinIndex, and the
 * subscription is removed in OnDisable.
 */
using System;
using FluffyUnderware.Curvy;
using FluffyUnderware.Curvy.Controllers;
using UnityEngine;

public class MovingCar : MonoBehaviour
{
    private Transform _objectTransform;
    private FallingObject _fallingObject;
    private CurvySpline _spline;
    private Collider[] _colliders;
    private Rigidbody _rigidBody;
    private bool _canFall;
    private float _xOffset;

    [SerializeField]
    public EditorReferences references = new EditorReferences();

	public void ResetObject()
	{
	    // Each call subscribes again, so it relies on OnDisable having removed the previous
	    // subscription.
	    _fallingObject = GetComponentInChildren<FallingObject>();
	    _fallingObject.OnFallableStateChange += OnFallableStateChange;
	    _fallingObject.CanRespawn = false;
	    _fallingObject.DisableRootObject = true;
	    _rigidBody = GetComponentInChildren<Rigidbody>();
	    _colliders = GetComponentsInChildren<Collider>();
	    _rigidBody.velocity = Vector3.zero;
	    _rigidBody.angularVelocity = Vector3.zero;
	    _rigidBody.transform.localPosition = Vector3.zero;
	    _rigidBody.transform.localRotation = Quaternion.identity;
	    _rigidBody.isKinematic = true;
	    foreach (Collider c in _colliders)
	    {
		c.isTrigger = true;
	    }
	    if(_fallingObject)
	    {
		_fallingObject.SetFallable(false);
	    }
	    _canFall = false;
	}

	private void OnDisable()
	{
		if(_fallingObject)
		{
			_fallingObject.OnFallableStateChange -= OnFallableStateChange;
		}
	}

	/// <summary>
	/// Must run before SetXOffset or any fall change, since it assigns _objectTransform; the index
	/// must lie within skins.
	/// </summary>
	public void SetSkinIndex(int skin)
	{
	    foreach (GameObject t in references.skins)
	    {
		t.SetActive(false);
	    }
	    references.skins[skin].SetActive(true);
	    _objectTransform = references.skins[skin].transform;
	    _objectTransform.localPosition = Vector3.zero;
	    _objectTransform.localRotation = Quaternion.identity;
	}

	public void SetSpline(CurvySpline spline)
	{
	    _spline = spline;        
	    references.splineController.Spline = spline;
	}

	public void SetSpeed(float speed)
	{
	    references.splineController.Speed = speed; 
	}

	public void SetXOffset(float x)
	{
	    // The offset is kept so that returning the car to its spline puts it back in the same
	    // lane.
	    _xOffset = x;
	    _objectTransform.localPosition = new Vector3(_xOffset, 0f, 0f);
	}

	private void OnFallableStateChange(bool state)
	{
	    if (_canFall == state)
	    {
		return;
	    }

	    _canFall = state;

	    if (state)
	    {
		references.splineController.Spline = null;
		_rigidBody.isKinematic = false;
		foreach (Collider c in _colliders)
		{
		    c.isTrigger = false;
		}
	    }
	    else
	    {
		// Below -0.5 the car stays under physics; only a car still near road height returns to the
		// spline at its lane offset.
		if (_objectTransform.position.y > -0.5f)
		{
		    references.splineController.Spline = _spline;
		    _rigidBody.isKinematic = true;
		    foreach (Collider c in _colliders)
		    {
			c.isTrigger = true;
		    }
		    _objectTransform.localPosition = new Vector3(_xOffset, 0f, 0f);
		    _objectTransform.localRotation = Quaternion.identity;
		}
	    }
	}

	[Serializable]
	public class EditorReferences
	{
	    public SplineController splineController;
	    public GameObject[] skins;
	}
}
