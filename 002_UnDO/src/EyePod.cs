/*
 * Plays the "Rise" clip on both the eye stalk and pod base Animation components at start, logging
 * a warning for whichever reference is unset instead of playing it.
 */
using UnityEngine;

public class EyePod : MonoBehaviour
{
    public Animation eyeStalk;
    public Animation podBase;

    private PL.Prolog mLogger;

	// Use this for initialization
	void Start () {
        mLogger = PL.Prolog.AttachLogger(gameObject);
        if (eyeStalk != null)
        {
            eyeStalk.Play("Rise");
        }
        else
        {
            mLogger.Warn("AnimEvents_Skirmish01: eyeStalk missing");
        }

        if (podBase != null)
        {
            podBase.Play("Rise");
        }
        else
        {
            mLogger.Warn("AnimEvents_Skirmish01: podBase missing");
        }
	}
}
