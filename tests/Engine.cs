using System.Collections.Generic;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Runs the engine stand-in's frames with a fixed step and keeps what it printed.</summary>
public static class Engine
{
    public static readonly List<string> Printed = new List<string>();

    static Engine() { Host.Output = Printed.Add; }

    public static void Run(float seconds, float step = 0.05f)
    {
        for (float t = 0; t < seconds; t += step) Host.Frame(step);
    }

    /// <summary>A fresh scene of bare objects.</summary>
    public static GameObject Fresh(string name)
    {
        Host.Clear();
        Printed.Clear();
        return new GameObject(name);
    }
}
