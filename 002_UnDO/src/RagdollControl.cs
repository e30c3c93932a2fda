#define LOG_FINE

using UnityEngine;
using System.Collections.Generic;

#pragma warning disable 0219

/**
 * Controls the ragdoll behavior of characters.
 */
public class RagdollControl : MonoBehaviour
{
	#region private members
	private SimpleLOD componentLOD;
	private bool ragdollIsEnabled = false;
	#endregion
	
	#region public members
	/**
	 * The ragdoll prefab
	 */
	public GameObject ragdoll;
	public Transform hips;
	private PL.Prolog mLogger;
	#endregion
	
	public bool RagdollIsEnabled { get { return ragdollIsEnabled; } }
	public Transform Hips { get { return hips; } }
	
	#region MonoBehavior
	void Awake()
	{
		mLogger = PL.Prolog.AttachLogger(gameObject);

		//grab the components
		componentLOD = gameObject.GetComponent<SimpleLOD>();

		if (hips == null) {
			// Lookup order is the assigned field, then child "Hips", then "GOAT_"/"hips".
			hips = ragdoll.transform.FindChild("Hips");
			
			if (hips == null) {
				mLogger.Debug("ATTEMPTING GOAT HACK!");
				hips = ragdoll.transform.FindChild("GOAT_").FindChild("hips");
				mLogger.Fine("GOATHIPS=" + hips);
			}
		}

		// Starts with the ragdoll off so the animated LOD model is shown.
		EnableRagdoll(false);
	}
	#endregion
	#region public methods
	/**
	 * Controls whether the game object will play back an animation (false) or
	 * show the full ragdoll simulation (true).
	 */
	public void EnableRagdoll(bool enable)
	{
		// The flag is set first, so the MakeFlesh call below skips its own EnableRagdoll call and
		// does not recurse.
		ragdollIsEnabled = enable;

		GameObject currentModel = componentLOD.GetCurrentLODModel();
		componentLOD.EnableLOD = !enable;
		SetActiveParentFirst(ragdoll, enable);
		if (enable) {
			// The ragdoll takes the pose of the model shown at this moment, so it starts where the
			// animation left off.
			CopyTransforms(currentModel.transform, ragdoll.transform);
			
			var meatsack = GetComponent<Meatsack>();
			
			// Without an enabled Meatsack, the character turns into a flesh remnant at once.
			if(meatsack == null || !meatsack.enabled) {
				MakeFlesh();
			}
		}
	}

	/// <summary>
	/// Splits the character into the ragdoll and a shootable capsule, each at half MaxHealth; 100
	/// gives 50 each. TransferPain passes hits from the capsule to the ragdoll. The ragdoll is
	/// detached before this object is destroyed, so it survives.
	/// </summary>
	private BaseCharacter MakeFlesh()
	{
		if (!ragdollIsEnabled)
			EnableRagdoll(true);
		
		mLogger.Debug("MakeFlesh");
		
		var bones = GetComponent<BaseCharacter>();
		
		// replace bones with flesh
		var newHealth = bones.MaxHealth/2;
		
		// generated ragdoll bones
		var newBones = ragdoll.AddComponent<BaseCharacter>();
		// Only the ragdoll copy awards flesh per hit and is destroyed on decay.
		newBones.destroyOnDecay = true;
		newBones.Health = newHealth;
		newBones.MaxHealth = newHealth;
		newBones.decayTime = 0.0f;
		newBones.awardFleshPerHit = true;
		newBones.targetedParticleSystemPrefab = bones.targetedParticleSystemPrefab;

		GameObject fleshTM = new GameObject(name + "_flesh");
		fleshTM.layer = UnDO.GameUtil.LayerFlesh;
		var collider = fleshTM.AddComponent<CapsuleCollider>();
		// The capsule is 2 units tall with a radius of 0.5, centred 0.2 below the hips.
		collider.center = new Vector3(0, -0.2f, 0);
		collider.radius = 0.5f;
		collider.height = 2;
		collider.direction = 1; // Y-axis
		var fleshy = fleshTM.AddComponent<BaseCharacter>();
		fleshy.destroyOnDecay = false;
		fleshy.Health = newHealth;
		fleshy.MaxHealth = newHealth;
		fleshy.decayTime = 0.0f;
		fleshy.awardFleshPerHit = false;
		fleshy.deathEffect = bones.deathEffect;
		fleshy.targetedParticleSystemPrefab = bones.targetedParticleSystemPrefab;
		
		TransferPain transferPain = fleshTM.AddComponent<TransferPain>();
		transferPain.source = fleshy;
		transferPain.destination = newBones;
		
		// Parented to the hips with an identity local transform, so it follows the simulated body.
		// RagdollMonitor relies on the hips being its parent.
		fleshTM.transform.parent = hips;
		fleshTM.transform.localPosition = Vector3.zero;
		fleshTM.transform.localRotation = Quaternion.identity;
		fleshTM.transform.localScale = Vector3.one;

		// add monitor to fleshTM
		fleshTM.AddComponent<RagdollMonitor>();

		// detach ragdoll
		ragdoll.transform.parent = transform.parent;
		
		// 死
		Destroy(gameObject);
		
		return fleshy;
	}

	/**
	 * Utility function to set the activeness of a game object, enabling parents
	 * prior to children.
	 */
	void SetActiveParentFirst(GameObject parent, bool enable)
	{
		parent.SetActive(enable);
		int children = parent.transform.childCount;
		for(int i = 0; i < children; i ++) {
			SetActiveParentFirst(parent.transform.GetChild(i).gameObject, enable);
		}
	}
	
	/**
	 * Utility function that recursively applies the origTransform over the
	 * destTransform for all child transforms; useful for copying one ragdoll
	 * over another
	 */
	public static void CopyTransforms(Transform origTransform, Transform destTransform)
	{
		destTransform.localPosition = origTransform.localPosition;
		destTransform.localRotation = origTransform.localRotation;
		destTransform.localScale = origTransform.localScale;

		// Children are matched by name. With duplicate source names the last one wins, and a
		// destination child with no match keeps its own transform.
		var childNames = new Dictionary<string, Transform>(origTransform.childCount);
		for(var i = 0; i < origTransform.childCount; i++) {
			var child = origTransform.GetChild(i);
			childNames[child.name] = child;
		}

		for(int i = 0; i < destTransform.childCount; i++) {
			Transform child = destTransform.GetChild(i);
			Transform origChild = null;
			if(childNames.TryGetValue(child.name, out origChild)) {
				CopyTransforms(origChild, child);
			}
		}
	}

	/**
	 * Allows a ragdoll to be reborn as a fully animated character; useful for
	 * resurrections, or to release extra ragdolls when they become distant
	 * from the camera.
	 */
	public Pose[] GetRagdollPoses()
	{
		// The result includes the hips transform itself, followed by its descendants.
		Transform[] ragdollTransforms = hips.GetComponentsInChildren<Transform>();
		Pose[] ragdollPoses = new Pose[ragdollTransforms.Length];
		for(int i = 0; i < ragdollTransforms.Length; i ++) {
			ragdollPoses[i] = new Pose( ragdollTransforms[i] );
		}
		return ragdollPoses;
	}
	
	#endregion
}
#pragma warning restore 0219
