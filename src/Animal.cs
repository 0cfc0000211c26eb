/*
 * Moves a creature along a Curvy spline until it can fall, then hands it to physics, and counts
 * captures per type in PlayerPrefs. Start configures the child FallingObject so it neither
 * respawns nor hides only itself, puts the body in kinematic trigger mode and subscribes to its
 * fallable-state event. OnFallableStateChange then switches between spline walking and free
 * physics.
 */
using System;
using FluffyUnderware.Curvy;
using FluffyUnderware.Curvy.Controllers;
using UnityEngine;

public class Animal : MonoBehaviour
{
    private Transform _objectTransform;
    private FallingObject _fallingObject;
    private CurvySpline _spline;
    private Collider[] _colliders;
    private Rigidbody _rigidBody;
    private bool _canFall;

    [SerializeField]
    public EditorReferences references = new EditorReferences();
    
    /// <summary>
    /// Captured means the "Ach_" plus type counter, raised by AddCaptured, is above 0.
    /// </summary>
    public bool IsCaptured { get { return PlayerPrefs.GetInt(string.Format("Ach_{0}", references.type), 0) > 0; } }

    public void AddCaptured()
    {
        int tot = PlayerPrefs.GetInt(string.Format("Ach_{0}", references.type),0); 
        PlayerPrefs.SetInt(string.Format("Ach_{0}", references.type), tot + 1);
        PlayerPrefs.Save();

    }
	private void Start()
	{
	    _fallingObject = GetComponentInChildren<FallingObject>();
	    _fallingObject.OnFallableStateChange += OnFallableStateChange;
	    _fallingObject.CanRespawn = false;
	    // With respawn off and the root flag set, a swallowed animal has its whole parent object
	    // deactivated instead of coming back.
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
		// This fires OnFallableStateChange(false) while _canFall is still false, so the handler
		// returns at once.
		_fallingObject.SetFallable(false);
	    }
	    _canFall = false;
	    _objectTransform = references.animator.transform;
	    references.animator.SetBool("isWalking", true);
	    references.renderer.material = references.materials[UnityEngine.Random.Range(0, references.materials.Length)];
	}

	public void SetWalkDirection(int d)
	{
	    references.splineController.Direction = d;
	}

	public void SetSpline(CurvySpline spline)
	{
	    // The spline is kept so the animal can be put back on it when falling is cancelled.
	    _spline = spline;
	    references.splineController.Spline = spline;
	    references.splineController.Speed = references.speed;            
	}

	public void SetInitialPosition(float f)
	{
	    references.splineController.InitialPosition = f;
	}

	private void OnFallableStateChange(bool state)
	{
            // Repeated calls with the same state are ignored, so the switch below only runs on a
            // change.
            if(_canFall == state)
            {
                return;
            }
            
            _canFall = state;

            if(state)
            {
                references.splineController.Spline = null;
                _rigidBody.isKinematic = false;
                foreach(Collider c in _colliders)
                {
                    c.isTrigger = false;
                }
                references.animator.SetBool("isWalking", false);
            }
            else
            {
                // Below -0.5 the animal is treated as already dropping and stays under physics,
                // even though _canFall has been reset to false.
                if(_objectTransform.position.y > -0.5f)
                {
                    references.splineController.Spline = _spline;
                    _rigidBody.isKinematic = true;
                    foreach(Collider c in _colliders)
                    {
                        c.isTrigger = true;
                    }
                    _objectTransform.localPosition = new Vector3(0f, 0f, 0f);
                    _objectTransform.localRotation = Quaternion.identity;
                    references.animator.SetBool("isWalking", true);

                }
            }
	}

	[Serializable]
	public class EditorReferences
	{
	    public Animator animator;
	    public SplineController splineController;
	    public string type;
	    public float speed;
	    public SkinnedMeshRenderer renderer;
	    public Material[] materials;
	}
}
