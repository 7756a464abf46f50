using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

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

    /// <summary>A working directory whose saved profile holds these records.</summary>
    public static string Profile(string basisData, string planeLvData = null)
    {
        string dir = NewDir();
        string prefs = "basisData=" + Uri.EscapeDataString(basisData) + "\n";
        if (planeLvData != null)
            prefs += "planeLvData=" + Uri.EscapeDataString(planeLvData) + "\n";
        File.WriteAllText(Path.Combine(dir, "PlayerPrefs.txt"), prefs);
        return dir;
    }

    /// <summary>Starts the example; what it logs on standard error goes to onError.</summary>
    public static Process Start(string dir, string args, Action<string> onError = null)
    {
        ProcessStartInfo info = new ProcessStartInfo("dotnet", "exec \"" + Path.Combine(AppContext.BaseDirectory, "example.dll") + "\" " + args)
        {
            WorkingDirectory = dir,
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            RedirectStandardError = true,
        };
        Process p = Process.Start(info);
        p.ErrorDataReceived += (s, e) => { if (e.Data != null && onError != null) onError(e.Data); };
        p.BeginErrorReadLine();
        return p;
    }

    public static string Run(string script, string dir = null, string args = "--seed 1")
    {
        string error;
        return Run(script, dir, args, out error);
    }

    /// <summary>Runs a script (commands split by ';' or new lines); error is what the example logged.</summary>
    public static string Run(string script, string dir, string args, out string error)
    {
        StringBuilder errors = new StringBuilder();
        using (Process p = Start(dir ?? NewDir(), args, l => { lock (errors) errors.AppendLine(l); }))
        {
            p.StandardInput.Write(script.Replace(";", "\n"));
            p.StandardInput.Close();
            string output = p.StandardOutput.ReadToEnd();
            p.WaitForExit();
            lock (errors) error = errors.ToString();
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

    /// <summary>The camera's position from the match line "camera: x, y".</summary>
    public static (float x, float y) Camera(string[] screen)
    {
        string[] xy = screen.Single(l => l.StartsWith("camera: ")).Substring(8).Split(',');
        return (float.Parse(xy[0], CultureInfo.InvariantCulture), float.Parse(xy[1], CultureInfo.InvariantCulture));
    }

    /// <summary>A bar's fill; a full bar prints no fill.</summary>
    public static float Fill(string[] screen, string path)
    {
        string line = screen.Single(l => l.StartsWith(path + " ["));
        int i = line.IndexOf(" fill ");
        return i < 0 ? 1f : float.Parse(line.Substring(i + 6), CultureInfo.InvariantCulture);
    }
}
