using System;
using System.IO;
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
}
