/*
 * Destroys a FallingObject that touches this collider, if it has that tag and isn't already
 * destroyed.
 */
using UnityEngine;

public class BottomCollider : MonoBehaviour
{
	private void OnCollisionEnter(Collision col)
	{
		if (col.collider.CompareTag("FallingObject"))
		{
            FallingObject fo = col.collider.GetComponent<FallingObject>();
            if (fo && !fo.IsDestroyed)
                fo.DestroyObject();
		}
	}
}
