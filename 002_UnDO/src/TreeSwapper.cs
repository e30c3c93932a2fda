/*
 * Hides the mesh leaves and shows the billboard leaves at start, then reverses both on application
 * quit; either reference may be left null.
 */
using UnityEngine;

public class TreeSwapper : MonoBehaviour 
{
	void Start ()
	{
		if (treeMeshLeaves != null)
		{
			treeMeshLeaves.SetActive(false);
		}
		
		if (treeBillboardLeaves != null)
		{
			treeBillboardLeaves.SetActive(true);
		}
	}
	
	
	
	void OnApplicationQuit ()
	{
		if (treeMeshLeaves != null)
		{
			treeMeshLeaves.SetActive(true);
		}
		
		if (treeBillboardLeaves != null)
		{
			treeBillboardLeaves.SetActive(false);
		}
	}
	
	
	public GameObject treeMeshLeaves;
	public GameObject treeBillboardLeaves;
}
