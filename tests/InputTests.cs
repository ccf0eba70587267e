/*
 * Drives the scene through SceneTest.Run lines and reads what ViveInput reports afterwards: the
 * right trigger's ButtonState over a sequence of frames, and a left vibration printed as a haptic
 * pulse on device 1.
 */
using System.Collections.Generic;
using Xunit;

public class InputTests : SceneTest
{
    [Fact]
    public void TriggerStateFollowsTouchAndPressFrameByFrame()
    {
        var seen = new List<ButtonState>();
        foreach (string trigger in new[] { "touch", "touch", "press", "press", "touch", "touch", "none" })
        {
            Run("right trigger " + trigger);
            seen.Add(ViveInput.Right.Buttons.Trigger);
        }
        // A first touch gives TouchDown and a held one Touched; going from press back to touch
        // gives PressUp before Touched.
        Assert.Equal(new[] { ButtonState.TouchDown, ButtonState.Touched, ButtonState.PressDown, ButtonState.Pressed,
                             ButtonState.PressUp, ButtonState.Touched, ButtonState.Inactive }, seen);
    }

    [Fact]
    public void VibrationReachesTheControllerDevice()
    {
        Run("left tracked");
        ViveInput.SendVibrationLeft(500);
        Assert.Contains("Haptic pulse on device 1: 500 us", Run("frames 0"));
    }
}
