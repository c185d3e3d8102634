/*
 * Launches the built plug-in under Mono with deck-style arguments, then checks its console output
 * and the text file it shares in the common application data folder. Every test goes through Run,
 * which waits up to 20 seconds for the process to end.
 */
using System;
using System.Diagnostics;
using System.IO;
using Xunit;

public class PluginTests
{
    static readonly string Folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "vMix");
    static readonly string SharedFile = Path.Combine(Folder, "streamdeckapi.txt");

    // Starts the plug-in under Mono as the deck software would; closeInput ends its console input.
    static (Process process, string output) Run(bool closeInput, params string[] args)
    {
        Directory.CreateDirectory(Folder);
        var start = new ProcessStartInfo("mono") { RedirectStandardInput = true, RedirectStandardOutput = true };
        start.Environment["MONO_IOMAP"] = "all";
        start.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "../../../../src/bin/Debug/net48/calleNo.exe"));
        foreach (var arg in args) start.ArgumentList.Add(arg);
        var process = Process.Start(start);
        if (closeInput) process.StandardInput.Close();
        // Reading output asynchronously before waiting keeps the child from blocking on a full
        // output pipe.
        var output = process.StandardOutput.ReadToEndAsync();
        Assert.True(process.WaitForExit(20000), "the plug-in did not end");
        return (process, output.Result);
    }

    [Fact]
    public void WritesPortIdEventAndProcessId()
    {
        var (process, output) = Run(true, "-port", "28196", "-pluginUUID", "ABC-1", "-registerEvent", "registerPlugin", "-info", "{}");
        // The expected file holds port, UUID, register event and the plug-in's own process id,
        // comma-separated.
        Assert.Equal("28196,ABC-1,registerPlugin," + process.Id, File.ReadAllText(SharedFile));
        Assert.Contains("Exiting...", output);
    }

    [Fact]
    public void MissingValuesLeaveTheFileAsItWas()
    {
        Directory.CreateDirectory(Folder);
        File.WriteAllText(SharedFile, "before");
        // Omitting -registerEvent entirely reports invalid properties, while giving the flag
        // without a value surfaces an ArgumentOutOfRangeException.
        Assert.Contains("One or more properties are invalid.", Run(true, "-port", "1", "-pluginUUID", "x").output);
        Assert.Contains("ArgumentOutOfRangeException", Run(true, "-port", "1", "-pluginUUID", "x", "-registerEvent").output);
        // Neither failed start may overwrite the previously written content.
        Assert.Equal("before", File.ReadAllText(SharedFile));
    }

    [Fact]
    public void EndsWhenTheDeckSoftwareIsRunning()
    {
        // A copy of sleep named as the deck software's process stands in for it.
        var standIn = Path.Combine(Path.GetTempPath(), "StreamDeck");
        File.Copy("/bin/sleep", standIn, true);
        using var deck = Process.Start(standIn, "5");
        // Input stays open here, so the plug-in must end on its own once it sees a process named
        // StreamDeck.
        Assert.Contains("Exiting...", Run(false, "-port", "1", "-pluginUUID", "x", "-registerEvent", "y").output);
    }
}
