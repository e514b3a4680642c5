using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace NorleTia.Tests
{
    /// <summary>
    /// A fresh engine for each test: a new persistent data folder, and frames of a fixed 0.1 s.
    /// </summary>
    internal static class TestEngine
    {
        public static void Fresh()
        {
            Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "norletia-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Application.persistentDataPath);
            Engine.Reset();
            Engine.fixedStep = 0.1f;
        }
    }
}
