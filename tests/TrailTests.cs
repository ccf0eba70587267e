using System.Linq;
using UnityEngine;
using Xunit;
using static System.FormattableString;

/// <summary>
/// GeometrySpawner and the ShaderModular trails it spawns, with NewTester's tubes switched off.
/// </summary>
public class TrailTests : SceneTest
{
    public TrailTests()
    {
        Off("NewTester");
    }

    [Fact]
    public void HeldTriggerDrawsATrailAndPlaysMelodyFromHeightAndBassFromDepth()
    {
        // 1.05 m is melody step 8.75 of 25, which rounds to 9 for either hand (note 69); depth 0 is
        // bass step 12 (note 77). A note starts 4 s per pitch into its clip at 44100 Hz.
        string press = Run("left tracked pos -0.3 1.05 0 trigger press right tracked pos 0.3 1.05 0 trigger press");
        Assert.Equal(2, Count(press, "Sound on  Note_69: HardPiano from sample 12171600"));
        Assert.Equal(2, Count(press, "Sound on  Note_77: SoftPiano from sample 13582800"));
        Assert.Contains("Haptic pulse on device 1: 1000 us", press);
        Assert.Contains("Haptic pulse on device 2: 1000 us", press);

        int notes = 0, pulses = 0;
        for (int i = 1; i <= 10; i++)
        {
            string frame = Run(Invariant($"left trigger none right pos 0.3 {1.05 + 0.03 * i} 0"));
            notes += Count(frame, "HardPiano");
            pulses += Count(frame, "Haptic pulse on device 2");
        }
        Assert.InRange(notes, 2, 3);
        Assert.Equal(notes, pulses);
        Assert.Equal(11, Graphics.Drawn.Single().vertices.Length);

        // Released, the trail takes no more points and removes itself after its lifetime.
        Run("right trigger none");
        Run("right pos 0.3 2 0");
        Assert.Equal(11, Object.FindObjectsOfType<ShaderModular>().Single().numberVertices);
        Run("frames 200");
        Assert.Empty(Object.FindObjectsOfType<ShaderModular>());
        Assert.Empty(Graphics.Drawn);
    }

    [Fact]
    public void TrailPointsFlyFallBounceAndTakeTheirColourByAge()
    {
        // Towards the box wall at x = 2; the trail keeps a tenth of the hand's 10 m/s.
        Run("right tracked pos 1.8 1 0 vel 10 0 0 trigger press");
        for (int i = 1; i <= 6; i++)
        {
            Run(Invariant($"right pos {1.8 + 0.02 * i} 1 0"));
        }
        // Every vertex, the two newest too, points along the trail: +x turns z about y by 90°.
        Assert.All(Graphics.Drawn.Single().tangents, t => Assert.True(t.y > 0.6f && t.w < 0.8f));

        bool touchedWall = false;
        for (int i = 0; i < 20; i++)
        {
            Run("right trigger none vel 0 0 0");
            float x = Graphics.Drawn.Single().vertices.Max(v => v.x);
            Assert.True(x <= 2);
            touchedWall |= x == 2;
        }
        Assert.True(touchedWall);
        Assert.All(Graphics.Drawn.Single().vertices, v => Assert.True(v.x < 2 && v.y < 1));

        // The second point, one frame younger than the first, is 1 s old (age 0.5) after 65 more
        // frames: a third of the way from maxCol (0, 1, 1) to endCol (1, 0, 1) past maxTime 0.2.
        Run("frames 65");
        Near(new Color(0.375f, 0.625f, 1, 0.625f), Graphics.Drawn.Single().colors[1]);

        // Points expire one a frame; the one that takes a removed point's place still moves.
        Vector3[] before;
        do
        {
            before = Graphics.Drawn.Single().vertices;
            Run("frames 1");
        } while (Graphics.Drawn.Single().vertices.Length == before.Length);
        Assert.Equal(before.Length - 1, Graphics.Drawn.Single().vertices.Length);
        Assert.NotEqual(before[1], Graphics.Drawn.Single().vertices[0]);
    }

    [Fact]
    public void InterpolationsAddCatmullRomPointsBetweenStoredPoints()
    {
        ((GameObject)Find<GeometrySpawner>("GeometrySpawner").prefab).GetComponent<ShaderModular>().interpolations = 3;
        Run("right tracked pos 0 1 0 trigger press");
        for (int i = 1; i <= 5; i++)
        {
            Run(Invariant($"right pos {0.1 * i} 1 0"));
        }
        // Six points: the first two as they are, then two spline points and the point itself for each
        // later one but the newest, which on an even straight line go on in thirds of 0.1 m to 0.4.
        Vector3[] vertices = Graphics.Drawn.Single().vertices;
        Assert.Equal(11, vertices.Length);
        for (int i = 1; i < vertices.Length; i++)
        {
            Assert.Equal(0.1f + (i - 1) * 0.1f / 3, vertices[i].x, 3);
        }
    }

    [Fact]
    public void PerformanceMonitorShowsTheTrailsVertexTotal()
    {
        Run("right tracked pos 0 1 0 trigger press");
        for (int i = 1; i <= 4; i++)
        {
            Run(Invariant($"right pos 0 {1 + 0.05 * i} 0"));
        }
        Run("frames 1");
        Assert.Equal("VertexCount: " + Graphics.Drawn.Single().vertices.Length, Find<UnityEngine.UI.Text>("PerformanceMonitor").text);
    }
}
