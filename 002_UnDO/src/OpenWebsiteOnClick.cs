/*
 * On click, opens webAddress through Application.OpenURL unless it is empty.
 */
using UnityEngine;

public class OpenWebsiteOnClick : MonoBehaviour {

	public string webAddress;
	
	void OnClick(){
		if(!string.IsNullOrEmpty(webAddress))
		{
			Application.OpenURL(webAddress);
		}
	}

}
