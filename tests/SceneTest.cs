using System;
using System.IO;
using UnityEngine;
using Xunit;

// The engine stand-in runs one scene at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test gets the example's scene, new, and plays it one controller-script line at a time.
/// </summary>
public abstract class SceneTest : IDisposable
{
    readonly TextWriter console = Console.Out;
    readonly StringWriter output = new StringWriter();

    protected SceneTest()
    {
        Console.SetOut(output);
        Scene.Build();
    }

    public void Dispose()
    {
        Console.SetOut(console);
    }

    /// <summary>Runs one line of a controller script and returns what was printed since the last line.</summary>
    protected string Run(string line)
    {
        Session.Run(line);
        string printed = output.ToString();
        output.GetStringBuilder().Clear();
        return printed;
    }

    protected static T Find<T>(string name)
    {
        return GameObject.Find(name).GetComponent<T>();
    }

    /// <summary>Switches a scene object off, so that one job runs without another beside it.</summary>
    protected static void Off(string name)
    {
        GameObject.Find(name).SetActive(false);
    }

    protected static int Count(string text, string part)
    {
        return text.Split(part).Length - 1;
    }

    protected static void Near(Vector3 expected, Vector3 actual)
    {
        Assert.True((expected - actual).magnitude < 1e-3f, "expected " + expected + ", got " + actual);
    }

    protected static void Near(Color expected, Color actual)
    {
        Assert.True(Math.Abs(expected.r - actual.r) + Math.Abs(expected.g - actual.g) + Math.Abs(expected.b - actual.b)
                    + Math.Abs(expected.a - actual.a) < 1e-3f, "expected " + expected + ", got " + actual);
    }
}
