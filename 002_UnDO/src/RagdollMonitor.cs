/*
 * Rests a set of rigidbodies once they settle and destroys the object two levels up after a fixed
 * delay. Start collects every rigidbody under the parent, polls them every half second in
 * MonitorLoop and schedules DeferredDestroy. Reactivate makes a sleeping set dynamic again and
 * restarts both the timer and the polling.
 */
using UnityEngine;
using System.Collections;

public class RagdollMonitor : MonoBehaviour
{
	private const float DECAY_TIME = 180; // 3 minutes default

	public bool isSleeping = false;
	[System.NonSerialized]
	public Rigidbody[] rigidBodies;

	void Start()
	{
		rigidBodies = transform.parent.GetComponentsInChildren<Rigidbody>();
		if (rigidBodies != null) {
			StartCoroutine(MonitorLoop());
		}
		Invoke("DeferredDestroy", DECAY_TIME);
	}

	public void Reactivate()
	{
		if (isSleeping) {
			for (int i = 0; i < rigidBodies.Length; ++i) {
				var rb = rigidBodies[i];
				rb.isKinematic = false;
			}
			
			CancelInvoke("DeferredDestroy");
			Invoke("DeferredDestroy", DECAY_TIME);
			
			if (rigidBodies != null) {
				isSleeping = false;
				StartCoroutine(MonitorLoop());
			}
		}
	}
	
	void DeferredDestroy()
	{
		// Removes the grandparent of this object, with all of its children.
		Destroy(transform.parent.parent.gameObject);
	}

	IEnumerator MonitorLoop()
	{
		while (!isSleeping) {
			yield return new WaitForSeconds(0.5f);
			
			bool shouldSleep = true;
			
			for (int i = 0; i < rigidBodies.Length; ++i) {
				var body = rigidBodies[i];
				if (!body.IsSleeping()) {
					shouldSleep = false;
					break;
				}
			}
			
			if (shouldSleep) {
				for (int i = 0; i < rigidBodies.Length; ++i) {
					var body = rigidBodies[i];
					body.isKinematic = true;
				}
				isSleeping = true;
			}
		}
	}
}
