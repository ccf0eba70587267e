/*
 * Builds the scene in code. After clearing the player loop and the SteamVR devices, it creates one
 * scene object per script in the order listed and fills the fields an inspector would set. The
 * objects are wired to each other: the left wheel goes to the options and performance scripts, and
 * the audio master, trail prefab and reflection probe go to the geometry spawner. The music script
 * goes to the tester, and the tester's right brusher to the follow script. The trail and note
 * prefabs are made with GameObject.Prefab, so they stay outside the scene until a script
 * instantiates them.
 */
using Bradezo;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds in code what the Unity scene holds: every script on its object with its inspector values,
/// and the prefabs they instantiate.
/// </summary>
public static class Scene
{
    public static void Build()
    {
        PlayerLoop.Reset();
        // Clearing the devices drops every pose and button set by earlier script lines, so a
        // rebuilt scene starts with the hands at rest.
        SteamVR_Controller.Reset();

        // First, so that it reads the controllers before any other script runs.
        Add<ViveInput>("ViveInput");
        Add<Holder>("Holder");

        UI_Wheel leftWheel = Wheel("LeftWheel", true);
        Wheel("RightWheel", false);

        OptionsPopulator options = Add<OptionsPopulator>("Options");
        options.LeftBrush = Brush();
        options.RightBrush = Brush();
        options.Physics = new PhysicsOptions { inheritVelocity = 0.5f, gravity = new Vector3(0, -0.1f, 0), dampening = 0.02f };
        options.Music = new MusicOptions { scale = Scale.Pentatonic, instrument = Instrument.Piano };
        options.lw = leftWheel;

        DrumMaster drums = Add<DrumMaster>("DrumMaster");
        drums.gameObject.AddComponent<AudioSource>();
        drums.minimalClip = new AudioClip("Minimal", 44100);
        drums.dubstepClip = new AudioClip("Dubstep", 44100);
        drums.kicksClip = new AudioClip("Kicks", 44100);
        Add<TempPerformanceOptions>("TempPerformanceOptions").lw = leftWheel;

        AudioMaster audio = Add<AudioMaster>("AudioMaster");
        audio.hardPiano = new AudioClip("HardPiano", 44100);
        audio.softPiano = new AudioClip("SoftPiano", 44100);
        audio.hardSynth = new AudioClip("HardSynth", 44100);
        audio.softSynth = new AudioClip("SoftSynth", 44100);
        audio.pianoPrefab = Note("PianoNote", null, 1);
        audio.synthPrefab = Note("SynthNote", null, 1);

        ReflectionProbe probe = Add<ReflectionProbe>("ReflectionProbe");
        probe.gameObject.AddComponent<ReflectionProbeFollow>();

        // The ShaderModular sits on the trail prefab, not in the scene. Its system field points at
        // the prefab's own ParticleSystem, so Instantiate points each clone's system at the
        // clone's own copy.
        GameObject trail = GameObject.Prefab("Trail");
        ShaderModular shader = trail.AddComponent<ShaderModular>();
        shader.system = trail.AddComponent<ParticleSystem>();
        shader.mat = new Material();
        shader.boxCenter = new Vector3(0, 1.5f, 0);
        shader.boxBounds = new Vector3(2, 1.5f, 2);
        shader.startSize = 0.2f;
        shader.maxTime = 0.2f;
        shader.endSize = 0;
        shader.interpolations = 1;

        GeometrySpawner spawner = Add<GeometrySpawner>("GeometrySpawner");
        spawner.Audio = audio;
        spawner.prefab = trail;
        spawner.lifetime = 2;
        spawner.gravity = new Vector3(0, -0.5f, 0);
        spawner.leftCols = new[] { new Color(1, 0, 0), new Color(1, 1, 0), new Color(0, 0, 1) };
        spawner.rightCols = new[] { new Color(0, 1, 0), new Color(0, 1, 1), new Color(1, 0, 1) };
        spawner.probe = probe;

        PerformanceMonitor monitor = Add<PerformanceMonitor>("PerformanceMonitor");
        monitor.vertexCountText = monitor.gameObject.AddComponent<Text>();

        Music music = Add<Music>("Music");
        // Slots 0 to 3 follow the Instrument order Piano, Guitar, SynthA, SynthB; the pad in slot
        // 4 has no Instrument member.
        music.instrumentPrefabs = new Object[] {
            Note("PianoNote", new AudioClip("Piano", 44100), 0.8f),
            Note("GuitarNote", new AudioClip("Guitar", 44100), 0.8f),
            Note("SynthANote", new AudioClip("SynthA", 44100), 0.8f),
            Note("SynthBNote", new AudioClip("SynthB", 44100), 0.8f),
            Note("PadNote", new AudioClip("Pad", 44100), 0.5f) };

        NewTester tester = Add<NewTester>("NewTester");
        tester.mat = new Material();
        tester.music = music;
        tester.leftBrusher = new GameObject("LeftBrusher").transform;
        tester.rightBrusher = new GameObject("RightBrusher").transform;

        FollowTransform follow = Add<FollowTransform>("FollowTransform");
        follow.target = tester.rightBrusher;
        follow.x = true;
        follow.z = true;

        // The TestLatency object is created before the Controller (left) object, since the left
        // side of the assignment is evaluated first.
        Add<TestLatency>("TestLatency").Left = Add<SteamVR_TrackedObject>("Controller (left)");
    }

