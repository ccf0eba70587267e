/*
 * Drives painting from the two controllers every frame. Smoothed brusher transforms follow the
 * controller poses, and a trigger press starts a Stroke and a Brush object initialised with it.
 * Each frame the trigger is held adds a point and plays a pitch for that hand. Release ends the
 * stroke, resets that hand's music and clears the reference.
 */
using UnityEngine;

public class NewTester : MonoBehaviour {

    public Material mat;

    public Bradezo.Music music;

    /// <summary>
    /// Non-null only while that hand's trigger is held, which is also what the per-frame point
    /// adding checks.
    /// </summary>
    Bradezo.Stroke leftStroke;
    Bradezo.Stroke rightStroke;

    public Transform leftBrusher;
    public Transform rightBrusher;

    Vector3 leftVelocity;
    Vector3 rightVelocity;

    /// <summary>
    /// Fraction of the remaining gap closed each frame. At 0.1, a brusher 1 unit behind its target
    /// moves 0.1, then another 0.09 on the next frame.
    /// </summary>
    [Range(0f, 1f)]
    public float positionDampen = 0.1f;
    [Range(0f, 1f)]
    public float rotationDampen = 0.1f;

    // Use this for initialization
    void Start () {
    }
	
	// Update is called once per frame
	void Update () {

        // Smoothing runs first, so points added this frame use this frame's smoothed pose.
        UpdateBrushers();

        if (ViveInput.Right.Buttons.Trigger.Equals (ButtonState.PressDown)) {
            // Each press makes a new Stroke and a new Brush GameObject. Earlier strokes are simply
            // no longer referenced here.
            rightStroke = new Bradezo.Stroke (Bradezo.Hand.Right);
            GameObject brush = new GameObject("Brush");
            Bradezo.Brush bScript = brush.AddComponent<Bradezo.Brush>();
            bScript.Initialise(rightStroke, mat);
        } else if (ViveInput.Right.Buttons.Trigger.Equals (ButtonState.PressUp)) {
            // A release can arrive without a matching press, so the stroke may be null.
            if (rightStroke != null) rightStroke.Release();
            music.ResetRight();
            rightStroke = null;
        }
        // This also runs on the press frame, so the first point is recorded in the same frame the
        // stroke starts.
        if (rightStroke != null) {
            rightStroke.AddPoint (rightBrusher.position, rightBrusher.rotation, rightVelocity);
            // Pitch uses the raw controller position, while the stroke point uses the smoothed
            // brusher.
            music.PlayPitch(ViveInput.Right.Position, false);
        }

        if (ViveInput.Left.Buttons.Trigger.Equals (ButtonState.PressDown)) {
            leftStroke = new Bradezo.Stroke (Bradezo.Hand.Left);
            GameObject brush = new GameObject("Brush");
            Bradezo.Brush bScript = brush.AddComponent<Bradezo.Brush>();
            bScript.Initialise(leftStroke, mat);
        } else if (ViveInput.Left.Buttons.Trigger.Equals (ButtonState.PressUp)) {
            if (leftStroke != null) leftStroke.Release();
            music.ResetLeft();
            leftStroke = null;
        }
        if (leftStroke != null) {
            leftStroke.AddPoint (leftBrusher.position, leftBrusher.rotation, leftVelocity);
            // The true flag marks the left hand, matching the false passed for the right.
            music.PlayPitch(ViveInput.Left.Position, true);
        }
    }

    void UpdateBrushers () {
        leftBrusher.position = Vector3.Lerp(leftBrusher.position, ViveInput.Left.Position, positionDampen);
        leftBrusher.rotation = Quaternion.Lerp(leftBrusher.rotation, ViveInput.Left.Rotation, rotationDampen);
        // Velocity is smoothed with positionDampen, the same factor as position.
        leftVelocity = Vector3.Lerp(leftVelocity, ViveInput.Left.Velocity, positionDampen);

        rightBrusher.position = Vector3.Lerp(rightBrusher.position, ViveInput.Right.Position, positionDampen);
        rightBrusher.rotation = Quaternion.Lerp(rightBrusher.rotation, ViveInput.Right.Rotation, rotationDampen);
        rightVelocity = Vector3.Lerp(rightVelocity, ViveInput.Right.Velocity, positionDampen);
    } 

}
