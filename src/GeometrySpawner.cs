/*
 * Turns the two tracked controllers into ribbons of geometry and music. When a trigger goes down
 * and that hand has no set yet, Update spawns ShaderModular objects coloured from the hand's
 * colour array. It feeds them the controller position whenever the controller moves past a
 * threshold, and stops once the trigger state is anything but Pressed. While drawing, height picks
 * a note from notes and depth picks one from bassNotes. Each note is played only when it changes
 * or a stroke begins. SetScale rebuilds both tables for one of four interval patterns.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GeometrySpawner : MonoBehaviour
{
    public AudioMaster Audio;

    [Range(0f, 1f)]
    public float inheritVelocity = 0.1f;
    public float lifetime = 5f;
    /// <summary>
    /// Minimum move, in world units, before a new point is sent.
    /// </summary>
    public float thresholdDistance = 0.01f;

    ShaderModular[] Left;
    ShaderModular[] Right;

    private int leftIndex = -1;
    private int rightIndex = -1;

    public int RightCount = 1;
    public int LeftCount = 1;

    public UnityEngine.Object prefab;

    public Vector3 gravity;

    Vector3 lastLeftPos;
    Vector3 lastRightPos;

    float lastLeftTime;
    float lastRightTime;

    /// <summary>
    /// The height range that maps onto the melody notes. Heights outside it clamp to the ends,
    /// because InverseLerp clamps.
    /// </summary>
    float minHeight = 0f; //floor of our world
    float maxHeight = 3f; //height of our world

    /// <summary>
    /// The depth (z) range that maps onto the bass notes, clamped the same way.
    /// </summary>
    float minDepth = -2f;
    float maxDepth = 2;

    int[] pentatonic;
    public int octaves = 5;
    public int bassOctaves = 5;
    int[] notes;
    int[] bassNotes;

    /// <summary>
    /// -1 means no note has been played yet. Until then, each frame adds a point whatever the
    /// distance moved.
    /// </summary>
    int lastRightNote = -1;
    int lastRightBassNote = -1;
    int lastLeftNote = -1;
    int lastLeftBassNote = -1;

    /// <summary>
    /// Set when a stroke starts, so its first frame plays both notes even if they match the
    /// previous ones.
    /// </summary>
    bool forceNoteLeft = false;
    bool forceBassLeft = false;
    bool forceNoteRight = false;
    bool forceBassRight = false;

    public ReflectionProbe probe;

    public Color[] leftCols;
    public bool leftRainbow;

    public Color[] rightCols;
    public bool rightRainbow;

    int scale = 3;
    int[][] scales;

    // Use this for initialization
    void Start()
    {
        // Each pattern gives semitone offsets within one octave, and BuildScales repeats it upward
        // for several octaves.
        scales = new int[4][];
        scales[0] = new int[] { 0, 2, 4, 5, 7, 9, 11 };
        scales[1] = new int[] { 0, 2, 3, 5, 7, 8, 10 };
        scales[2] = new int[] { 0, 2, 3, 5, 7, 9, 10 };
        scales[3] = new int[] { 0, 2, 5, 7, 9 };

        StartCoroutine(LookForControllers(0));
        StartCoroutine(LookForControllers(1));
        SetScale(scale);
    }

    public void SetScale(int newScale) {
        scale = newScale;
        BuildScales();
    }

    void BuildScales() {
        int minNote = 48;

        notes = new int[scales[scale].Length * octaves];
        for (int i = 0; i < notes.Length; i++) {
            // Entry i is 48, plus the (i mod length)-th interval, plus 12 per full pattern. With
            // the five-note pattern, i = 7 gives 48 + 5 + 12 = 65.
            notes[i] = minNote + scales[scale][i % scales[scale].Length] + Mathf.FloorToInt((float)i / scales[scale].Length) * 12;
        }

        minNote = 48;

        bassNotes = new int[scales[scale].Length * bassOctaves];
        for (int i = 0; i < bassNotes.Length; i++) {
            bassNotes[i] = minNote + scales[scale][i % scales[scale].Length] + Mathf.FloorToInt((float)i / scales[scale].Length) * 12;
        }
    }

    /// <summary>
    /// Waits frame by frame until that hand's controller is tracked, then ends.
    /// </summary>
    IEnumerator LookForControllers(int index) {
        if (index == 0) {
            while (!ViveInput.Left.IsTracked) {
                yield return null;
            }
        } else {
            while (!ViveInput.Right.IsTracked) {
                yield return null;
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Moves the reflection probe with the headset. The centre offset keeps the capture box
        // fixed around world point (0, 2, 0).
        probe.transform.position = ViveInput.HMD.Position;
        probe.center = new Vector3(0, 2, 0) - ViveInput.HMD.Position;

        if (ViveInput.Right.Buttons.Trigger.Equals(ButtonState.PressDown) && Right == null)
        {
            Right = new ShaderModular[RightCount];
            for (int i = 0; i < Right.Length; i++)
            {
                GameObject inst = (Instantiate(prefab) as GameObject);
                Right[i] = inst.GetComponent<ShaderModular>();
                // rightCols needs at least three entries, used as the start, peak and end colours.
                Right[i].startCol = rightCols[0];
                Right[i].maxCol = rightCols[1];
                Right[i].endCol = rightCols[2];
                Right[i].rainbow = rightRainbow;
                Right[i].gravity = gravity;
                Right[i].lifetime = lifetime;
            }
            forceNoteRight = true;
            forceBassRight = true;
        }
        else if (!ViveInput.Right.Buttons.Trigger.Equals(ButtonState.Pressed) && Right != null)
        {
            Right = null;
        }

        if (ViveInput.Left.Buttons.Trigger.Equals(ButtonState.PressDown) && Left == null)
        {
            Left = new ShaderModular[LeftCount];
            for (int i = 0; i < Left.Length; i++)
            {
                GameObject inst = (Instantiate(prefab) as GameObject);
                Left[i] = inst.GetComponent<ShaderModular>();
                Left[i].startCol = leftCols[0];
                Left[i].maxCol = leftCols[1];
                Left[i].endCol = leftCols[2];
                Left[i].rainbow = leftRainbow;
                Left[i].gravity = gravity;
                Left[i].lifetime = lifetime;
            }
            forceNoteLeft = true;
            forceBassLeft = true;
        }
        else if (!ViveInput.Left.Buttons.Trigger.Equals(ButtonState.Pressed) && Left != null)
        {
            Left = null;
        }

        if (Right != null)
        {
            if ((lastRightPos - ViveInput.Right.Position).magnitude > thresholdDistance || lastRightNote == -1)
            {
                for (int i = 0; i < Right.Length; i++)
                {
                    Right[i].AddPoint(ViveInput.Right.Position, ViveInput.Right.Up, ViveInput.Right.Velocity, inheritVelocity);
                }
                lastRightPos = ViveInput.Right.Position;
                lastRightTime = Time.time;
            }

            // Height picks the melody note. The clamped 0..1 height is scaled to 0..notes.Length
            // and rounded, and Min stops the top from indexing past the end. With 25 notes, y =
            // 1.2 gives index 10, and y = 3 gives 25, clamped to 24.
            int newNote = notes[Mathf.Min(Mathf.RoundToInt(Mathf.Lerp(0, notes.Length, Mathf.InverseLerp(minHeight, maxHeight, ViveInput.Right.Position.y))), notes.Length - 1)];

            if (newNote != lastRightNote || forceNoteRight)
            {
                ViveInput.SendVibrationRight(1000);

                Audio.PlayClip(0, newNote, 1, 0, ViveInput.Right.Position);
                int depthStep = Mathf.RoundToInt(Mathf.Lerp(0, notes.Length, Mathf.InverseLerp(minDepth, maxDepth, ViveInput.Right.Position.z)));
                int heightStep = Mathf.RoundToInt(Mathf.Lerp(0, notes.Length, Mathf.InverseLerp(minHeight, maxHeight, ViveInput.Right.Position.y)));

                float depthInterval = (maxDepth - minDepth) * (1.0f / bassNotes.Length);
                float heightInterval = (maxHeight - minHeight) * (1.0f / notes.Length);

                float rightTrigDepth = minDepth + (depthStep * depthInterval);
                float rightTrigHeight = minHeight + (heightStep * heightInterval);

                lastRightNote = newNote;
                forceNoteRight = false;
            }

            // Depth picks the bass note, but truncates instead of rounding. With 25 bass notes, z
            // = 0 maps to 12.5, which becomes index 12.
            int newBassNote = bassNotes[Mathf.Min((int)Mathf.Lerp(0, bassNotes.Length, Mathf.InverseLerp(minDepth, maxDepth, ViveInput.Right.Position.z)), bassNotes.Length - 1)];

            if (newBassNote != lastRightBassNote || forceBassRight)
            {
                // Clip ID 1 takes AudioMaster's synth prefab and soft clip.
                Audio.PlayClip(1, newBassNote, 1, 0, ViveInput.Right.Position);
                lastRightBassNote = newBassNote;
                forceBassRight = false;
            }
        }

        if (Left != null)
        {
            if ((lastLeftPos - ViveInput.Left.Position).magnitude > thresholdDistance || lastLeftNote == -1)
            {
                for (int i = 0; i < Left.Length; i++)
                {
                    Left[i].AddPoint(ViveInput.Left.Position, ViveInput.Left.Up, ViveInput.Left.Velocity, inheritVelocity);
                }
                lastLeftPos = ViveInput.Left.Position;
                lastLeftTime = Time.time;
            }

            // Rounds to nearest like the right hand, so the same height gives the same note.
            int newNote = notes[Mathf.Min(Mathf.RoundToInt(Mathf.Lerp(0, notes.Length, Mathf.InverseLerp(minHeight, maxHeight, ViveInput.Left.Position.y))), notes.Length - 1)];

            if (newNote != lastLeftNote || forceNoteLeft)
            {
                ViveInput.SendVibrationLeft(1000);
                Audio.PlayClip(0, newNote, 1, 0, ViveInput.Left.Position);
                lastLeftNote = newNote;
                forceNoteLeft = false;
            }

            // Uses the same truncating depth lookup as the right hand.
            int newBassNote = bassNotes[Mathf.Min((int)Mathf.Lerp(0, bassNotes.Length, Mathf.InverseLerp(minDepth, maxDepth, ViveInput.Left.Position.z)), bassNotes.Length - 1)];

            if (newBassNote != lastLeftBassNote || forceBassLeft)
            {
                Audio.PlayClip(1, newBassNote, 1, 0, ViveInput.Left.Position);
                lastLeftBassNote = newBassNote;
                forceBassLeft = false;
            }


        }
    }
}
