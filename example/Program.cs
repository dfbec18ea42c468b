/*
 * Drives the engine without a display, in fixed 1/30 s frames paced to the wall clock. A
 * background thread feeds stdin into a BlockingCollection, so a slow reader never stalls a frame.
 * At most one command runs per frame, and none runs before a "wait" deadline in game time has
 * passed. After stdin closes, the loop exits once the queue is empty and any wait is over.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Threading;
using UnityEngine;

/// <summary>
/// The program's start: loads the scene, runs frames in real time and reads taps from standard
/// input, one a line: "&lt;path&gt; &lt;Method&gt; [&lt;argument&gt;]" or "wait &lt;seconds&gt;".
/// Prints the screen after each line and whenever it changes.
/// </summary>
public static class Program
{
    const float STEP = 1f / 30f;

    public static void Main(string[] args)
    {
        // GAME_SERVER, when set, replaces the default server address before any object is built.
        GNetwork.ServerAddress = Environment.GetEnvironmentVariable("GAME_SERVER") ?? GNetwork.ServerAddress;
        Scene.Build(args.Length > 0 ? args[0] : "Player");

        var lines = new BlockingCollection<string>();
        new Thread(() =>
        {
            string line;
            while ((line = Console.ReadLine()) != null) lines.Add(line);
            lines.CompleteAdding();
        }) { IsBackground = true }.Start();

        string shown = null;
        float holdUntil = 0;
        var clock = Stopwatch.StartNew();
        double next = 0;
        while (true)
        {
            Host.Frame(STEP);
            if (Time.time >= holdUntil && lines.TryTake(out var line))
            {
                Console.WriteLine("> " + line);
                var w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                try
                {
                    if (w.Length == 0) continue;
                    if (w[0] == "wait") holdUntil = Time.time + float.Parse(w[1]);
                    else Scene.Tap(w[0], w[1], w.Length > 2 ? w[2] : null);
                }
                catch (Exception e)
                {
                    // Methods reached through Scene.Tap throw wrapped by reflection, so the inner
                    // exception's message is printed when there is one.
                    Console.WriteLine("! " + (e.InnerException ?? e).Message);
                }
                shown = null;
            }
            else if (Time.time >= holdUntil && lines.IsCompleted) break;

            var screen = Scene.Screen();
            if (screen != shown)
            {
                Console.WriteLine("== screen at " + Time.time.ToString("0.0") + "s ==");
                Console.Write(screen);
                shown = screen;
            }
            // next is an absolute deadline in milliseconds, so a frame that runs long is made up
            // by shorter sleeps instead of pushing back every later frame.
            next += STEP * 1000;
            int sleep = (int)(next - clock.ElapsedMilliseconds);
            if (sleep > 0) Thread.Sleep(sleep);
        }
    }
}
