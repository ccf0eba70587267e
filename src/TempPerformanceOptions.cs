/*
 * On the R key, sets the music to pentatonic piano, stops the drums through the DrumMaster object
 * (index 2 is its stop case) and restores each brush's colour gradient from the wheel.
 */
using UnityEngine;

public class TempPerformanceOptions : MonoBehaviour {

    public Bradezo.UI_Wheel lw;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	    if (Input.GetKeyDown (KeyCode.R)) {
            Bradezo.Options.Music.scale = Bradezo.Scale.Pentatonic;
            Bradezo.Options.Music.instrument = Bradezo.Instrument.Piano;
            GameObject.Find ("DrumMaster").GetComponent<DrumMaster>().PlayDrumTrack (2);
            Bradezo.Options.LeftBrush.colorOverLifetime = lw.gradient0;
            Bradezo.Options.RightBrush.colorOverLifetime = lw.gradient4;
        }
	}
}
