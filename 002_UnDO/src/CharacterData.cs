/*
 * Holds a character's human and zombie materials and its attachment prefabs.
 */
using UnityEngine;

public class CharacterData : ScriptableObject {
	public Material humanMaterial;
	public Material zombieMaterial;
	public GameObject[] attachments;
}
