using UnityEngine;
using PL;

/// <summary>
/// Lays this menu's child icons along an arc around the target's screen position, shifting or
/// flipping the arc so the icons land on screen.
/// </summary>
public class PopupMenuGui : MonoBehaviour {
	public float arcCenter;
	
	private GameObject target;
	public  bool isVisible = true;
	private Camera worldCamera;  // camera we are rendering the gui above
	private Camera guiCamera;    // the camera we are using to layout the gui
	
	public float radius = 0.3f;
	public float arc = 90;			// Max extent for the gui
	private float maxArcShift = 90;	// Max clockwise/ccw shift from arc center
	public float padding = 0.1f;	// margin from nice icon positions that we will allow
	public bool clockwise = true;
	private float shiftDelta = 15;

	public void Init(GameObject target) {
		this.target = target;
	}
	
	void Start() {
		
		int count = this.transform.childCount;
		if (count < 1) {
			Debug.Log("No NGUI objects found for the popup menu.");
			return;
		}
		
		// Init must set target before Start runs. The world camera is found from the target's
		// layer and the GUI camera from this menu's layer.
		worldCamera = NGUITools.FindCameraForLayer(target.layer);
		guiCamera   = NGUITools.FindCameraForLayer(this.gameObject.layer);
		
		if (worldCamera == null) {
			Debug.Log("no world camera found");
			return;
		}
		
		if (guiCamera == null) {
			Debug.Log("no popup gui camera found");
			return;
		}
		
		if (worldCamera == guiCamera) {
			Debug.Log("Warning: world and GUI cameras are the same. This is probably NOT what you want and will probably cause the popup menus to fail.  Are the NGUI layers disabled on the default camera culling?");
			Debug.Log("worldCamera: " + worldCamera);
			Debug.Log("guiCamera: " + guiCamera);
		}
		
		// The target is projected to viewport space by the world camera, then back out through the
		// GUI camera, so the ring sits over the unit on screen.
		Vector3 targetViewportPosition = worldCamera.WorldToViewportPoint(target.transform.position);
		Vector3 centerWorldPos = guiCamera.ViewportToWorldPoint(targetViewportPosition);
		// Keep the menu's own depth so the icons stay in the GUI plane.
		centerWorldPos.z = this.transform.position.z;
		// Use a copy so the clockwise field is not changed by the search.
		bool cwise = this.clockwise;
		float startAngle = FindStartAngle (guiCamera, centerWorldPos, ref cwise);
		layoutIcons(centerWorldPos, startAngle, cwise);
	}

	public void ClosePopupMenu(){
		if(target.GetComponent<PopupMenu>()){
			target.GetComponent<PopupMenu>().CloseMenu();
		}
	}

	public GameObject GetPopupTarget(){
		return target;
	}

	// center is where the center of the popup ring should be in world coordinates
	private void layoutIcons(Vector3 guiCameraWorldPos, float startAngle, bool clockwise){
		int count = this.transform.childCount;
		float deltaAngle = calcDeltaAngle();
		int i = 0;
		foreach(Transform child in this.transform) {
			child.transform.position = CalculateRadialIconPosition(guiCameraWorldPos, startAngle, radius, deltaAngle, clockwise, i);
			i++;
		}
	}


	// Try to find a good arc center to start from that results in icons that 
	// are viewable at that arc.
	private float FindStartAngle(Camera camera, Vector3 centerWorldPos, ref bool clockwise){
		float deltaAngle = calcDeltaAngle();
		// Clockwise runs upward from arcCenter - arc/2. For example, arcCenter 0 and arc 90 start
		// at -45, while counter clockwise starts at +45.
		float startAngle = arcCenter - arc/2;
		
		if(!clockwise){
			startAngle = arcCenter + arc/2;
		}
		
		startAngle = FindViewableIconAngle(camera, centerWorldPos, startAngle, clockwise);
		// If bringing the first icon on screen moved the start further than maxArcShift from the
		// center, retry from arcCenter in the other direction.
		if(Mathf.Abs(startAngle - arcCenter) > maxArcShift){
			clockwise = !clockwise;
			// try startAngle again with opposite clockwisedness
			startAngle = FindViewableIconAngle(camera, centerWorldPos, arcCenter, clockwise);
		}
		
		int count = this.transform.childCount;
		int i = 0;
		
		for(int iconnum = 0; iconnum < this.transform.childCount; iconnum++){
			// Checks use radius+padding so placed icons keep a margin from the screen edge.
			if(!inViewport(camera, CalculateRadialIconPosition(centerWorldPos, startAngle, radius+padding, deltaAngle, clockwise, iconnum))){
				
				// the icon falls outside of the viewable area, try shifting it onto the screen.
				if(Mathf.Abs(startAngle + (deltaAngle*iconnum)-this.arcCenter) < maxArcShift){
					// shift the start arc and start over
					startAngle = FindViewableIconAngle(camera, centerWorldPos, startAngle + (deltaAngle*iconnum), clockwise);
					if(Mathf.Abs(startAngle - this.arcCenter) > maxArcShift){
						clockwise = !clockwise;
						// try startAngle again with opposite clockwisedness
						startAngle = FindViewableIconAngle(camera, centerWorldPos, arcCenter, clockwise);
					}else{
						// success. start over
						iconnum = 0;
					}
				}else{
					clockwise = !clockwise;
					// try startAngle again with opposite clockwisedness
					startAngle = FindViewableIconAngle(camera, centerWorldPos, arcCenter, clockwise);
				}
			}
		}
		return startAngle;
	}

