using UnityEngine;

/// <summary>
/// A button in this frame, worked out from its touch and press in this frame and the one before.
/// </summary>
public enum ButtonState
{
    Inactive,
    TouchDown,
    Touched,
    PressDown,
    Pressed,
    PressUp
}

public class ControllerButtons
{
    public ButtonState Trigger;
    public ButtonState TouchpadButton;
}

/// <summary>
/// One tracked device as ViveInput read it this frame.
/// </summary>
public class ControllerState
{
    public Vector3 Position;
    public Quaternion Rotation = Quaternion.identity;
    public Vector3 Up;
    public Vector3 Velocity;
    public bool IsTracked;
    public Vector2 TouchpadAxis;
    public ControllerButtons Buttons = new ControllerButtons();

    SteamVR_Controller.Device device;

    bool triggerTouched, triggerPressed;
    bool touchpadTouched, touchpadPressed;

    public void Read(SteamVR_Controller.Device input)
    {
        device = input;
        Position = input.position;
        Rotation = input.rotation;
        Up = Rotation * Vector3.up;
        Velocity = input.velocity;
        IsTracked = input.hasTracking;
        TouchpadAxis = input.GetAxis();

        Buttons.Trigger = Next(ref triggerTouched, ref triggerPressed, input.GetTouch(SteamVR_Controller.Button.Trigger), input.GetPress(SteamVR_Controller.Button.Trigger));
        Buttons.TouchpadButton = Next(ref touchpadTouched, ref touchpadPressed, input.GetTouch(SteamVR_Controller.Button.Touchpad), input.GetPress(SteamVR_Controller.Button.Touchpad));
    }

    /// <summary>
    /// A press outranks a touch: PressDown, Pressed and PressUp frame a press, TouchDown and Touched a
    /// touch without one.
    /// </summary>
    static ButtonState Next(ref bool wasTouched, ref bool wasPressed, bool touched, bool pressed)
    {
        ButtonState state;
        if (pressed)
            state = wasPressed ? ButtonState.Pressed : ButtonState.PressDown;
        else if (wasPressed)
            state = ButtonState.PressUp;
        else if (touched)
            state = wasTouched ? ButtonState.Touched : ButtonState.TouchDown;
        else
            state = ButtonState.Inactive;

        wasTouched = touched;
        wasPressed = pressed;
        return state;
    }

    /// <summary>
    /// A haptic pulse of that many microseconds on the device last read.
    /// </summary>
    public void Vibrate(int microseconds)
    {
        device.TriggerHapticPulse((ushort)microseconds);
    }
}
