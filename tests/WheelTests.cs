using Bradezo;
using UnityEngine;
using Xunit;

public class WheelTests : SceneTest
{
    [Fact]
    public void LeftWheelHighlightsTheTouchAndOpensAndClosesOnPress()
    {
        UI_Wheel wheel = Find<UI_Wheel>("LeftWheel");

        // The top of the pad is four-way segment 0: one pulse, and none while the touch stays in it.
        Assert.Contains("Haptic pulse on device 1", Run("left tracked pos -0.3 1 0.2 rot 0 90 0 pad touch axis 0 1"));
        Assert.True(wheel.fourSelector.activeSelf && !wheel.centerSelector.activeSelf);
        Assert.Equal(Quaternion.Euler(90, 0, 0), wheel.fourSelector.transform.localRotation);
        Assert.DoesNotContain("Haptic", Run("left axis 0.1 0.9"));

        Assert.Contains("Haptic", Run("left axis 0 0"));
        Assert.True(wheel.centerSelector.activeSelf && !wheel.fourSelector.activeSelf);
        Assert.Contains("Haptic", Run("left axis 0 -1"));
        Assert.Equal(Quaternion.Euler(90, 180, 0), wheel.fourSelector.transform.localRotation);

        Run("left pad none");
        Assert.False(wheel.centerSelector.activeSelf || wheel.fourSelector.activeSelf || wheel.sixSelector.activeSelf);
        // Turned 90° about y, the controller's offset (0, 0.05, -0.02) points to -x.
        Near(new Vector3(-0.32f, 1.05f, 0.2f), wheel.transform.position);

        // A press opens the wheel: it grows along the cubic curve over lerpTime 0.3 s (27 frames).
        Run("left pad press");
        Run("left pad touch frames 9");
        Assert.Equal(0.1f * Bradezo.Math.LerpCubic(9f / 27), wheel.transform.localScale.x, 4);
        Run("frames 20");
        Assert.Equal(WheelPos.Main, wheel.myPos);
        Assert.Equal(0.1f, wheel.transform.localScale.x);

        // Pressed again, it closes to nothing.
        Run("left pad press");
        Run("left pad none frames 30");
        Assert.Equal(WheelPos.Hidden, wheel.myPos);
        Assert.Equal(0, wheel.transform.localScale.x);

        // On the gradient menu the six-way selector takes over.
        wheel.myPos = WheelPos.Gradient;
        Run("left pad touch axis 0 1");
        Assert.True(wheel.sixSelector.activeSelf && !wheel.fourSelector.activeSelf);
    }

    [Fact]
    public void LerpCubicEasesThroughItsEndsAndMiddle()
    {
        Assert.Equal(0, Bradezo.Math.LerpCubic(0));
        Assert.Equal(0.5f, Bradezo.Math.LerpCubic(0.5f));
        Assert.Equal(1, Bradezo.Math.LerpCubic(1));
    }
}
