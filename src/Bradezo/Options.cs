/*
 * Holds global option sets in static fields, plus a per-point snapshot. The snapshot picks the
 * left or right hand's brush options and takes the shared physics and music options.
 */
using UnityEngine;

namespace Bradezo
{
    public class Options
    {
        public static BrushOptions LeftBrush;
        public static BrushOptions RightBrush;

        public static PhysicsOptions Physics;

        public static MusicOptions Music;

        public static GraphicsOptions Graphics;

        public static AudioOptions Audio;

        public static ControlOptions Control;

        public static MiscOptions Misc;
    }

    public class OptionsSnapshot
    {
        public BrushOptions Brush;
        public PhysicsOptions Physics;
        public MusicOptions Music;

        /// <summary>
        /// Any hand value other than Left takes the right brush options.
        /// </summary>
        public OptionsSnapshot(Hand hand)
        {
            Brush = (hand == Hand.Left) ? Options.LeftBrush : Options.RightBrush;
            Physics = Options.Physics;
            Music = Options.Music;
        }
    }
}