    /// <summary>
    /// The new object already holds its Transform, so T is its second component.
    /// </summary>
    static T Add<T>(string name) where T : Component
    {
        return new GameObject(name).AddComponent<T>();
    }

    static GameObject Child(UI_Wheel wheel, string name)
    {
        // The child is named after the wheel, such as LeftWheel.Main, so the children of both
        // wheels can be told apart.
        GameObject child = new GameObject(wheel.name + "." + name);
        child.transform.parent = wheel.transform;
        return child;
    }

    /// <summary>
    /// A hidden wheel: zero size, its menus switched off until the wheel opens.
    /// </summary>
    static UI_Wheel Wheel(string name, bool left)
    {
        UI_Wheel wheel = Add<UI_Wheel>(name);
        wheel.Left = left;
        wheel.wheelSize = 0.1f;
        wheel.lerpTime = 0.3f;
        // The six gradients run red, yellow, green, cyan, blue and magenta, each into the next,
        // and the last ends at white.
        wheel.gradient0 = Gradient(new Color(1, 0, 0), new Color(1, 1, 0));
        wheel.gradient1 = Gradient(new Color(1, 1, 0), new Color(0, 1, 0));
        wheel.gradient2 = Gradient(new Color(0, 1, 0), new Color(0, 1, 1));
        wheel.gradient3 = Gradient(new Color(0, 1, 1), new Color(0, 0, 1));
        wheel.gradient4 = Gradient(new Color(0, 0, 1), new Color(1, 0, 1));
        wheel.gradient5 = Gradient(new Color(1, 0, 1), new Color(1, 1, 1));

        wheel.mainWheel = Child(wheel, "Main");
        wheel.mainWheel.AddComponent<Renderer>().material = new Material();
        wheel.gradientWheel = Child(wheel, "Gradient");
        wheel.scaleWheel = Child(wheel, "Scale");
        wheel.instrumentWheel = Child(wheel, "Instrument");
        wheel.drumWheel = Child(wheel, "Drum");
        foreach (GameObject menu in new[] { wheel.mainWheel, wheel.gradientWheel, wheel.scaleWheel, wheel.instrumentWheel, wheel.drumWheel })
        {
            menu.SetActive(false);
        }
        wheel.centerSelector = Child(wheel, "CenterSelector");
        wheel.fourSelector = Child(wheel, "FourSelector");
        wheel.sixSelector = Child(wheel, "SixSelector");
        // Must come after the children are parented: the parent setter keeps world position by
        // dividing by the parent's scale, so a child added to a zero-scale wheel would get 0/0, a
        // NaN, as its local position.
        wheel.transform.localScale = Vector3.zero;
        return wheel;
    }

    static ColorGrad[] Gradient(Color start, Color end)
    {
        // Two keys: the start colour at time 0 and the end colour at time 1.
        return new[] { new ColorGrad { color = start, time = 0 }, new ColorGrad { color = end, time = 1 } };
    }

    /// <summary>
    /// Grows to its widest at half its life and closes to nothing; the colours come from the wheel.
    /// </summary>
    static BrushOptions Brush()
    {
        // With lifetime 3, the size peaks at 0.05 after 1.5 s and reaches 0 at 3 s;
        // colorOverLifetime stays null here.
        return new BrushOptions {
            sizeOverLifetime = new[] {
                new FloatGrad { value = 0.01f, time = 0 },
                new FloatGrad { value = 0.05f, time = 0.5f },
                new FloatGrad { value = 0, time = 1 } },
            lifetime = 3 };
    }

    static GameObject Note(string name, AudioClip clip, float volume)
    {
        // The note prefab carries an AudioSource with the clip, which is null for the
        // AudioMaster's two, and an AudioNote holding the volume.
        GameObject note = GameObject.Prefab(name);
        note.AddComponent<AudioSource>().clip = clip;
        note.AddComponent<AudioNote>().volume = volume;
        return note;
    }
}
