/*
 * Shared data for shop item assets, including the id matched against server entries.
 */
using UnityEngine;

public class ScriptableItemBase : ScriptableObject {
	public string clientID;
	public string titleKey;
	public string descriptionKey;
	public Texture image;
	public Color colour;
}
