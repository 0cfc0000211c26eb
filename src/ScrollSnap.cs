using UnityEngine;

/// <summary>
/// Sits on the parent of the skin cards and tracks which child the list is snapped to.
/// </summary>
public class ScrollSnap : MonoBehaviour {

    private int _currentIndex;

    /// <summary>
    /// The sibling index of the child the list is snapped to.
    /// </summary>
    public int CurrentIndex { get { return _currentIndex; } }

    /// <summary>
    /// Snaps to a child.
    /// </summary>
    public void MoveToIndex(int index) {
        _currentIndex = index;
    }
}
