/*
 * Represents an object that holes can swallow: it remembers which hole caught it, awards that hole
 * points and experience when it leaves the destroy trigger, then either respawns or deactivates.
 * Awake tags and layers every child collider and caches the mesh renderers. Start registers the
 * object with GameManager and saves its local pose for Respawn. SetFallable only forwards a state
 * to subscribers such as Animal and MovingCar, and SetTransparent swaps the visible meshes for a
 * collider-free clone drawn with a shared transparent material.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using Random = UnityEngine.Random;

/// <summary>
/// Class corresponding to an falling object (e.g. colliding with holes.BottomPipe)
/// And defining objects behaviour (e.g. what happens when one enters or exits a BottomPipe)
/// </summary>
public partial class FallingObject : MonoBehaviour
{
    #region PUBLIC_DATA
    public enum FallingObjectType
    {
        InanimateObject,
        People,
        Car,
        Building,
        Animal,
    }

    /// <summary>
    /// Seconds before a swallowed object returns in BattleRoyale; static and writable, so a change
    /// applies to every instance.
    /// </summary>
    public static float DELAY_TO_RESPAWN = 30f;

    public UnityAction<bool> OnFallableStateChange;

    public FallingObjectType objectType;

    public string[] objectTags;

    [SerializeField]
    private int _botSizeRequired = 1;
    [SerializeField]
    private int _sizeRequired = 1;
    [SerializeField]
    private int _points = 1;
    #endregion

    #region PRIVATE_DATA

    private bool _disableRootObject;
    private List<MeshRenderer> visibleRenderers = new List<MeshRenderer>();
    private List<Renderer> transparentRenderers = new List<Renderer>();
    /// <summary>
    /// Reading Renderer.material makes a per-renderer material copy; these copies are held only so
    /// OnDestroy can destroy them.
    /// </summary>
    private Dictionary<MeshRenderer, Material> _baseMaterials = new Dictionary<MeshRenderer, Material>();
    private Vector3 _savedPosition;
    private Quaternion _savedRotation;
    private Hole _capturedBy;
    private bool _isTransparent;
    private bool _isDestroyed;
    private Transform _cachedTransform;
    private bool _canRespawn = true;
    #endregion

    #region PUBLIC_PROPERTIES
    public int BotSizeRequired { get { return _botSizeRequired; } }
    public int SizeRequired { get { return _sizeRequired; } }
    public int Points { get { return _points; } }
    public bool IsTransparent { get { return _isTransparent; } }
    public bool IsDestroyed { get { return _isDestroyed; } }
    public bool CanRespawn { set { _canRespawn = value; } }
    public Transform CachedTransform { get { return _cachedTransform; } }
    public bool DisableRootObject { get { return _disableRootObject; } set { _disableRootObject = value; } }

    #endregion

    #region LIFECYLE 
    private void Awake()
    {
        _cachedTransform = transform;
        var colliders = GetComponentsInChildren<Collider>();
        foreach (Collider c in colliders)
        {
            c.transform.tag = "FallingObject";
            c.transform.gameObject.layer = LayerMask.NameToLayer("OnTable");
        }

        var renderers = GetComponentsInChildren<MeshRenderer>();
        visibleRenderers.AddRange(GetComponentsInChildren<MeshRenderer>());

        foreach (MeshRenderer rend in renderers)
        {
            _baseMaterials.Add(rend, rend.material);
        }
        _isTransparent = false;
    }

	private void Start () {
	    
        if(GameManager.Instance)
        {
            GameManager.Instance.RegisterDynamicallyFallingObject(this);
            // The pose is saved only when a GameManager exists; without one Respawn has no saved
            // pose to restore.
            _savedPosition = _cachedTransform.localPosition;
            _savedRotation = _cachedTransform.localRotation;
        }
	}

    private void OnEnable()
    {
        // A pooled object handed out again after it was swallowed comes back eatable.
        if (_isDestroyed) Respawn();
    }

    private void OnDestroy()
    {
        foreach (Material material in _baseMaterials.Values) Destroy(material);
        _baseMaterials.Clear();
    }
    #endregion

    #region UNITY_EVENTS
    private void OnTriggerEnter(Collider other)
    {

        if (other.CompareTag("PipeBottom"))
        {
            // The last PipeBottom touched wins; the hole is looked up on the trigger's parents and
            // can be null.
            _capturedBy = other.GetComponentInParent<Hole>();
            
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("PipeDestroy"))
        {
            DestroyObject();
        }
    }
    #endregion

    #region METHODS
    public void DestroyObject()
    { 
        if (_capturedBy != null)
        {
            // Only the local player's animal captures are reported to AnimalsManager, which
            // receives the Animal on this object's parent.
            if (_capturedBy.isLocalPlayer && objectType == FallingObjectType.Animal)
            {
                Animal cAnimal = CachedTransform.parent.GetComponent<Animal>();
                AnimalsManager.Instance.OnCaptureAnimal(cAnimal);
            }

            // The same converted value is given as both points and experience.
            int pointsXP = Formulas.GetXpPerPoint(_points);

			_capturedBy.AddPoints(pointsXP);
			_capturedBy.AddXp(pointsXP);

            _capturedBy.OnCaptureObjectWithType(objectType, objectTags);
            _capturedBy = null;
        }
        
        GameManager.Instance.UnregisterDynamicallyFallingObject(this);
        _isDestroyed = true;
        
        // Respawn is scheduled only in BattleRoyale when CanRespawn was not turned off; otherwise
        // the object is hidden 3 seconds later. Both are invoked by method name, so renaming
        // Respawn or DisableObject breaks them.
        if(HoleLobbyManager.Instance.CurrentGameMode == HoleLobbyManager.GameMode.BattleRoyale && _canRespawn)
        {
            Invoke("Respawn", DELAY_TO_RESPAWN);
        }
        else
        {
            Invoke("DisableObject", 3f);
        }
    }

    /// <summary>
    /// Runs from Invoke, or from OnEnable for a pooled object re-enabled while still marked
    /// destroyed; it restores the saved local pose, clears the first child Rigidbody's motion and
    /// registers the object again.
    /// </summary>
    private void Respawn()
    {
        _isDestroyed = false;
        _cachedTransform.localPosition = _savedPosition;
        _cachedTransform.localRotation = _savedRotation;
        Rigidbody rb = GetComponentInChildren<Rigidbody>();
        if(rb)
        {
            rb.velocity = Vector3.zero;
            rb.angularVelocity = Vector3.zero;
        }
        GameManager.Instance.RegisterDynamicallyFallingObject(this);
    }

    private void DisableObject()
    {
        if(DisableRootObject)
            CachedTransform.parent.gameObject.SetActive(false);
        else
            gameObject.SetActive(false);
    }

    public void SetTransparent(bool s)
    {
        // Setting the current state again is ignored, so the clone and renderer toggling happen
        // only on a change.
        if(_isTransparent == s)
        {
            return;
        }

        // The transparent clone is built once, on first use, and reused for later toggles.
        if(transparentRenderers.Count <= 0)
        {
            // The clone copies the whole hierarchy, so its colliders, root Rigidbody and
            // FallingObject are destroyed to keep it from being caught or counted; Destroy takes
            // effect at the end of the frame.
            Transform dupe = Instantiate(transform);

            dupe.SetParent(transform.parent);

            Collider[] cols = dupe.GetComponentsInChildren<Collider>();
            foreach (Collider col in cols)
            {
                Destroy(col);
            }

            Rigidbody rb = dupe.GetComponent<Rigidbody>();
            if (rb)
                Destroy(rb);

            FallingObject fallingObject = dupe.GetComponent<FallingObject>();
            if (fallingObject)
                Destroy(fallingObject);

            dupe.localPosition = transform.localPosition;
            dupe.localScale = transform.localScale;
            dupe.localEulerAngles = transform.localEulerAngles;
            Renderer[] renderers = dupe.GetComponentsInChildren<Renderer>();
            transparentRenderers.AddRange(renderers);

            foreach (Renderer renderer in renderers)
            {
                renderer.enabled = false;
                renderer.material = TransparencyManager.Instance.TransparentMaterial;
            }
        }

        _isTransparent = s;

        foreach (Renderer rend in transparentRenderers)
        {
            rend.enabled = s;
        }

        // Only the MeshRenderers cached in Awake are hidden; other renderer types on the original
        // stay visible.
        foreach (MeshRenderer rend in visibleRenderers)
        {
            rend.enabled = !s;
        }
    }

    public void SetFallable(bool state)
    {
        // With no subscribers the state is simply dropped; nothing is stored here.
        if(OnFallableStateChange != null)
        {
            OnFallableStateChange(state);
        }
    }
    #endregion
} 
