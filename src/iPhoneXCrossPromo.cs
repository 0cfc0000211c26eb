/*
 * Moves this element to a fixed spot on screens narrower than half their height.
 */
using UnityEngine;

public class iPhoneXCrossPromo : MonoBehaviour {

    #region MONO
    private void Start() {
        if (Camera.main.aspect < .5f) {
            GetComponent<RectTransform>().anchoredPosition = new Vector2(-202f, 200f);
        }
    }
    #endregion
}
