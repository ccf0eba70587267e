// Stand-in for the SteamVR plugin's controller input and the Vive hardware behind it: each tracked
// device (0 the headset, then the controllers) holds the pose, velocity, tracking and button state
// that whoever plays the hardware (the example's controller script) sets. A haptic pulse prints a
// line naming the device and its length.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class SteamVR_Controller
{
    public enum Button
    {
        Trigger,
        Touchpad
    }

    public class Device
    {
        public readonly int index;

        public Vector3 position;
        public Quaternion rotation = Quaternion.identity;
        public Vector3 velocity;
        public bool hasTracking;
        public bool triggerTouched, triggerPressed, touchpadTouched, touchpadPressed;
        public Vector2 touchpadAxis;

        public Device(int index) { this.index = index; }

        public bool GetTouch(Button button) { return button == Button.Trigger ? triggerTouched : touchpadTouched; }

        public bool GetPress(Button button) { return button == Button.Trigger ? triggerPressed : touchpadPressed; }

        /// <summary>The touchpad's position, -1 to 1 on each axis.</summary>
        public Vector2 GetAxis() { return touchpadAxis; }

        public void TriggerHapticPulse(ushort durationMicroSec)
        {
            Console.WriteLine("Haptic pulse on device " + index + ": " + durationMicroSec + " us");
        }
    }

    static readonly Dictionary<int, Device> devices = new Dictionary<int, Device>();

    public static Device Input(int deviceIndex)
    {
        if (!devices.ContainsKey(deviceIndex)) devices[deviceIndex] = new Device(deviceIndex);
        return devices[deviceIndex];
    }

    /// <summary>Not the plugin's: the hardware switched off and on, every device back to rest.</summary>
    public static void Reset() { devices.Clear(); }
}

/// <summary>A tracked object in the scene; nothing reads it, TestLatency only holds one.</summary>
public class SteamVR_TrackedObject : MonoBehaviour
{
}
