/*
 * Watches keyboard input frame by frame for a fixed key sequence and runs a configured callback
 * once the whole sequence has been typed. A coroutine started from Start checks each frame whether
 * the next expected key went down, and advances a shared index when it matches. A pause of more
 * than two seconds after a correct key, or any other key pressed partway through, sends the index
 * back to the start. Once every key has matched, onActivated runs and the component marks itself
 * activated.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using PL;

public class CheatCodeKeyRecognizer : MonoBehaviour {
    private const float timeWindow = 2.0f;
    public KeyCode[] keySequence = new KeyCode[] { KeyCode.UpArrow, KeyCode.UpArrow, KeyCode.DownArrow, KeyCode.DownArrow, KeyCode.LeftArrow, KeyCode.RightArrow, KeyCode.LeftArrow, KeyCode.RightArrow, KeyCode.B, KeyCode.A };
    public EventDelegate onActivated;
    private int mNext = 0;
    private bool mActivated = false;

    private IEnumerator Start()
    {
        if (keySequence.Length == 0 || mActivated)
            yield break;

        var logger = Prolog.AttachLogger(gameObject);

        float lastEntryTime = 0.0f;
        while (mNext < keySequence.Length) {
            if (mNext > 0 && Time.time > lastEntryTime + timeWindow) {
                mNext = 0;
                // Wait Time Elapsed
                logger.Debug("Wait time elapsed");
            }

            if (Input.GetKeyDown(keySequence[mNext])) {
                // gotcha
                logger.Debug("Got key " + keySequence[mNext]);
                ++mNext;
                lastEntryTime = Time.time;
            } else if (mNext > 0 && Input.anyKeyDown) {
                // wrong
                logger.Debug("Other key entered, resetting sequence");
                mNext = 0;
            }

            yield return null;
        }

        // done!
        logger.Debug("Sequence entered, activating!");

        if (onActivated != null)
            onActivated.Execute();

        mActivated = true;
    }
}
