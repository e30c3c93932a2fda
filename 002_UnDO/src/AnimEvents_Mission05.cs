/*
 * Declares no fields or handlers, so attaching it adds no behavior.
 */
using UnityEngine;

public class AnimEvents_Mission05 : MonoBehaviour {
	
}
