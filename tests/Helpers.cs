using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// The engine stand-in is one static world, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>Starts a scene as the player does: builds it, then wakes it; keeps the log.</summary>
    public static class Play
    {
        public static readonly List<(string text, LogType type)> Log = new List<(string, LogType)>();

        public static void Scene(Action build, bool playing = true)
        {
            Engine.Reset();
            Log.Clear();
            Application.logMessageReceived += (text, stack, type) => Log.Add((text, type));
            if (playing) Engine.Load(build);
            else build();
        }

        public static void Frames(int count)
        {
            for (int i = 0; i < count; i++) Engine.Frame();
        }
    }
}
