using System;
using System.Diagnostics;
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Runs the program as a player would: its own host process, typed commands on standard input, a fixed seed and its own save file.</summary>
public sealed class HostRun
{
    public readonly string SaveFile = Path.Combine(Path.GetTempPath(), "save-" + Guid.NewGuid().ToString("N") + ".json");
    public string Output = "";

    /// <summary>Starts from a save file holding these PlayerPrefs, as JSON.</summary>
    public HostRun WithSave(string json) { File.WriteAllText(SaveFile, json); return this; }

    public HostRun Play(string commands, int seed = 1)
    {
        ProcessStartInfo info = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "host.dll"))
        {
            RedirectStandardInput = true, RedirectStandardOutput = true, UseShellExecute = false,
            WorkingDirectory = Path.GetTempPath()
        };
        info.Environment["PLAYERPREFS_FILE"] = SaveFile;
        info.Environment["SEED"] = seed.ToString();
        using (Process p = Process.Start(info))
        {
            p.StandardInput.Write(commands.Replace("; ", "\n") + "\n");
            p.StandardInput.Close();
            Output = p.StandardOutput.ReadToEnd();
            p.WaitForExit();
        }
        return this;
    }

    public string Save { get { return File.ReadAllText(SaveFile); } }

    /// <summary>The screens printed, in order.</summary>
    public string[] Screens { get { return Regex.Split(Output, "(?m)^== screen")[1..]; } }

    public static int Number(string text, string pattern)
    {
        return (int)double.Parse(Regex.Match(text, pattern).Groups[1].Value, System.Globalization.CultureInfo.InvariantCulture);
    }
}
