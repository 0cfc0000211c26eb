/*
 * Asset describing one hole skin, made through the Hole/Skin create menu. It holds the prefab to
 * spawn, the XP circle scale and layer, rotation settings, the icon and index, default and bot
 * availability flags, and the colors used for the hole, its shadow, rankings, the XP circle and
 * the direction triangle.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Hole/Skin", fileName = "SkinParameters.asset")]
public class SkinParameters : ScriptableObject
{
	#region Fields

	[Header("Prefab")]
	public HoleSkin skinPrefab;

	[Header("XP Circle")]
	public float xpCircleScale = 1;
	public int xpCircleLayer; // must be set via editor

	[Header("Misc")]
	public bool enableRotation = true;
	public Vector3 startRotation = Vector3.zero;
	public float triangleDirectionOffset = 0.82f;


	public Sprite skinIcon;
	public int skinIndex;
	public bool isDefaultSkin;
	public bool isAvailableForBots = true;
	
	public Color mainColor = Color.white;
    public Color shadowColor = Color.white;
    public Color rankingColor = Color.white;
    public Color botRankingColor = Color.white;
    public Color xpCircleColor = Color.white;
    public Color triangleDirectionColor = Color.white;
    public Color skinColor = Color.white;
	#endregion
}
