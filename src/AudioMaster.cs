/*
 * Spawns one note object per call. A clip ID of 0 picks the piano prefab and the hard clip, and
 * any other ID picks the synth prefab and the soft clip. usePiano chooses between the piano and
 * synth clips.
 */
using UnityEngine;

public class AudioMaster : MonoBehaviour {
    public AudioClip hardPiano;
    public AudioClip softPiano;
    public AudioClip hardSynth;
    public AudioClip softSynth;

    public Object pianoPrefab;
    public Object synthPrefab;

    public bool usePiano = true;

    public float lengthBetween = 4;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    public void PlayClip(int clipID, int pitch, float volume, float pan, Vector3 position) {
        GameObject inst = Instantiate(clipID == 0 ? pianoPrefab : synthPrefab) as GameObject;
        inst.name = "Note_" + pitch;
        inst.transform.parent = transform;
        inst.transform.position = position;

        // Pitch becomes a start offset of 4 seconds per step into the clip, so pitch 48 starts
        // playback 192 seconds in.
        inst.GetComponent<AudioNote>().Play((usePiano ? (clipID == 0 ? hardPiano : softPiano) : 
                                                         (clipID == 0 ? hardSynth : softSynth)), 
                                             3.9f, volume, pan, 4f * pitch);
    }
}
