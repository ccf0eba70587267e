/*
 * Logs the real time since startup when the right trigger is first touched and when it is first
 * pressed, so the gap between them can be read.
 */
using UnityEngine;

using Bradezo;

public class TestLatency : MonoBehaviour
{

    public SteamVR_TrackedObject Left;

    void Start()
    {

    }



    // Update is called once per frame
    void Update()
    {
        if (ViveInput.Right.Buttons.Trigger.Equals(ButtonState.TouchDown))
        {
            Debug.Log("Touch down at " + Time.realtimeSinceStartup);
        }
        if (ViveInput.Right.Buttons.Trigger.Equals(ButtonState.PressDown))
        {
            Debug.Log("Press down at " + Time.realtimeSinceStartup);
        }
    }
}
