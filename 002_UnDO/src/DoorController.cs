/*
 * Opens and closes a door as qualifying characters enter and leave its trigger, and keeps navmesh
 * walkability in step with it. Walkability is set through PlayerManager for a navmesh layer named
 * after the parent object. Characters inside are kept in a client list. The door opens when the
 * first one registers and closes when the list empties, by leaving the trigger or by dying. When
 * the door's Destructible is destroyed, the layer is made walkable for good.
 */
using System.Collections.Generic;
using UnityEngine;

// Dependencies: BaseCharacter, RagdollController.
[RequireComponent(typeof(Collider))]
public class DoorController : MonoBehaviour {
	// Public variables:
	public GameObject target;

	public bool proximityEnabled = true;
	public bool humanOnlyProximity = true;
	public bool destructible = true;

	// Private variables:
	private string layerName;
	/// <summary>
	/// The navmesh layer index, found from the parent's name.
	/// </summary>
	private int layer;
	/// <summary>
	/// A bitmask with just the door's layer bit set, or zero when no layer was found.
	/// </summary>
	private int navMeshLayerMask;

	private Animation _anim;
	private List<BaseCharacter> clients = new List<BaseCharacter>();

	void Start() {
		// Register with the parent's layer mask, which (hopefully) will be the custom layer.
		layerName = transform.parent.name;
		// The parent's name must start with "door_layer" and also be an existing navmesh layer
		// name. Otherwise the mask stays zero.
		if (layerName.StartsWith("door_layer")) {
			layer = NavMesh.GetNavMeshLayerFromName(layerName);
			if (layer >= 0) {
				// The "& 31" keeps the shift within an int. For example, layer 5 gives a mask of
				// 32.
				navMeshLayerMask |= 1 << (layer & 31);
			}
			
			if (proximityEnabled) {
				// Walkability for the third argument 1 is granted permanently at start.
				// Walkability for the third argument 0 is also permanent when humanOnlyProximity
				// is off. Otherwise it follows the door opening and closing.
				PlayerManager.Instance.SetWalkableMask(navMeshLayerMask, true, 1);
				if (!humanOnlyProximity) {
					PlayerManager.Instance.SetWalkableMask(navMeshLayerMask, true, 0);
				}
			}
		}
		else {
			Debug.LogWarning("DoorController: Start: Could not find a parent named for a custom navmesh layer. Door = " + 
			                  gameObject.name + ". Parent = " + transform.parent.name + ". SetWalkableMask not called.");
		}

		// The door subscribes to DestructEvent for navmesh changes and to HealthChanged for the
		// rattle animation.
		if (destructible) {
			// Register for Destructible's DestructEvent.
			Destructible destr = GetComponent<Destructible>();
			if (destr == null) {
				destr = GetComponentInChildren<Destructible>();
			}
			if (destr != null) {
				destr.DestructEvent += new System.Action<Destructible>(DoDestruction);
			}
			else {
				Debug.LogWarning("DoorController: Destructible enabled, but could not find Destructible component.");
			}
			
			// Register for BaseCharacter's HealthChanged event.
			BaseCharacter baseChar = GetComponentInChildren<BaseCharacter>();
			if (baseChar != null) {
				baseChar.HealthChanged += new BaseCharacter.HealthChangedHandler(DoDamaged);
			}
		}

		// Animation stuff:
		_anim = GetComponentInChildren<Animation>();
		if (_anim == null) {
			Debug.LogWarning("DoorController: Could not get an Animation component for door!");
		}

	}

	/// <summary>
	/// The enter filter mirrors the one in OnTriggerExit, so a character that is registered here is
	/// unregistered there.
	/// </summary>
	void OnTriggerEnter(Collider other) {
		// Register the client and open the door if conditions are met.
		if (proximityEnabled) {
			var client = other.GetComponent<BaseCharacter>();
			// The BaseCharacter must be on the collider's own object, not on a parent.
			if (client == null) { return; }

			var ragdoll = other.GetComponent<RagdollControl>();
			if (ragdoll != null && ragdoll.RagdollIsEnabled) { return; }
			
			int otherLayer = other.gameObject.layer;
			// Only layers 10 and 19 pass, and with humanOnlyProximity only layer 10.
			if (otherLayer != 10 && otherLayer != 19) { return; }				
			if (humanOnlyProximity && otherLayer != 10) { return; }

			Register(client, true);
			OpenDoor();
		}
	}

	void OnTriggerExit(Collider other) {
		if (proximityEnabled) {
			var client = other.GetComponent<BaseCharacter>();
			if (client == null) { return; }

			var ragdoll = other.GetComponent<RagdollControl>();
			if (ragdoll != null && ragdoll.RagdollIsEnabled) { return; }

			int otherLayer = other.gameObject.layer;
			if (otherLayer != 10 && otherLayer != 19) { return; }				
			if (humanOnlyProximity && otherLayer != 10) { return; }
			
			Register(client, false);
			CloseDoor();
		}
	}
	
	/// <summary>
	/// Adds a client and subscribes to its DeathEvent only once, and removes and unsubscribes only
	/// if the client is present. Unsubscribing with a new delegate works because delegates compare
	/// equal by target and method.
	/// </summary>
	private void Register(BaseCharacter client, bool register) {
		if (!clients.Contains(client) && register && client != null) {
			clients.Add(client);
			client.DeathEvent += new System.Action<BaseCharacter, UnDO.WeaponHit>(ClientDeath);
			
		}
		else if (clients.Contains(client) && !register && client != null) {
			clients.Remove(client);
			client.DeathEvent -= new System.Action<BaseCharacter, UnDO.WeaponHit>(ClientDeath);
		}
	}
	
	private void OpenDoor() {
		// Acts only when the first client arrives. With two characters, the first opens the door,
		// the second changes nothing, and the door closes only after both have left.
		if (clients.Count == 1) {
			if (_anim != null) {
				_anim.Play("door_open");
			}

			// Set walkable mask
			if (humanOnlyProximity) {
				PlayerManager.Instance.SetWalkableMask(navMeshLayerMask, true, 0);
			}
			
			// Change target for goats to attack.
			if (target != null) {
				// While open, the target object is moved to layer 2, and CloseDoor puts it back on
				// layer 0.
				target.gameObject.layer = 2;
			}
		}
	}
	
	private void CloseDoor() {
		// Acts only once no clients remain.
		if (clients.Count == 0) {
			if (_anim != null) {
				_anim.Play("door_close");
			}
			
			// Set walkable mask
			if (humanOnlyProximity) {
				PlayerManager.Instance.SetWalkableMask(navMeshLayerMask, false, 0);
			}
			
			// Reset target for goats to attack.
			if (target != null) {
				target.gameObject.layer = 0;
			}
		}
	}
	
	private void DoDestruction(Destructible obj) {
		// The layer is made walkable with the third argument 2. The door is not closed and its
		// clients are kept.
		PlayerManager.Instance.SetWalkableMask(navMeshLayerMask, true, 2);	
	}

	private void DoDamaged(int oldHealth, int newHealth) {
		if (_anim != null) {
			_anim.Play("door_rattle");
		}
	}

	/// <summary>
	/// A client that dies inside is removed here, because it may never trigger OnTriggerExit.
	/// </summary>
	private void ClientDeath(BaseCharacter client, UnDO.WeaponHit hit) {
		Register(client, false);
		CloseDoor();
	}

}
