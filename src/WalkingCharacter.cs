/*
 * Controls a pedestrian that walks along a spline and becomes a physics body when it can fall.
 * ResetObject has to run first: it finds the child FallingObject, subscribes to its fallable-state
 * event and puts the rigidbody into kinematic, trigger-only walking mode. The setters then choose
 * the skin, walk animation, spline, start position, direction and sideways offset.
 * OnFallableStateChange switches between walking and falling whenever the FallingObject reports a
 * change.
 */
using System;
using FluffyUnderware.Curvy;
using FluffyUnderware.Curvy.Controllers;
using UnityEngine;
using UnityEngine.Events;
using Random = UnityEngine.Random;

public class WalkingCharacter : MonoBehaviour
{
  [Serializable]
  public class EditorReferences
  {
    public GameObject[] skins;
    public WalkAnimation[] animations;
    public Animator animator;
    public SplineController splineController;
    public RuntimeAnimatorController[] fallAnimations;
    public Transform objectTransform;
  }

  [Serializable]
  public class WalkAnimation
  {
    public float speed;
    public RuntimeAnimatorController controller;
  }
    
  private FallingObject _fallingObject;
  private CurvySpline _spline;
  private WalkAnimation _characterAnimation;
  private Collider[] _colliders;
  private Rigidbody _rigidBody;
  private bool _canFall;
  private float _xOffset;

  [SerializeField]  
  public EditorReferences references = new EditorReferences();

  public void ResetObject()
  {
    // The lookup and subscription happen once, so repeated resets add no duplicate handlers.
    if (_fallingObject == null)
    {
      _fallingObject = GetComponentInChildren<FallingObject>();
      _fallingObject.OnFallableStateChange += OnFallableStateChange;
      _fallingObject.CanRespawn = false;
      _fallingObject.DisableRootObject = true;
    }

    if (_rigidBody == null)
    {
      _rigidBody = GetComponentInChildren<Rigidbody>();
      _colliders = GetComponentsInChildren<Collider>();
    }
    
    _rigidBody.velocity = Vector3.zero;
    _rigidBody.angularVelocity = Vector3.zero;
    _rigidBody.transform.localPosition = Vector3.zero;
    _rigidBody.transform.localRotation = Quaternion.identity;

    _rigidBody.isKinematic = true;

    foreach (Collider col in _colliders)
    {
      col.isTrigger = true;
    }

    if (_fallingObject)
    {
      _fallingObject.SetFallable(false);
    }
    
    // Clearing _canFall here lets the next true state get past the duplicate check in
    // OnFallableStateChange.
    _canFall = false;
  }

  public void SetSkinIndex(int skin)
  {
    foreach (GameObject go in references.skins)
    {
      go.SetActive(false);
    }
    references.skins[skin].SetActive(true);
    // Skins 5 and 8 get the PEOPLE_COP tag and any other skin clears the tags; this uses
    // _fallingObject, so ResetObject must have run first.
    if(skin == 5 || skin == 8) _fallingObject.objectTags = new[] {"PEOPLE_COP"};
    else _fallingObject.objectTags = new string[0];
  }

  public void SetAnimationIndex(int anim)
  {
    _characterAnimation = references.animations[anim];
    references.animator.runtimeAnimatorController = _characterAnimation.controller;
    references.animator.transform.localPosition = Vector3.zero;
    references.animator.transform.localRotation = Quaternion.identity;
    // Speed is multiplied by the controller's current Direction, so the direction must be set
    // first: speed 1.5 with direction -1 gives -1.5.
    references.splineController.Speed = _characterAnimation.speed * references.splineController.Direction;
  }

  public void SetSpline(CurvySpline spline)
  {
    _spline = spline;
    references.splineController.Spline = spline;
  }
  
  public void SetInitialPosition(float f)
  {
    references.splineController.InitialPosition = f;
  }

  public void SetWalkDirection(int d)
  {
    references.splineController.Direction = d;
  }
  
  public void SetXOffset(float x)
  {
    _xOffset = x;
    references.objectTransform.localPosition = new Vector3(_xOffset, 0, 0);
  }

  private void OnFallableStateChange(bool state)
  {
    // Repeated reports of the same state are ignored, so each switch between walking and falling
    // runs once per change.
    if (_canFall == state)
    {
      return;
    }

    _canFall = state;

    if (state)
    {
      references.splineController.Spline = null;
      // The int overload of Random.Range excludes its upper bound, so three fall controllers give
      // index 0, 1 or 2.
      references.animator.runtimeAnimatorController =
        references.fallAnimations[Random.Range(0, references.fallAnimations.Length)];
      _rigidBody.isKinematic = false;
      foreach (Collider col in _colliders)
      {
        col.isTrigger = false;
      }
    }
    else
    {
      // A body that has already dropped below -0.5 world height stays in falling mode. Only one
      // still near ground level goes back to walking, which needs SetAnimationIndex to have run.
      if (references.objectTransform.position.y > -0.5f)
      {
        references.splineController.Spline = _spline;
        references.animator.runtimeAnimatorController = _characterAnimation.controller;
        _rigidBody.isKinematic = true;
        foreach (Collider col in _colliders)
        {
          col.isTrigger = true;
        }

        // Reapplying the SetXOffset offset and clearing the rotation undoes the physics motion
        // from the fall.
        references.objectTransform.localPosition = new Vector3(_xOffset, 0, 0);
        references.objectTransform.localRotation = Quaternion.identity;
      }
    }
  }
}
