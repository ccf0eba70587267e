// Stand-in for the Unity engine (UnityEngine, UnityEngine.UI): the parts that stand for the
// headset's output. Sound is printed, meshes drawn in a frame are kept for the frame, particles and
// materials only keep what they are given.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        /// <summary>Not Unity API (Unity loads clips as assets): a clip with a name and a sample rate.</summary>
        public AudioClip(string name, int frequency)
        {
            this.name = name;
            this.frequency = frequency;
        }

        public int frequency { get; private set; }
    }

    /// <summary>Play and Stop each print a line, so a run shows what would be heard.</summary>
    public class AudioSource : Component
    {
        public AudioClip clip;
        public int timeSamples;
        public float volume = 1;
        public float panStereo;
        public int priority = 128;

        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
            Print("Sound on  ");
        }

        public void Stop()
        {
            isPlaying = false;
            Print("Sound off ");
        }

        void Print(string what)
        {
            Console.WriteLine(what + name + ": " + (clip == null ? "no clip" : clip.name) + " from sample " + timeSamples + ", volume " + volume);
        }
    }

    public enum MeshTopology
    {
        Lines
    }

    public class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
        public Vector4[] tangents = new Vector4[0];
        public Color[] colors = new Color[0];
        internal int[] indices;

        public void SetIndices(int[] indices, MeshTopology topology, int submesh) { this.indices = indices; }
    }

    public static class Graphics
    {
        internal static readonly List<Mesh> drawn = new List<Mesh>();

        /// <summary>Not Unity API: the meshes drawn in the current frame, as the renderer would get them.</summary>
        public static IReadOnlyList<Mesh> Drawn { get { return drawn; } }

        public static void DrawMesh(Mesh mesh, Vector3 position, Quaternion rotation, Material material, int layer)
        {
            drawn.Add(mesh);
        }
    }

    public class Material : Object
    {
        public readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();

        public void SetColor(string name, Color value) { colors[name] = value; }
    }

    public class Renderer : Component
    {
        public Material material;
    }

    /// <summary>Keeps its settings and counts what it emits; there is no renderer to show particles.</summary>
    public class ParticleSystem : Component
    {
        public struct MinMaxCurve
        {
            public float constant;

            public MinMaxCurve(float constant) { this.constant = constant; }
        }

        public class InheritVelocityModule
        {
            public MinMaxCurve curve;
        }

        public class ForceOverLifetimeModule
        {
            public MinMaxCurve x, y, z;
        }

        InheritVelocityModule inherit;
        ForceOverLifetimeModule force;

        public Color startColor;
        public int particleCount;

        public InheritVelocityModule inheritVelocity { get { return inherit ?? (inherit = new InheritVelocityModule()); } }
        public ForceOverLifetimeModule forceOverLifetime { get { return force ?? (force = new ForceOverLifetimeModule()); } }

        public void Emit(int count) { particleCount += count; }
    }

    public class ReflectionProbe : Component
    {
        public Vector3 center;
    }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text;
    }
}