	// Look for a place near startAngle that the icon can be viewed on the screen
	private float FindViewableIconAngle(Camera camera, Vector3 centerWorldPos, float startAngle, bool clockwise){
		float curAngle = startAngle;
		Vector3 iconPos = CalculateRadialIconPosition(centerWorldPos, radius+padding, curAngle);
		// Steps by shiftDelta (15 degrees) in the given direction until the point is on screen, or
		// until a full turn has found no such point.
		while(!inViewport(camera, iconPos) && Mathf.Abs(curAngle - startAngle) < 360){
			if(clockwise){
				curAngle += shiftDelta;
			}else{
				curAngle -= shiftDelta;
			}
			
			iconPos = CalculateRadialIconPosition(centerWorldPos, radius+padding, curAngle);
		}
		return curAngle;
	}

	// Determine if the test point is currently viewable on the screen
	private bool inViewport(Camera camera, Vector3 testPoint){
		Vector3 testPointVPPos = camera.WorldToViewportPoint(testPoint);
		
		// Viewport x and y lie between 0 and 1 inside the camera's view.
		if(testPointVPPos.x < 0 || testPointVPPos.x > 1){
			return false;
		}
		if(testPointVPPos.y < 0 || testPointVPPos.y > 1){
			return false;
		}
		return true;
	}


	/// <summary>
	/// Calculates the delta angle between the siblings in this menu.
	/// </summary>
	/// <returns>The angle delta.</returns>
	private float calcDeltaAngle(){
		int count = this.transform.childCount;
		float deltaAngle = 0;
		// A single icon gets a delta of 0. For example, 4 icons over an arc of 90 sit 30 degrees
		// apart, with the first and last at the arc's ends.
		if(count > 1){
			deltaAngle = (this.arc / (count-1));
		}
		return deltaAngle;
	}

	/// <summary>
	/// Calculates the position of an icon in the center point, radius, angle(delta) space.  NGUI uses a screen like
	/// x/y plane, but Unity uses a world x/y/z plane.  This code implicitly converts from these spaces
	/// </summary>
	/// <returns>A new position for the icon, in world coordinates.</returns>
	/// <param name="center">This popup menu's center.</param>
	/// <param name="startAngle">Start angle.</param>
	/// <param name="radius">Radius.</param>
	/// <param name="degDelta">The closed angle between the icons in the set.</param>
	/// <param name="clockwise">Whether to move clockwise around the circle or counter clockwise.</param>
	/// <param name="index">The index of the icon we are getting the new position for.</param>
	private Vector3 CalculateRadialIconPosition(Vector3 center, float startAngle, float radius, float degDelta, bool clockwise, int index) {
		float angle = 0;
		if(clockwise){
			angle = startAngle + (degDelta*index);
		}else{
			angle = startAngle - (degDelta*index);
		}
		return CalculateRadialIconPosition(center, radius, angle);
	}

	private Vector3 CalculateRadialIconPosition(Vector3 center, float radius, float angle) {
		// Angle 0 points up (+y) and grows toward +x, so at 90 degrees x = radius and y = 0. Only
		// x and y are offset, and z stays at center.z.
		float x = radius * Mathf.Sin(angle * Mathf.Deg2Rad);
		float y = radius * Mathf.Cos(angle * Mathf.Deg2Rad);
		Vector3 offset = new Vector3(x, y, 0.0f);
		Vector3 position = new Vector3(center.x, center.y, center.z);
		position += offset;
		return position;
	}
}
