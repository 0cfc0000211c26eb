/*
 * When the lobby enables the green sea, tints the sea material green and turns off its shadow
 * receiving.
 */
using UnityEngine;

public class Sea : MonoBehaviour 
{
	private void Start () 
	{
		if (HoleLobbyManager.Instance.EnableGreenSea)
		{
			MeshRenderer meshRenderer = GetComponent<MeshRenderer>();
			meshRenderer.material.SetColor("_Color", Color.green);
			meshRenderer.receiveShadows = false;
		}
	}
}
