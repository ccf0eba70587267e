using System;
using UnityEngine;

namespace Bradezo
{
    public enum Hand
    {
        Left,
        Right
    }

    public enum Scale
    {
        Pentatonic,
        Lydian,
        Ionian,
        Mixolydian,
        Dorian,
        Aeolian,
        Phrygian,
        Locrian,
        Chromatic
    }

    /// <summary>
    /// In the order of Music's prefab slots 0 to 3.
    /// </summary>
    public enum Instrument
    {
        Piano,
        Guitar,
        SynthA,
        SynthB
    }

    /// <summary>
    /// Hidden comes first, so a new wheel starts hidden.
    /// </summary>
    public enum WheelPos
    {
        Hidden,
        Main,
        Gradient
    }

    /// <summary>
    /// A colour key over a point's lifetime; time runs 0 to 1.
    /// </summary>
    [Serializable]
    public struct ColorGrad
    {
        public Color color;
        public float time;
    }

    /// <summary>
    /// A size key over a point's lifetime; time runs 0 to 1.
    /// </summary>
    [Serializable]
    public struct FloatGrad
    {
        public float value;
        public float time;
    }

    // The options are value types, so a snapshot holds a copy that later changes don't reach.
    [Serializable]
    public struct BrushOptions
    {
        public ColorGrad[] colorOverLifetime;
        public FloatGrad[] sizeOverLifetime;
        /// <summary>
        /// Seconds.
        /// </summary>
        public float lifetime;
    }

    [Serializable]
    public struct PhysicsOptions
    {
        public float inheritVelocity;
        public Vector3 gravity;
        public float dampening;
    }

    [Serializable]
    public struct MusicOptions
    {
        public Scale scale;
        public Instrument instrument;
    }

    [Serializable]
    public struct GraphicsOptions
    {
    }

    [Serializable]
    public struct AudioOptions
    {
    }

    [Serializable]
    public struct ControlOptions
    {
    }

    [Serializable]
    public struct MiscOptions
    {
    }

    public class StrokePoint
    {
        public Vector3 position;
        public Quaternion rotation;
        public Vector3 velocity;
        public float time;
        public float rawTime;
        public OptionsSnapshot options;
    }
}
