using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Object agnostic roof controller.  Expects FadeEffect components to be applied.
/// </summary>
public class RoofTriggerController : MonoBehaviour 
{
	/// <summary>
	/// Enter and exit calls must pair; Stay brings a count of zero back to one.
	/// </summary>
	private int hideCount = 0;
	public float fadeTimer = 3.0f;
	public float hideDelay = 120.0f;

    private float hideDelayCounter = 0.0f;

    public void OnEnter( Collider other)
    {
        ++hideCount;

        /// - no delay on hiding
        UpdateVisibilityState();
    }

    public void OnExit( Collider other )
    {
        --hideCount;

        /// - no delay on hiding, yes delay on showing
        UpdateVisibilityState();
    }

    public void OnStay( Collider other )
    {
        if (hideCount == 0)
        {
            ++hideCount;
            /// - no delay on hiding
            UpdateVisibilityState();
        }
    }

    private void UpdateVisibilityState()
    {
        // Every hide restarts the countdown, so showing waits hideDelay seconds after the latest
        // hide, 120 by default.
        if (0 < hideCount)
        {
            // Expects a FadeEffect on this object.
            FadeEffect fade = GetComponent<FadeEffect>();
            fade.AlphaFade(0.0f, fadeTimer);

            // reset the timer
            hideDelayCounter = hideDelay;
            // The string form lets StopCoroutine end the running countdown before it restarts.
            StopCoroutine("HideDelayCountdown");
            StartCoroutine("HideDelayCountdown");
        }
        else
        {
            // don't show until the time counter is zero
            if (0.0f >= hideDelayCounter)
            {
                // reset our counter - shouldn't be less than 0, but just in case
                hideCount = 0;
                hideDelayCounter = 0.0f;

                FadeEffect fade = GetComponent<FadeEffect>();
                fade.AlphaFade(1.0f, fadeTimer);
            }
        }
    }

    /// <summary>
    /// When the countdown ends, the state is checked again, so a roof with no zombies left fades
    /// back in then.
    /// </summary>
    private IEnumerator HideDelayCountdown()
    {
        // wait the hide delay time before processing state changes again
        while (0.0f < hideDelayCounter)
        {
            hideDelayCounter -= Time.deltaTime;
            yield return new WaitForFixedUpdate(); // -- have to wait on the next fixed update, otherwise the state won't ever be able to update
        }
        UpdateVisibilityState();
    }
}
