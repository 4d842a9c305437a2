using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class ScreenGlitch : MonoBehaviour
{
    private Canvas minitel;

    // Minimum number of seconds between each glitch effect
    public float minSec = 1.0f;

    // Maximum number of seconds between each glitch effect
    public float maxSec = 5.0f;
    private float nextGlitchTime;

    private void Awake()
    {
        // Requires a Canvas on the same object; it starts hidden.
        minitel = GetComponent<Canvas>();
        minitel.enabled = false;
    }

    private void Update()
    {
        //Every random interval between min and max, glitch effect will occur.
        float atemporalTime = Time.realtimeSinceStartup;
        // Uses real time, so glitches keep happening while timeScale is zero.
        if (atemporalTime >= nextGlitchTime)
        {
            StartCoroutine(GlitchEffect());
            nextGlitchTime = atemporalTime + Random.Range(minSec, maxSec);
        }
    }

    /// <summary>
    /// Toggles the canvas five times over 0.8 seconds, leaving it in the opposite state from where
    /// it started.
    /// </summary>
    IEnumerator GlitchEffect()
    {
        minitel.enabled = !minitel.enabled;
        yield return new WaitForSeconds(.25f);

        minitel.enabled = !minitel.enabled;
        yield return new WaitForSeconds(.15f);

        minitel.enabled = !minitel.enabled;
        yield return new WaitForSeconds(.3f);
        minitel.enabled = !minitel.enabled;
        yield return new WaitForSeconds(.1f);

        minitel.enabled = !minitel.enabled;
        StopCoroutine(GlitchEffect());
    }
}
