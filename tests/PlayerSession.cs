using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Xunit;

/// <summary>
/// Drives the start (Player) as a user does: commands piped to its standard input, in a fresh
/// save folder (removed at the end).
/// </summary>
public sealed class PlayerSession : IDisposable
{
    Process mProcess;
    BlockingCollection<string> mLines;

    public string SaveFolder { get; } = Directory.CreateTempSubdirectory("match3-").FullName;

    public PlayerSession() { Start(); }

    void Start()
    {
        ProcessStartInfo info = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Player.dll"))
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            RedirectStandardError = true,
            UseShellExecute = false
        };
        info.Environment["UNITY_PERSISTENT_DATA_PATH"] = SaveFolder;
        info.Environment["UNITY_DATA_PATH"] = Path.Combine(SaveFolder, "Game_Data");
        BlockingCollection<string> lines = mLines = new BlockingCollection<string>();
        mProcess = Process.Start(info);
        mProcess.OutputDataReceived += (s, e) => { if (e.Data != null) lines.Add(e.Data); };
        mProcess.ErrorDataReceived += (s, e) => { if (e.Data != null) lines.Add("stderr: " + e.Data); };
        mProcess.BeginOutputReadLine();
        mProcess.BeginErrorReadLine();
    }

    /// <summary>
    /// Runs the commands, then show; returns every line printed up to the end of the show. Fails
    /// on any exception or error the program printed.
    /// </summary>
    public List<string> Run(params string[] commands)
    {
        List<string> lines = Lines(commands);
        Assert.DoesNotContain(lines, l => l.Contains("exception") || l.StartsWith("error:"));
        return lines;
    }

    /// <summary>Runs the commands, then show; returns every line, errors included.</summary>
    public List<string> Lines(params string[] commands)
    {
        Send(commands.Append("show"));
        List<string> lines = new List<string>();
        string line;
        while (mLines.TryTake(out line, TimeSpan.FromSeconds(120)) && line != "end")
            lines.Add(line);
        Assert.True(line == "end", "no show output after: " + string.Join(" | ", commands) + "\n" + string.Join("\n", lines));
        return lines;
    }

    void Send(IEnumerable<string> commands)
    {
        foreach (string command in commands)
            mProcess.StandardInput.WriteLine(command);
        mProcess.StandardInput.Flush();
    }

    /// <summary>Runs the commands and tells whether the program ended.</summary>
    public bool RunToExit(params string[] commands)
    {
        Send(commands);
        return mProcess.WaitForExit(20000);
    }

    /// <summary>Quits and starts again on the same save folder.</summary>
    public void Restart()
    {
        Quit();
        Start();
    }

    void Quit()
    {
        if (!mProcess.HasExited)
        {
            mProcess.StandardInput.WriteLine("quit");
            mProcess.StandardInput.Close();
            if (!mProcess.WaitForExit(10000))
                mProcess.Kill();
        }
    }

    public void Dispose()
    {
        Quit();
        Directory.Delete(SaveFolder, true);
    }
}
