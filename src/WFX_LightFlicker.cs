/*
 * Toggles the attached light on and off repeatedly, counting time down by frame delta. Each state
 * lasts at least one frame and until time seconds have passed; any overshoot is dropped when timer
 * resets.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(Light))]
public class WFX_LightFlicker : MonoBehaviour
{
    private float timer;
    public float time = 0.05F;

    void Start()
    {
        timer = time;
        StartCoroutine("Flicker");
    }

    IEnumerator Flicker()
    {
        while (true)
        {
            light.enabled = !light.enabled;

            do
            {
                timer -= Time.deltaTime;
                yield return null;
            }
            while (timer > 0);

            timer = time;
        }
    }
}
