/*
 * Makes falling objects between the camera and the player's hole transparent each frame and turns
 * them opaque again once they stop blocking. Update casts a ray toward the hole and collects the
 * FallingObject parents of tagged hits. It makes newly hit ones transparent and turns tracked ones
 * opaque when they are missed. The tracked list is then extended with this frame's hits and pruned
 * to objects that still report transparent.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TransparencyManager : MonoBehaviour
{
	public static TransparencyManager Instance;

    [SerializeField] public EditorReferences references = new EditorReferences();
    public Material TransparentMaterial { get { return references.transparentMaterial; } }
	[Serializable] public class EditorReferences
	{
		public Material transparentMaterial;
	}

    List<FallingObject> _currentTransparentObjects = new List<FallingObject>();

	Camera mainCamera;

    private void Awake() 
    { 
        Instance = this;
        mainCamera = Camera.main;
    }

    private void Update() 
    {
        if(GameManager.Instance.CurrentHole == null)
            return;

        var dir = GameManager.Instance.CurrentHole.transform.position - mainCamera.transform.position;
        // The ray starts one full camera-to-hole vector behind the camera and runs 1.8 times that
        // length, so it ends 0.8 of the way from the camera to the hole; the debug line draws the
        // same span.
        var distance = dir.magnitude*1.8f;

        Debug.DrawLine(mainCamera.transform.position - dir, mainCamera.transform.position + dir*0.8f, Color.red);

        var hits = Physics.RaycastAll(mainCamera.transform.position-dir, dir.normalized, distance);
        
        if(hits.Length > 0)
        {
            List<FallingObject> currentFrameTransparentObjects = new List<FallingObject>();
            foreach(RaycastHit hit in hits)
            {
                if(hit.collider.CompareTag("FallingObject"))
                {
                    var fallingObj = hit.collider.GetComponentInParent<FallingObject>();

                    // One object can be hit through several colliders, so each is listed only
                    // once.
                    if(!currentFrameTransparentObjects.Contains(fallingObj))
                    {
                        currentFrameTransparentObjects.Add(fallingObj);
                    }

                    // Only objects not already tracked are switched, so transparency is not set
                    // again on every frame.
                    if(!_currentTransparentObjects.Contains(fallingObj))
                    {
                        fallingObj.SetTransparent(true);
                    }
                }
            }

            if(_currentTransparentObjects.Count > 0)
            {
                foreach (var fallingOldObj in _currentTransparentObjects)
                {
                    if(!currentFrameTransparentObjects.Contains(fallingOldObj))
                    {
                        fallingOldObj.SetTransparent(false);
                    }                
                }
            }


            foreach(var fallingObj in currentFrameTransparentObjects)
            {
                if(!_currentTransparentObjects.Contains(fallingObj))
                {
                    // When at least one hit is new, all of this frame's hits are appended, and
                    // objects just made opaque are dropped by the RemoveAll that follows.
                    _currentTransparentObjects.AddRange(currentFrameTransparentObjects);
                    break;
                }
            }
            _currentTransparentObjects.RemoveAll(fo => !fo.IsTransparent);
        }
        else if(_currentTransparentObjects.Count > 0)
        {
            // With no hits at all, every tracked object is made opaque and the list is emptied.
            foreach(var fallingObj in _currentTransparentObjects)
            {
                fallingObj.SetTransparent(false);
            }
            _currentTransparentObjects.Clear();
        }
    }
}
