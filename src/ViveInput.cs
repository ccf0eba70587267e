using UnityEngine;

/// <summary>
/// Reads the headset and both controllers from SteamVR once a frame. It must run before every other
/// script, so that all of them see the same states in a frame.
/// </summary>
public class ViveInput : MonoBehaviour
{
    /// <summary>
    /// SteamVR's device indices: the headset is always 0, the controllers follow it.
    /// </summary>
    public int leftIndex = 1;
    public int rightIndex = 2;

    public static ControllerState HMD;
    public static ControllerState Left;
    public static ControllerState Right;

    // A scene starts with every button at rest.
    void Start()
    {
        HMD = new ControllerState();
        Left = new ControllerState();
        Right = new ControllerState();
    }

    void Update()
    {
        HMD.Read(SteamVR_Controller.Input(0));
        Left.Read(SteamVR_Controller.Input(leftIndex));
        Right.Read(SteamVR_Controller.Input(rightIndex));
    }

    public static void SendVibrationLeft(int microseconds)
    {
        Left.Vibrate(microseconds);
    }

    public static void SendVibrationRight(int microseconds)
    {
        Right.Vibrate(microseconds);
    }
}
