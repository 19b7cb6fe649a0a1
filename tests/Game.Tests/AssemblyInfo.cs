using System;
using System.IO;
using System.Runtime.CompilerServices;
using Xunit;

// The game keeps singletons in statics: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Unless GAME_DATA_DIR is set, a test run keeps the game's saved data in a folder of its own, apart from the
/// program's and from another run at the same time, and removes it at the end.
/// </summary>
static class TestDataFolder
{
    [ModuleInitializer]
    internal static void Set()
    {
        if (!string.IsNullOrEmpty(Environment.GetEnvironmentVariable("GAME_DATA_DIR"))) return;
        string folder = Path.Combine(Path.GetTempPath(), "game-tests-" + Environment.ProcessId);
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", folder);
        AppDomain.CurrentDomain.ProcessExit += (sender, e) => { if (Directory.Exists(folder)) Directory.Delete(folder, true); };
    }
}
