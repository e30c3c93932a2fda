// This button handler toggles buttons that have to interact with the HUD.
using UnityEngine;
using System;
using PL;

/// <summary>
/// Button that has the RTS controls wait for a ground click, then spawns one of the prefabs there.
/// </summary>
public class PlaceUnitButtonHandler : MonoBehaviour, IUnitSelector {
	/// <summary>
	/// The prefabs to select from when creating a new item.
	/// </summary>
	public GameObject[] prefabs;

	private string spriteNameSelected;
	private string spriteNameUnselected;
	private bool isSelected = false;		// note IUnitSelector has an interesting def of selected

	void Awake(){
		// Requires a UIButton on this object. The pressed sprite is shown while waiting, and the
		// normal sprite is restored on cancel.
		UIButton btn = GetComponent<UIButton>();
		spriteNameSelected = btn.pressedSprite;
		spriteNameUnselected = btn.normalSprite;
	}

	void OnClick(){
		isSelected = !isSelected;
		RtsControls rtsControls = PlayerManager.Instance.GetRtsControls();

		if(isSelected){
			rtsControls.RequestSelect(this);
			gameObject.GetComponent<UIButton>().normalSprite = spriteNameSelected;
		}else{
			rtsControls.CancelWaitForSelect();
		}
	}

	// IUnitSelector
	public BaseCharacter Owner {
		get {
			return null;
		}
	}

	public bool GroundSelected( Vector3 position ){
		// prefabs must hold at least one entry. The integer Random.Range excludes the max, so any
		// index from 0 to Length-1 can be picked.
		Instantiate(prefabs[UnityEngine.Random.Range(0, prefabs.Length)], position, Quaternion.identity);
		return true;	// Single use
	}

	public bool UnitSelected( BaseCharacter unit ){
		return false;
	}

	public void SelectCancelled(){
		isSelected = false;
		gameObject.GetComponent<UIButton>().normalSprite = spriteNameUnselected;
	}

	public bool HandlesGroundClicks {
		get {
			return true;
		}
	}

	public bool HandlesUnitClicks {
		get {
			return false;
		}
	}

	public LayerMask Mask {
		get {
			return 0;
		}
	}

	public BaseCharacter GetTarget(BaseCharacter bc){
		return null;
	}
}
