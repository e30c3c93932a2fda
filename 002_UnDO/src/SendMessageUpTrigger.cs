/*
 * On entry, calls methodName on this object and its ancestors when the collider is a Commandable
 * with its ragdoll off, or is a Meatsack; onlyTriggerOnce latches after the first send.
 */
using UnityEngine;

public class SendMessageUpTrigger : MonoBehaviour 
{
	public bool onlyTriggerOnce = true;
	public string methodName;
	
	public bool testForZombies = true;
	public bool testForHumans = true;
	
	private bool hasBeenTriggered;
	
	void OnTriggerEnter( Collider other )
	{
		//zombie detection code
		if (testForZombies && !hasBeenTriggered)
		{
			Commandable zombie = other.GetComponent<Commandable>();
			if (null != zombie)
			{
				RagdollControl zombieBodyState = other.GetComponent<RagdollControl>();
				// A Commandable without a RagdollControl never passes this branch.
				if (null != zombieBodyState && false == zombieBodyState.RagdollIsEnabled)
				{
					SendMessageUpwards(methodName);
					if (onlyTriggerOnce)
					{
						hasBeenTriggered = true;
					}
				}
			}
		}
		
		//humans
		if (testForHumans && !hasBeenTriggered)
		{
			// With onlyTriggerOnce off, a collider that carries both kinds of component gets the
			// message sent twice in one entry.
			Meatsack man = other.GetComponent<Meatsack>();
			if (null != man)
			{
				SendMessageUpwards(methodName);
				if (onlyTriggerOnce)
				{
					hasBeenTriggered = true;
				}
			}
		}
	}
}
