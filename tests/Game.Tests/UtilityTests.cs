/*
 * Checks two helpers: IOUtils, which creates nested folders under the persistent data path and
 * gives that path with a trailing slash, and FlagsHelper, which sets, tests and clears bits of a
 * flags enum passed by reference.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class UtilityTests : FreshGame
{
    [Fact]
    public void IOUtilsCreatesFoldersUnderTheDataPath()
    {
        IOUtils.CreateDirectoryInDataPath("Docs/Scores");

        Assert.EndsWith("/", IOUtils.DataPath);
        Assert.True(Directory.Exists(Path.Combine(Application.persistentDataPath, "Docs", "Scores")));
    }

    [Flags]
    enum Parts { None = 0, Doors = 1, Wheels = 2, Roof = 4 }

    [Fact]
    public void FlagsHelperSetsTestsAndClearsOnlyTheGivenBits()
    {
        Parts parts = Parts.Doors;
        FlagsHelper.Set(ref parts, Parts.Roof);
        // IsSet is true when any of the given bits is set: Roof alone satisfies Roof | Wheels,
        // while Wheels alone fails.
        Assert.True(FlagsHelper.IsSet(parts, Parts.Roof | Parts.Wheels));
        Assert.False(FlagsHelper.IsSet(parts, Parts.Wheels));

        // Unset clears only Doors and leaves Roof.
        FlagsHelper.Unset(ref parts, Parts.Doors);
        Assert.Equal(Parts.Roof, parts);
    }
}
