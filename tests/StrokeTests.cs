using System.Linq;
using Bradezo;
using UnityEngine;
using Xunit;

/// <summary>
/// NewTester's strokes, their Brush tubes and Bradezo.Music, with GeometrySpawner switched off.
/// </summary>
public class StrokeTests : SceneTest
{
    public StrokeTests()
    {
        Off("GeometrySpawner");
    }

    static ColorGrad Key(Color color, float time)
    {
        return new ColorGrad { color = color, time = time };
    }

    [Fact]
    public void StrokeFeedsATubeAndPlaysANotePerNewStep()
    {
        // Height 1 m is step 7 of 20 (36 + 12 + 5 = 53, the piano's slot); X 0.3 gives note 65 (slot 4).
        string press = Run("right tracked pos 0.3 1 0.2 trigger press");
        Assert.Contains("Sound on  Note_53: Piano from sample 9349200", press);
        Assert.Contains("Sound on  Note_65: Pad from sample 11466000", press);
        Assert.DoesNotContain("Sound on", Run("right pos 0.3 1.05 0.2"));
        Assert.Contains("Sound on  Note_55: Piano", Run("right pos 0.3 1.2 0.2"));
        Run("right trigger none");

        // The middle point of three, 1.5 s old, is half way through the 3 s lifetime: half way from
        // the wheel's gradient4 blue to magenta, and at the 0.05 size key (carried in alpha).
        Run("frames 133");
        Near(new Color(0.5f, 0, 1, 0.05f), Graphics.Drawn.Single().colors[1]);

        // The release reset the music, so a new stroke at the same place sounds both notes again.
        string again = Run("right trigger press");
        Assert.Contains("Note_55: Piano", again);
        Assert.Contains("Note_65: Pad", again);

        // A fresh note's priority (0 is the most important) is ahead of the notes fading out.
        Run("frames 1");
        AudioNote[] notes = Object.FindObjectsOfType<AudioNote>();
        Assert.True(notes.Last().GetComponent<AudioSource>().priority < notes.First().GetComponent<AudioSource>().priority);

        // The notes fade over their 4 s and remove themselves.
        Run("right trigger none frames 400");
        Assert.Empty(Object.FindObjectsOfType<AudioNote>());
    }

    [Fact]
    public void OptionsReachTheFirstStrokeAndLaterChangesOnlyNewPoints()
    {
        Run("right tracked pos 0.3 1 0.2 trigger press");
        Assert.Same(Find<UI_Wheel>("LeftWheel").gradient4, Options.RightBrush.colorOverLifetime);
        Assert.Equal(3, Options.RightBrush.lifetime);

        Options.RightBrush.colorOverLifetime = new[] { Key(new Color(1, 0, 0), 0) };
        Run("right pos 0.3 1.1 0.2");
        Run("right pos 0.3 1.2 0.2");
        Color[] colors = Graphics.Drawn.Single().colors;
        Assert.True(colors[0].b == 1 && colors[0].r < 0.1f);
        Assert.True(colors[2].r == 1 && colors[2].b == 0);
    }

    [Fact]
    public void PointsThatExpireInTheSameFrameLeaveTogether()
    {
        // The first point lives 0.105 s and the second, a frame younger, 0.095 s: both are past
        // their lifetime ten frames after the first.
        Run("frames 1");
        Options.RightBrush.lifetime = 0.105f;
        Run("right tracked pos 0 1 0 trigger press");
        Options.RightBrush.lifetime = 0.095f;
        Run("right pos 0 1.01 0");
        Options.RightBrush.lifetime = 3;
        Run("frames 8");
        Assert.Equal(10, Graphics.Drawn.Single().vertices.Length);
        Run("frames 1");
        Assert.Equal(9, Graphics.Drawn.Single().vertices.Length);
    }

    [Fact]
    public void BrushHoldsTheFirstKeyBeforeItAndTheLastAfterIt()
    {
        Run("frames 1");
        Options.RightBrush.colorOverLifetime = new[] { Key(new Color(1, 0, 0), 0.25f), Key(new Color(0, 1, 0), 0.75f) };
        Run("right tracked pos 0 1 0 trigger press");
        Run("right pos 0 1.1 0");
        Run("right pos 0 1.2 0");
        Run("right trigger none");
        Color early = Graphics.Drawn.Single().colors[1];
        Assert.True(early.r == 1 && early.g == 0);
        Run("frames 220");
        Color late = Graphics.Drawn.Single().colors[1];
        Assert.True(late.g == 1 && late.r == 0);
    }

    [Fact]
    public void MusicMapsHeightOntoScaleStepsAcrossOctaves()
    {
        Run("frames 1");
        Music music = Find<Music>("Music");
        foreach (float y in new[] { 0, 0.15f, 0.75f, 3 })
        {
            music.PlayPitch(new Vector3(0, y, 0), true);
        }
        music.PlayPitch(new Vector3(-2.2f, -0.15f, 0), true);
        Options.Music.instrument = Instrument.SynthB;
        music.PlayPitch(new Vector3(0, 1, 0), true);
        string played = Run("frames 0");
        // Pentatonic steps 0, 1, 5 (the next octave), 20 (one octave past the last) and -1 (the top of
        // the octave below, on both axes); then SynthB's slot.
        Assert.Equal(new[] { "Note_36: Piano", "Note_38: Piano", "Note_48: Piano", "Note_84: Piano", "Note_33: Piano", "Note_53: SynthB" },
                     played.Split('\n').Where(l => l.Contains("Sound on") && !l.Contains("Pad")).Select(l => l.Substring(10, l.IndexOf(" from") - 10)));
        Assert.Contains("Note_33: Pad", played);
    }
}
