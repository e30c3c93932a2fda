/*
 * Shows at most one popup menu at a time, built from a chosen prefab under the scene object named
 * PopupPanel. menuVisible blocks further opens until CloseMenu destroys the instance.
 */
using UnityEngine;
using System.Collections.Generic;
using PL;

public class PopupMenu : MonoBehaviour {

	public List<GameObject> menuPrefabs;
	private GameObject menuObj;
	private bool menuVisible;

	public bool isVisible(){
		return menuVisible;
	}


	public void Start() {
	 }

	public void OpenMenu(){
		OpenMenu(0);
	}

	public void OpenMenu(int menuPrefabIndex) {
		if(menuVisible){
			return;
		}
		Debug.Log("Open popup menu.  Index: " + menuPrefabIndex);
		// The index must fall inside the list, so index 2 needs Count of at least 3.
		if(menuPrefabs == null || menuPrefabs.Count < (menuPrefabIndex+1) || menuPrefabs[menuPrefabIndex] == null){
			Debug.Log("No popup prefab for index:" + menuPrefabIndex);
			return;
		}

		GameObject popupPanel = GameObject.Find("PopupPanel");
		if(popupPanel == null){
			Debug.Log("Popup GUI panel not found.  Popup menu not created.");
			return;
		}
		menuObj = NGUITools.AddChild(popupPanel, menuPrefabs[menuPrefabIndex]);
		if(menuObj == null){
			Debug.Log("failed to create menu from prefab");
			return;
		}
		// Reapplies the prefab's own scale after AddChild.
		Vector3 menuScale = menuPrefabs[menuPrefabIndex].transform.localScale;
		menuObj.transform.localScale = menuScale;
		
		menuVisible = true;
		
		PopupMenuGui popupMenuGui = menuObj.GetComponent<PopupMenuGui>();
		// The prefab must carry a PopupMenuGui, which is given this object as the target to lay
		// out around.
		popupMenuGui.Init(this.transform.gameObject);
	}
	
	public void CloseMenu() {
		if(!menuVisible){
			return;
		}
		Destroy(menuObj);
		menuObj = null;
		menuVisible = false;
	}
}
