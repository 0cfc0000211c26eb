/*
 * Spins the bottom and top parts around Y at separate degrees-per-second speeds, independent of
 * frame rate.
 */
using UnityEngine;

public class SkinBlackHole : MonoBehaviour {

    public Transform bottom;
    public float bottomSpeed;

    public Transform top;
    public float topSpeed;

	void Update () {
        bottom.Rotate(new Vector3(0, bottomSpeed * Time.deltaTime, 0));
        top.Rotate(new Vector3(0, topSpeed * Time.deltaTime, 0));
    }
}
