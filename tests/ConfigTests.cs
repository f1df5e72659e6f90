/*
 * Checks the Config key-value reader and writer against a file in a fresh random temporary folder:
 * Load writes the given text there and reads it back, and each test then asserts on the keys and
 * the typed getters. The tests expect comment lines and lines without '=' to be skipped, values to
 * keep any later '=' and lose surrounding spaces, and a repeated key to keep its last value but
 * its first position.
 */
using System.IO;
using StarboundLauncher;
using Xunit;

public class ConfigTests
{
    /// <summary>
    /// Each test instance gets its own random folder, which only Load creates, so in
    /// MissingFileLeavesNoKeys neither the folder nor the file exists.
    /// </summary>
    private readonly string file = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName(), "privotor.config");

    private Config Load(string text)
    {
        Directory.CreateDirectory(Path.GetDirectoryName(file));
        File.WriteAllText(file, text);
        Config config = new Config(file);
        config.LoadConfig();
        return config;
    }

    [Fact]
    public void LoadConfigSkipsCommentsKeepsEqualsInValuesAndTakesTheLastRepeat()
    {
        // The indented '  #x = 1' shows a comment may start after spaces, and 'url = a=b=c ' is
        // split at its first '=' and trimmed to 'a=b=c'.
        Config config = Load("# version = 0\n  #x = 1\nno separator\nversion = 1.0\nurl = a=b=c \nversion=1.2\n");
        Assert.Equal(new[] { "version", "url" }, config.GetKeys());
        Assert.Equal("1.2", config.GetString("version"));
        Assert.Equal("a=b=c", config.GetString("url"));
    }

    [Fact]
    public void MissingFileLeavesNoKeys()
    {
        Config config = new Config(file);
        config.LoadConfig();
        Assert.Empty(config.GetKeys());
    }

    [Fact]
    public void SaveThenLoadGivesTheSameValues()
    {
        Config config = new Config(file);
        config.SetKey("version", "1.3");
        config.SetKey("count", 4);
        config.SaveConfig();
        Config loaded = new Config(file);
        loaded.LoadConfig();
        Assert.Equal("1.3", loaded.GetString("version"));
        Assert.Equal(4, loaded.GetInt("count"));
    }

    [Fact]
    public void TypedGettersStoreTheDefaultOnlyWhenAsked()
    {
        Config config = Load("count = many\nflag = True\nratio = 0.5\nsmall = 300\n");
        // With no default given the int getter returns -1 and adds no key.
        Assert.Equal(-1, config.GetInt("absent"));
        Assert.False(config.HasKey("absent"));
        Assert.Equal("x", config.GetString("absent", "x", true));
        // The earlier call stored 'x', so the default 'y' is ignored.
        Assert.Equal("x", config.GetString("absent", "y"));

        // 'many' can't be read as an int, so 7 is returned while 'many' stays stored; only the
        // third argument true writes '7' back.
        Assert.Equal(7, config.GetInt("count", 7));
        Assert.Equal("many", config.GetString("count"));
        Assert.Equal(7, config.GetInt("count", 7, true));
        Assert.Equal("7", config.GetString("count"));

        Assert.True(config.GetBool("flag"));
        Assert.Equal(0.5, config.GetDouble("ratio"), 3);
        // 300 is outside the byte range, so 9 is returned and, being asked for, stored; the next
        // call reads that 9.
        Assert.Equal(9, config.GetByte("small", 9, true));
        Assert.Equal(9, config.GetByte("small"));
    }
}
