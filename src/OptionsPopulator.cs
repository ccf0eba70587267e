/*
 * Copies option objects assigned in the inspector into the static Bradezo.Options holders at
 * Start, making them reachable through Bradezo.Options. It then replaces both brushes' colour
 * gradients with gradients taken from the wheel.
 */
using UnityEngine;

public class OptionsPopulator : MonoBehaviour {

    public Bradezo.BrushOptions LeftBrush;
    public Bradezo.BrushOptions RightBrush;
    public Bradezo.PhysicsOptions Physics;
    public Bradezo.MusicOptions Music;
    public Bradezo.GraphicsOptions Graphics;
    public Bradezo.AudioOptions Audio;
    public Bradezo.ControlOptions Control;
    public Bradezo.MiscOptions Misc;

    public Bradezo.UI_Wheel lw;

	// Use this for initialization
	void Start () {
        Bradezo.Options.LeftBrush = LeftBrush;
        Bradezo.Options.RightBrush = RightBrush;
        // These lines write through Options.LeftBrush and Options.RightBrush, so they must come
        // after the two assignments above.
        Bradezo.Options.LeftBrush.colorOverLifetime = lw.gradient0;
        Bradezo.Options.RightBrush.colorOverLifetime = lw.gradient4;
        Bradezo.Options.Physics = Physics;
        Bradezo.Options.Music = Music;
        Bradezo.Options.Graphics = Graphics;
        Bradezo.Options.Audio = Audio;
        Bradezo.Options.Control = Control;
        Bradezo.Options.Misc = Misc;
    }
}
