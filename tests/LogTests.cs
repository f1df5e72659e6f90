/*
 * Points the static Log at a random temporary file, turns file output on for two writes and checks
 * that the file holds a header line and a dash line once, then one line per entry ending with the
 * written value.
 */
using System.IO;
using System.Linq;
using StarboundLauncher.Classes;
using Xunit;

// Log is static and tests drive windows, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class LogTests
{
    [Fact]
    public void FileGetsTheHeaderOnceBeforeTheFirstEntryThenEachEntry()
    {
        string file = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        Log.logFile = file;
        Log.toFile = true;
        try
        {
            Log.Write("first");
            Log.Write(2);
        }
        finally
        {
            // Turned off even when a write throws, since later tests share the static Log.
            Log.toFile = false;
        }
        // Blank lines are dropped before counting.
        string[] lines = File.ReadAllLines(file).Where(l => l != "").ToArray();
        Assert.Equal(4, lines.Length);
        Assert.StartsWith("Log Entry : ", lines[0]);
        Assert.Equal("-------------------------------", lines[1]);
        Assert.EndsWith("] first", lines[2]);
        Assert.EndsWith("] 2", lines[3]);
    }
}
