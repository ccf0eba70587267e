// Stand-in for the Unity engine (UnityEngine): the player loop that runs the scene one frame at a
// time, with Time, the keyboard (Input) and Debug.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Not Unity API: the engine's frame, in Unity's order. Each active script's Start once before its
    /// first Update, then every Update, then every coroutine started before this frame resumes, then
    /// the Destroys of the frame happen.
    /// </summary>
    public static class PlayerLoop
    {
        internal class Coroutine
        {
            public readonly MonoBehaviour owner;
            public readonly IEnumerator routine;
            public readonly int frame = frameCount;

            public Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; this.routine = routine; }
        }

        internal static readonly List<GameObject> scene = new List<GameObject>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();

        public static int frameCount { get; private set; }

        /// <summary>The scene's objects, active or not, in the order they were made.</summary>
        public static IReadOnlyList<GameObject> Scene { get { return scene; } }

        /// <summary>Empties the scene and sets the clock back to zero.</summary>
        public static void Reset()
        {
            scene.Clear();
            destroyQueue.Clear();
            coroutines.Clear();
            frameCount = 0;
            Time.time = 0;
        }

        public static void RunFrame(float deltaTime)
        {
            if (frameCount > 0) Time.time += deltaTime;
            Time.deltaTime = deltaTime;
            Graphics.drawn.Clear();

            List<MonoBehaviour> scripts = scene.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();
            foreach (MonoBehaviour script in scripts.Where(s => !s.started))
            {
                script.started = true;
                Call(script, "Start");
            }
            foreach (MonoBehaviour script in scripts)
            {
                Call(script, "Update");
            }

            foreach (Coroutine c in coroutines.Where(c => c.frame < frameCount).ToList())
            {
                if (c.owner.gameObject.destroyed || !c.routine.MoveNext()) coroutines.Remove(c);
            }

            foreach (Object obj in destroyQueue.ToList())
            {
                GameObject g = obj as GameObject;
                Component c = obj as Component;
                if (g != null)
                {
                    g.destroyed = true;
                    scene.Remove(g);
                }
                else if (c != null)
                {
                    c.gameObject.components.Remove(c);
                }
            }
            destroyQueue.Clear();
            Input.keysDown.Clear();
            frameCount++;
        }

        static void Call(MonoBehaviour script, string method)
        {
            MethodInfo m = script.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes);
            if (m != null) m.Invoke(script, BindingFlags.DoNotWrapExceptions, null, null, null);
        }
    }

    public static class Time
    {
        /// <summary>Seconds at the start of this frame.</summary>
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        /// <summary>The stand-in has no other clock than its frames, so this is the same as time.</summary>
        public static float realtimeSinceStartup { get { return time; } }
    }

    public enum KeyCode
    {
        O,
        R
    }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();

        /// <summary>Not Unity API: the keyboard's side, a key pressed during the next frame.</summary>
        public static void PressKey(KeyCode key) { keysDown.Add(key); }

        public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }

        public static void LogError(object message) { Console.WriteLine("ERROR " + message); }

        /// <summary>Debug lines are drawn in the editor only; the stand-in has no view to draw them in.</summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
    }
}
