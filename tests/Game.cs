using System;
using System.Diagnostics;
using System.IO;
using System.Linq;

/// <summary>
/// Runs the example, which plays the Unity player's part, as its own process on a script of
/// commands, in a working directory of its own (its PlayerPrefs file), and returns what it printed.
/// </summary>
static class Game
{
    public static string NewDir()
    {
        string dir = Path.Combine(Path.GetTempPath(), "planegame-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        return dir;
    }

    public static string Run(string script, string dir = null, string args = "--seed 1")
    {
        ProcessStartInfo info = new ProcessStartInfo("dotnet", "exec \"" + Path.Combine(AppContext.BaseDirectory, "example.dll") + "\" " + args)
        {
            WorkingDirectory = dir ?? NewDir(),
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            RedirectStandardError = true,
        };
        using (Process p = Process.Start(info))
        {
            p.ErrorDataReceived += (s, e) => { };
            p.BeginErrorReadLine();
            p.StandardInput.Write(script.Replace(";", "\n"));
            p.StandardInput.Close();
            string output = p.StandardOutput.ReadToEnd();
            p.WaitForExit();
            return output;
        }
    }

    /// <summary>What was printed after the last command of the script (or at the start, for an empty one).</summary>
    public static string[] Last(string output)
    {
        string[] blocks = output.Split("\n> ");
        return blocks[blocks.Length - 1].Split('\n').Skip(blocks.Length > 1 ? 1 : 0).Select(l => l.TrimEnd('\r')).ToArray();
    }

    /// <summary>The screen after each command: block 0 is the start, block i the i-th command.</summary>
    public static string[] Screen(string output, int block)
    {
        string[] blocks = output.Split("\n> ");
        return blocks[block].Split('\n').Skip(block > 0 ? 1 : 0).Select(l => l.TrimEnd('\r')).ToArray();
    }
}
