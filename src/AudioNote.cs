/*
 * Plays a clip from an offset on this object's AudioSource, then fades it out over a set lifetime
 * and destroys the object. Both Play overloads set up the source and start Fade. The shorter
 * overload reuses the clip the source already holds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AudioNote : MonoBehaviour {
    public float lifetime;
    public float volume;
    public float pan;
    public float startTime;

    private AudioSource mySource;

	// Use this for initialization
	void Start () {
        if (mySource == null) {
            mySource = GetComponent<AudioSource>();
        }
	}

    public void Play(AudioClip clipI, float lifetimeI, float volumeI, float panI, float startTimeI) {
        if (mySource == null) {
            mySource = GetComponent<AudioSource>();
        }

        mySource.clip = clipI;
        // Converts seconds to samples, so 192 seconds of a 44100 Hz clip starts at sample 8467200.
        mySource.timeSamples = (int)(startTimeI * clipI.frequency);
        // A volume of zero or less falls back to the component's own volume field.
        mySource.volume = (volumeI > 0) ? volumeI : volume;
        mySource.panStereo = panI;
        lifetime = lifetimeI;
        mySource.Play();

        StartCoroutine(Fade());
    }

    public void Play(float lifetimeI, float volumeI, float panI, float startTimeI) {
        if (mySource == null) {
            mySource = GetComponent<AudioSource>();
        }

        mySource.timeSamples = (int)(startTimeI * mySource.clip.frequency);
        mySource.volume = (volumeI > 0) ? volumeI : volume;
        mySource.panStereo = panI;
        lifetime = lifetimeI;
        mySource.Play();

        StartCoroutine(Fade());
    }

    IEnumerator Fade() {
        float startVol = mySource.volume;
        // i is the fraction of lifetime elapsed, advanced each frame by that frame's share.
        for (float i = 0; i < 1; i += Time.deltaTime/lifetime) {          
            // Priority runs from 0, the most important, to 255 as the note ages, so the oldest
            // notes are the first cut when voices run short.
            mySource.priority = (int)Mathf.Lerp(0, 255, i);

            // Volume holds for the first 75% of the lifetime, then falls linearly to zero. At i =
            // 0.875 it is half the start volume.
            if (i > 0.75f) {
                mySource.volume = Mathf.Lerp(startVol, 0, (i - 0.75f) * 4);
            }
            yield return null;
        }

        Destroy(gameObject);
    }
}
