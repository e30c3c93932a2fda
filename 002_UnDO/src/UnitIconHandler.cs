using UnityEngine;
using PL;

/// <summary>
/// Icon for one unit in the HUD. Its sprite follows the unit's selected state, and clicks are
/// passed to the HUD along with the unit.
/// </summary>
public class UnitIconHandler : MonoBehaviour {

	public HealthBarHandler healthBar;  // an optional health bar associated with this unit

	private GameObject unitObject;		// The unit this icon represents
	private RtsHUD HUD;					// The HUD to report events to
	private bool selected;				// Whether this unit is selected

	private float doubleClickTime;
	private float startButtonPress;
	public float IosDoubleClickTolerance = 0.25f;
	private float longClickDuration = 2;

	public void setUnitObject( GameObject unit ){
		unitObject = unit;

		BaseCharacter bc = unit.GetComponent<BaseCharacter>();

		if(bc != null){
			// Read the current state now, because the event only reports later changes.
			selected = bc.IsSelected();
			// This is removed again in Destroying. The parent must call Destroying before dropping
			// the icon, or the unit keeps a handler to it.
			bc.SelectEvent += HandleUnitSelectEvent;
			if(healthBar != null){
				healthBar.setUnitObject( bc );
			}
		}
		UpdateSprite();
	}

	public void setRtsHUD( RtsHUD hud ){
		HUD = hud;
	}

	/// <summary>
	/// The unit has been selected or deselected
	/// </summary>
	void HandleUnitSelectEvent(BaseCharacter unit, bool selected){
		this.selected = selected;
		UpdateSprite();
	}

	// Called by our parent.  Cleanup anything interested in the object
	public void Destroying(){
		BaseCharacter bc = unitObject.GetComponent<BaseCharacter>();
		if(bc != null){
			bc.SelectEvent -= HandleUnitSelectEvent;
		}
		if(healthBar != null){
			healthBar.Destroying();
		}
	}

	// called by UICamera, NGUIs collider and ray logic
	void OnClick() {
		if(HUD != null){
			if(UnDO.GameUtil.IsLeftClick()){
				HUD.UnitIconClicked(unitObject);
			}else if(UnDO.GameUtil.IsMiddleClick()){
				HUD.UnitIconAltClicked(unitObject);
			}
		}else{
			Debug.Log("No HUD to report icon click to");
		}
	}

	void OnDoubleClick() {
		// Only left-button double clicks are reported. Other buttons are ignored.
		if(!UnDO.GameUtil.IsLeftClick()) return;
		if(HUD != null){
			HUD.UnitIconDoubleClicked(unitObject);
		}else{
			Debug.Log("No HUD to report icon double click to");
		}
	}
	/// <summary>
	/// Updates the sprite based on the active status
	/// </summary>
	private void UpdateSprite(){
		UISprite uiSprite = GetComponent<UISprite>();
		if(uiSprite != null){
			uiSprite.spriteName = this.GetUnitSpriteName(unitObject);
		}
	}

	/// <summary>
	/// Gets the name of the sprite for the unit
	/// </summary>
	/// <returns>The unit sprite name.</returns>
	/// <param name="unit">Unit.</param>
	private string GetUnitSpriteName(GameObject unit){
		UnitProfile unitProf = unit.GetComponent<UnitProfile>();
		// Fallback sprite for a unit that has neither a UnitProfile nor a Meatsack.
		string name = "GruntZombie";

		if(unitProf != null){
			name = unitProf.btnTypeAlive;
			if(selected){
				name = unitProf.btnTypeSelected;
			}
		}else{
			Meatsack meatsack = unit.GetComponent<Meatsack>();
			if(meatsack != null){
				name = "Human";
				if(selected){
					name = "Human_selected";
				}
			}
		}

		return name;
	}	
}
