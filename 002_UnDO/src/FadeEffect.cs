using UnityEngine;
using System.Collections;

public class FadeEffect : MonoBehaviour {
    public float frequency = 1000;
    private float endAlpha;
    private float timer;

    /// <summary>
    /// A new fade restarts from the current alpha. String-based StopCoroutine only stops coroutines
    /// started by name.
    /// </summary>
    public void AlphaFade(float endAlpha, float timer)
    {
        if (gameObject.activeInHierarchy)
        {
            this.endAlpha = endAlpha;
            this.timer = timer;

            StopCoroutine("FadeCoroutine");
            StartCoroutine("FadeCoroutine");
        }
        else
        {
            Debug.LogWarning("Tried to fade alpha on inactive game object: " +
                             gameObject.name);
        }
    }

    IEnumerator FadeCoroutine()
    {
        float startAlpha = renderer.material.color.a;
        float t = 0;
        float startTime = Time.time;

        while (Application.isPlaying == true)
        {
            // Each step waits at least one frame. At 1000 it is effectively one step per frame.
            yield return new WaitForSeconds(1 / frequency);
            // t is the share of the timer passed, whatever the steps' length: timer 2 gives 0.5
            // one second in. Lerp clamps t to 1, so alpha reaches endAlpha exactly and the loop ends.
            t = (Time.time - startTime) / timer;

            Color currentColor = renderer.material.color;
            float newAlpha = Mathf.Lerp(startAlpha, endAlpha, t);
            Color newColor = new Color(currentColor.r, currentColor.g,
                currentColor.b, newAlpha);
                
            renderer.material.color = newColor;

            if (newAlpha == endAlpha)
            {
                break;
            }
        }
    }
}
