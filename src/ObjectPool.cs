using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Hands out copies of one prefab, reusing the ones that were deactivated and making a new one under
/// the pool when all are in use.
/// </summary>
public class ObjectPool : MonoBehaviour
{
    [System.Serializable]
    public class EditorReferences
    {
        public GameObject prefab;
    }

    [SerializeField]
    public EditorReferences references = new EditorReferences();

    private List<GameObject> _objects = new List<GameObject>();

    /// <summary>
    /// Returns an active object; handed-out objects may be reparented, so the pool keeps its own list.
    /// </summary>
    public GameObject GetNext()
    {
        GameObject next = _objects.Find(o => !o.activeSelf);
        if (next == null)
        {
            next = Instantiate(references.prefab, transform);
            _objects.Add(next);
        }

        next.SetActive(true);
        return next;
    }
}
