/*
 * Holds two flee events for mission 5. Each public method puts a runner on a non-interruptible
 * path and plays a random exclamation from that runner's AudioSource. DoFleePath01 reuses the
 * SequenceBehavior already on humanFlee01, while DoFleePath02 uses the assigned flee2Behavior and
 * also shows the pistol mesh.
 */
using UnityEngine;

public class Mission05 : MonoBehaviour 
{		
	public GameObject humanFlee01;
	public ScriptedSequence fleePath1_1;
	public AudioClip[] fleeExclamations;
	
	public GameObject humanFlee02;
	public SequenceBehavior flee2Behavior;
    public MeshRenderer pistolMesh;
	public ScriptedSequence fleePath2_1;
	public AudioClip[] fleeExclamations02;
	
	private PL.Prolog mLogger;
	
	private void Awake()
	{
		mLogger = PL.Prolog.AttachLogger(gameObject);
	}
	
	public void DoFleePath01()
	{
		if(humanFlee01 != null)
		{
			// Expects humanFlee01 to already carry a SequenceBehavior, which is configured and
			// enabled here rather than added.
			var sb = humanFlee01.GetComponent<SequenceBehavior>();
			sb.scriptedSequence = fleePath1_1;
			sb.isInterruptible = false;
			sb.enabled = true;
			
			if(fleeExclamations != null && fleeExclamations.Length > 0)
			{
				// Integer Random.Range excludes its maximum, so idx always indexes a valid clip.
				int idx = Random.Range (0, fleeExclamations.Length);
				humanFlee01.audio.PlayOneShot(fleeExclamations[idx]);
			}
		}
	}
	
	public void DoFleePath02()
	{
        if (flee2Behavior != null)
        {
            flee2Behavior.scriptedSequence = fleePath2_1;
            flee2Behavior.isInterruptible = false;
			flee2Behavior.enabled = true;

            if (pistolMesh != null)
                pistolMesh.enabled = true;
			else
				mLogger.Debug ("Mission05: DoFleePath02: Could not find pistolMesh!");
			
			if(humanFlee02 != null)
			{
				if(fleeExclamations02 != null && fleeExclamations02.Length > 0)
				{
					int idx = Random.Range (0, fleeExclamations02.Length);
					humanFlee02.audio.PlayOneShot(fleeExclamations02[idx]);
				}
				else
					mLogger.Debug ("Mission05: DoFleePath02: No flee sounds to play!");
			}
			else
				mLogger.Debug ("Mission05: DoFleePath02: Could not find humanFlee02!");
        }
		else
			mLogger.Debug ("Mission05: DoFleePath02: Could not find flee2Behavior!");
	}
}
