/*
 * Checks scene jobs through controller-script lines run by SceneTest: DrumMaster's track crossfade
 * and stop, the R key resetting music options and brush gradients, the reflection probe following
 * the headset, FollowTransform copying chosen axes and TestLatency's log lines. Each test starts
 * from a freshly built scene and reads printed sound lines or the scene objects' state.
 */
using Bradezo;
using UnityEngine;
using Xunit;

/// <summary>
/// The drums, the R key, the reflection probe, FollowTransform and TestLatency.
/// </summary>
public class SceneJobTests : SceneTest
{
    [Fact]
    public void DrumTracksCrossfadeAndStop()
    {
        Run("frames 1");
        AudioSource drums = Find<AudioSource>("DrumMaster");
        // Volume 0 in the sound line means the track starts silent and fades in, reaching 1 after
        // 30 frames.
        Assert.Contains("Sound on  DrumMaster: Minimal from sample 0, volume 0", Run("call DrumMaster.PlayDrumTrack 0 frames 30"));
        Assert.Equal(1, drums.volume);

        // The playing track fades out over fadeTime 0.3 s (27 frames) before the next fades in.
        Run("call DrumMaster.PlayDrumTrack 1 frames 10");
        // Ten frames into the 27-frame fade-out, the old clip is still loaded and its volume is
        // only partly lowered.
        Assert.Equal("Minimal", drums.clip.name);
        Assert.InRange(drums.volume, 0.5f, 0.9f);
        Assert.Contains("Sound on  DrumMaster: Dubstep", Run("frames 20"));
        Run("frames 30");
        Assert.Equal(1, drums.volume);

        // Track index 2 stops the drums instead of starting a clip.
        Assert.Contains("Sound off DrumMaster: Dubstep", Run("call DrumMaster.PlayDrumTrack 2"));
        Assert.False(drums.isPlaying);
    }

    [Fact]
    public void KeyRResetsMusicStopsDrumsAndRestoresGradients()
    {
        Run("frames 1");
        Run("call DrumMaster.PlayDrumTrack 0");
        // Options move away from their defaults so that the reset done by the R key shows in the
        // asserts.
        Options.Music = new MusicOptions { scale = Scale.Dorian, instrument = Instrument.SynthA };
        Options.LeftBrush.colorOverLifetime = null;
        Options.RightBrush.colorOverLifetime = null;

        Assert.Contains("Sound off DrumMaster", Run("key R"));
        Assert.Equal(Scale.Pentatonic, Options.Music.scale);
        Assert.Equal(Instrument.Piano, Options.Music.instrument);
        UI_Wheel wheel = Find<UI_Wheel>("LeftWheel");
        Assert.Same(wheel.gradient0, Options.LeftBrush.colorOverLifetime);
        Assert.Same(wheel.gradient4, Options.RightBrush.colorOverLifetime);
    }

    [Fact]
    public void ProbeFollowsTheHeadsetAndKeepsItsBoxAtTwoMetres()
    {
        Run("hmd 0.5 1.6 -0.2");
        ReflectionProbe probe = Find<ReflectionProbe>("ReflectionProbe");
        Near(new Vector3(0.5f, 1.6f, -0.2f), probe.transform.position);
        // The box centre is offset so that its world position stays at (0, 2, 0) wherever the
        // headset is.
        Near(new Vector3(0, 2, 0), probe.transform.position + probe.center);
    }

    [Fact]
    public void FollowTransformCopiesOnlyItsTickedAxes()
    {
        Run("right tracked pos 1 1.5 -1 frames 5");
        Vector3 target = GameObject.Find("RightBrusher").transform.position;
        Vector3 follower = GameObject.Find("FollowTransform").transform.position;
        Assert.True(target.y > 0);
        // The follower takes the target's x and z but keeps y at 0, although the target's y is
        // above 0.
        Near(new Vector3(target.x, 0, target.z), follower);
    }

    [Fact]
    public void TestLatencyLogsTheTouchThenThePress()
    {
        string touch = Run("right trigger touch");
        string press = Run("right trigger press");
        Assert.Contains("Touch down at 0", touch);
        Assert.DoesNotContain("Press down", touch);
        // 0.0111 s is the second frame's time, one step of about 1/90 s after the first at 0.
        Assert.Contains("Press down at 0.0111", press);
    }
}
