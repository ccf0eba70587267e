/*
 * Switches one AudioSource between drum clips with a fade. PlayDrumTrack maps an index to an
 * action, and the SwapClips coroutine fades out whatever is playing, swaps in the new clip and
 * fades it back in.
 */
using UnityEngine;
using System.Collections;

public class DrumMaster : MonoBehaviour {

    public AudioClip minimalClip;
    public AudioClip dubstepClip;
    public AudioClip kicksClip;

    AudioSource mySource;
    /// <summary>
    /// Seconds for each fade. The volume moves by deltaTime/fadeTime every frame.
    /// </summary>
    [Range(0f, 1f)]
    public float fadeTime = 0.3f;

    // Use this for initialization
    void Start () {
	    mySource = GetComponent<AudioSource>();
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void PlayDrumTrack (int index) {

        Debug.Log ("Playing Drum Track " + index);

        // Index 2 stops playback at once, with no fade. Indices outside 0 to 3 do nothing.
        switch (index) {
            case 0:
                StartCoroutine (SwapClips(minimalClip));
                break;
            case 1:
                StartCoroutine (SwapClips(dubstepClip));
                break;
            case 2:
                mySource.Stop();
                break;
            case 3:
                StartCoroutine(SwapClips(kicksClip));
                break;
        }
    }

    IEnumerator SwapClips (AudioClip newClip) {
        if (mySource.isPlaying) {
            // The fade-out runs only if something is playing. At 60 frames per second with
            // fadeTime 0.3, each step is about 0.056, so the fade takes about 18 frames.
            for (float f = 1f; f > 0f; f -= Time.deltaTime / fadeTime) {
                mySource.volume = f;
                yield return null;
            }
        }
        // The loops stop one step short of their target, so the volume is set to exactly 0 before
        // the swap and exactly 1 at the end.
        mySource.volume = 0f;
        mySource.clip = newClip;
        mySource.Play();
        for (float f = 0f; f < 1f; f += Time.deltaTime / fadeTime) {
            mySource.volume = f;
            yield return null;
        }
        mySource.volume = 1f;
    }
}
