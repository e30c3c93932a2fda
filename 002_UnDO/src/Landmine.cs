/*
 * Watches a fixed spot for anything on layerMask within proximityAlertRadius, checking every 0.1
 * s. On the first hit it stops watching and runs a blinking countdown that toggles glowObject and
 * beeps on each turn-on. When the countdown ends, it calls DoDestruction on the Destructible found
 * in Start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Landmine : MonoBehaviour
{
    public float proximityAlertRadius = 1.5f;

    public GameObject glowObject;

    public LayerMask layerMask;

    public int countDownCount = 3;
    public float countDownOnDuration = 0.2f;
    public float countDownOffDuration = 0.3f;

    public AudioClip countdownBeepSound;

    private Destructible destructible;

    private void Start()
    {
        destructible = GetComponent<Destructible>();
        if (destructible == null)
        {
            Debug.LogError("Landmine: Start: Could not find Destructible component for landmine!");
        }

        StartCoroutine(CheckForProximityAlert());
    }

    private IEnumerator CheckForProximityAlert()
    {
        // The position is captured once, so moving the mine later does not move the area it
        // senses.
        Vector3 position = transform.position;
        while (true)
        {
            yield return new WaitForSeconds(0.1f);

            Collider[] colliders = Physics.OverlapSphere(position, proximityAlertRadius, layerMask);

            if (colliders != null && colliders.Length > 0)
            {
                StartCoroutine(CountDown());
                break;
            }
        }
    }

    private IEnumerator CountDown()
    {
        // Each count is two toggles. With the defaults, 3 counts make 6 steps: 3 on for 0.2 s and
        // 3 off for 0.3 s, 1.5 s in all.
        for (int i = 0; i < countDownCount * 2; i++)
        {
            glowObject.SetActive(!glowObject.activeSelf);

            if (glowObject.activeSelf)
            {
                if (countdownBeepSound != null)
                {
                    if (SoundManager.Instance != null)
                    {
                        SoundManager.Instance.PlayAudioClip(countdownBeepSound, audio);
                    }
                    else
                    {
                        Debug.LogWarning("Landmine: Could not find SoundManager!");
                    }
                }
                else
                {
                    Debug.LogWarning("Landmine: Could not find countdownBeepSound!");
                }
                yield return new WaitForSeconds(countDownOnDuration);
            }
            else
            {
                yield return new WaitForSeconds(countDownOffDuration);
            }
        }

        // Without a Destructible, the countdown finishes with no blast.
        if (destructible != null)
        {
            destructible.DoDestruction();
        }
    }
}
