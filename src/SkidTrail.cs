using System.Collections;
using UnityEngine;


public class SkidTrail : MonoBehaviour
{
    // Script to manage individual skidmarks behaviour.
    // This script lets a mesh fade out after it's duration elapses.
    // (Only the center section fades out.)
    // This script is attached to skidmesh objects.

    [SerializeField] private float persistTime;    // How many seconds the skidmesh should persist for
    [SerializeField] private float fadeDuration; // How long the fadeout should last

    private float startAlpha;


    /// <summary>
    /// Checks once a second. A mark still parented is being drawn and is left alone. Once detached,
    /// it waits persistTime, fades over fadeDuration, then destroys itself, which ends the loop.
    /// </summary>
    private IEnumerator Start()
    {
        while (true)
        {
            yield return new WaitForSeconds(1);
            // if the mesh has no parent, it is free floating, so we should fade it over time:
            if (transform.parent == null)
            {
                // get the color of the mark
                Color startCol = GetComponent< Renderer >().material.color;
                // The colour is captured before the wait, and the fade scales from it.
                yield return new WaitForSeconds(persistTime);

                // fade out the color over fadeDuration time
                float t = Time.time;
                while (Time.time < t + fadeDuration)
                {
                    // i runs 0 to 1. With fadeDuration 2, alpha is half the start alpha one second
                    // in. A zero fadeDuration skips the fade and destroys the mark at once.
                    float i = Mathf.InverseLerp(t, t + fadeDuration, Time.time);
                    GetComponent< Renderer >().material.color = startCol*new Color(1, 1, 1, 1 - i);
                    yield return null;
                }

                // destory the old mesh
                Destroy(gameObject);
            }
        }
    }
}
