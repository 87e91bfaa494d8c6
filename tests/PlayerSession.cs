using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Xunit;

/// <summary>
/// Drives the start (Player) as a user does: commands piped to its standard input, in a fresh
/// save folder.
/// </summary>
public sealed class PlayerSession : IDisposable
{
    readonly Process mProcess;
    readonly BlockingCollection<string> mLines = new BlockingCollection<string>();
    readonly List<string> mOutput = new List<string>();

    public string SaveFolder { get; }

    public PlayerSession(string saveFolder = null)
    {
        SaveFolder = saveFolder ?? Directory.CreateTempSubdirectory("match3-").FullName;
        ProcessStartInfo info = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Player.dll"))
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            RedirectStandardError = true,
            UseShellExecute = false
        };
        info.Environment["UNITY_PERSISTENT_DATA_PATH"] = SaveFolder;
        info.Environment["UNITY_DATA_PATH"] = Path.Combine(SaveFolder, "Game_Data");
        mProcess = Process.Start(info);
        mProcess.OutputDataReceived += (s, e) => { if (e.Data != null) mLines.Add(e.Data); };
        mProcess.ErrorDataReceived += (s, e) => { if (e.Data != null) mLines.Add("stderr: " + e.Data); };
        mProcess.BeginOutputReadLine();
        mProcess.BeginErrorReadLine();
    }

    /// <summary>
    /// Runs the commands, then show; returns every line printed up to the end of the show. Fails
    /// on any exception the game printed.
    /// </summary>
    public List<string> Run(params string[] commands)
    {
        foreach (string command in commands.Append("show"))
            mProcess.StandardInput.WriteLine(command);
        mProcess.StandardInput.Flush();

        List<string> lines = new List<string>();
        string line;
        while (mLines.TryTake(out line, TimeSpan.FromSeconds(120)) && line != "end")
            lines.Add(line);
        mOutput.AddRange(lines);
        Assert.True(line == "end", "no show output after: " + string.Join(" | ", commands) + "\n" + string.Join("\n", lines));
        Assert.DoesNotContain(lines, l => l.Contains("exception") || l.StartsWith("error:"));
        return lines;
    }

    /// <summary>Runs the commands and waits for the program to end.</summary>
    public bool RunToExit(params string[] commands)
    {
        foreach (string command in commands)
            mProcess.StandardInput.WriteLine(command);
        mProcess.StandardInput.Flush();
        return mProcess.WaitForExit(20000);
    }

    /// <summary>All lines printed so far.</summary>
    public string Output { get { return string.Join("\n", mOutput); } }

    public void Dispose()
    {
        if (!mProcess.HasExited)
        {
            mProcess.StandardInput.WriteLine("quit");
            mProcess.StandardInput.Close();
            if (!mProcess.WaitForExit(10000))
                mProcess.Kill();
        }
    }
}
