using UnityEngine;
using System.Collections;

public class videoCapture_Cannibalize : MonoBehaviour {

	public GameObject[] zombies;
	
	public GameObject doctorVictimBloodPuddle;
	public GameObject[] bloodSpurts;
	
	
	void Start () {
		
		StartCoroutine(DoCannibalize());
		StartCoroutine(DoBlood());
		
		
	
	}
	
	/// <summary>
	/// Enables each zombie's SequenceBehavior in array order with a random 0.5 to 0.9 s gap.
	/// Zombies without one are skipped, but the wait still happens.
	/// </summary>
	IEnumerator DoCannibalize()
	{
		foreach (GameObject zombie in zombies)
		{
			SequenceBehavior sequenceBehavior = zombie.GetComponent<SequenceBehavior>();
			if (sequenceBehavior != null)
			{
				sequenceBehavior.enabled = true;
			}
			
			yield return new WaitForSeconds (Random.Range (0.5f, 0.9f));
		}
	}
	
	
	/// <summary>
	/// The puddle is advanced 5 seconds at once. The spurts, if any, then replay in turn with random
	/// gaps for as long as the object lives.
	/// </summary>
	IEnumerator DoBlood()
	{
		//simulate first blood puddle		
		doctorVictimBloodPuddle.particleSystem.Simulate(5.0f, true);
		
		//play blood particles
		foreach (GameObject bloodSpurt in bloodSpurts)
		{
			bloodSpurt.particleSystem.Play(true);
		}
		
		while (bloodSpurts.Length > 0)
		{
			foreach (GameObject bloodSpurt in bloodSpurts)
			{
				yield return new WaitForSeconds (Random.Range (0.5f, 0.9f));
				bloodSpurt.particleSystem.Play(true);
			}
		}
	}
}
