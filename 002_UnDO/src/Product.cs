/*
 * Product definition fields: name, display text, brainsPer count, Apple product id.
 */
using UnityEngine;

public class Product : MonoBehaviour {
	
	public string productName;
	public string displayText;
	public int brainsPer;
	public string appleProductId;
}
