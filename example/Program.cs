using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Plays Unity's part: builds the scene, then runs frames 1/90 s apart while the controller script
/// plays the headset and the controllers (README has the script's words).
/// </summary>
public static class Session
{
    public const float FrameTime = 1f / 90;

    // The devices ViveInput reads the hands from.
    const int LeftDevice = 1;
    const int RightDevice = 2;

    public static void Main(string[] args)
    {
        Scene.Build();
        foreach (string line in File.ReadLines(args[0]))
        {
            Run(line);
        }
    }

    /// <summary>
    /// One line: what it sets stays set until a later line changes it; then it runs its frames.
    /// </summary>
    public static void Run(string line)
    {
        // Text from the first '#' on is dropped, and the null separator splits on any run of
        // whitespace.
        string[] words = line.Split('#')[0].Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return;

        // The hand must be picked with left or right earlier on the same line, or pos, rot, vel
        // and the button words throw on a null hand.
        SteamVR_Controller.Device hand = null;
        int frames = 1;
        bool dump = false;
        for (int i = 0; i < words.Length; i++)
        {
            switch (words[i])
            {
                case "hmd": SteamVR_Controller.Input(0).position = Vector(words, ref i); break;
                case "left": hand = SteamVR_Controller.Input(LeftDevice); break;
                case "right": hand = SteamVR_Controller.Input(RightDevice); break;
                case "pos": hand.position = Vector(words, ref i); break;
                case "rot": Vector3 e = Vector(words, ref i); hand.rotation = Quaternion.Euler(e.x, e.y, e.z); break;
                case "vel": hand.velocity = Vector(words, ref i); break;
                case "tracked": hand.hasTracking = true; break;
                case "untracked": hand.hasTracking = false; break;
                // The word touch sets touched only, press sets both, and any other word clears
                // both.
                case "trigger": Button(words[++i], out hand.triggerTouched, out hand.triggerPressed); break;
                case "pad": Button(words[++i], out hand.touchpadTouched, out hand.touchpadPressed); break;
                case "axis": hand.touchpadAxis = new Vector2(Number(words[++i]), Number(words[++i])); break;
                case "key": Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), words[++i])); break;
                case "frames": frames = int.Parse(words[++i]); break;
                case "call": Call(words[++i], int.Parse(words[++i])); break;
                case "dump": dump = true; break;
                default: throw new FormatException("Unknown word '" + words[i] + "' in: " + line);
            }
        }

        for (int f = 0; f < frames; f++)
        {
            PlayerLoop.RunFrame(FrameTime);
            if (Graphics.Drawn.Count > 0)
            {
                Console.WriteLine("Frame " + PlayerLoop.frameCount + " at " + Time.time.ToString("F3", CultureInfo.InvariantCulture) + " s drew meshes of "
                                  + string.Join(", ", Graphics.Drawn.Select(m => m.vertices.Length)) + " vertices");
            }
        }
        if (dump) Dump();
    }

    static float Number(string word)
    {
        return float.Parse(word, CultureInfo.InvariantCulture);
    }

    static Vector3 Vector(string[] words, ref int i)
    {
        // Leaves i on the third number, so the loop's i++ moves past the vector: for "hmd 0 1.6 0"
        // with i at 0, i becomes 3 and words 1 to 3 are read.
        i += 3;
        return new Vector3(Number(words[i - 2]), Number(words[i - 1]), Number(words[i]));
    }

    static void Button(string state, out bool touched, out bool pressed)
    {
        touched = state == "touch" || state == "press";
        pressed = state == "press";
    }

    /// <summary>
    /// Calls Object.Method with an int, as a UI event wired in the inspector would.
    /// </summary>
    static void Call(string target, int value)
    {
        string[] parts = target.Split('.');
        // Picks the first active script whose object has the name before the dot and whose type
        // has a public method named after it; First throws if none matches.
        MonoBehaviour script = UnityEngine.Object.FindObjectsOfType<MonoBehaviour>().First(s => s.name == parts[0] && s.GetType().GetMethod(parts[1]) != null);
        // DoNotWrapExceptions lets an exception from the method surface as itself rather than
        // inside a TargetInvocationException.
        script.GetType().GetMethod(parts[1]).Invoke(script, BindingFlags.DoNotWrapExceptions, null, new object[] { value }, null);
    }

    static void Dump()
    {
        foreach (GameObject g in PlayerLoop.Scene)
        {
            Transform t = g.transform;
            string line = g.name + (g.activeSelf ? "" : " (inactive)") + " at " + t.position + " turned " + t.rotation + " scaled " + t.localScale;
            AudioSource source = g.GetComponent<AudioSource>();
            if (source != null)
                line += ", sound " + (source.clip == null ? "none" : source.clip.name) + (source.isPlaying ? " playing" : " stopped") + " at volume " + source.volume;
            UnityEngine.UI.Text text = g.GetComponent<UnityEngine.UI.Text>();
            if (text != null)
                line += ", text \"" + text.text + "\"";
            ReflectionProbe probe = g.GetComponent<ReflectionProbe>();
            if (probe != null)
                line += ", probe centre " + probe.center;
            Console.WriteLine(line);
        }
    }
}
