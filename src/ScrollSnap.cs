using UnityEngine;

/// <summary>
/// Sits on the parent of the skin cards and tracks which child the list is snapped to.
/// </summary>
public class ScrollSnap : MonoBehaviour {

    /// <summary>
    /// The sibling index of the child the list is snapped to.
    /// </summary>
    public int CurrentIndex { get; private set; }

    /// <summary>
    /// Snaps to a child; the index is clamped to the children there are.
    /// </summary>
    public void MoveToIndex(int index) {
        CurrentIndex = Mathf.Clamp(index, 0, transform.childCount - 1);
    }
}
