using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

/// <summary>Runs the game as a user does: the host with commands on standard input.</summary>
static class Game
{
    public static string NewDir()
    {
        string dir = Path.Combine(Path.GetTempPath(), "rocket-tests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        return dir;
    }

    public static string Play(params string[] commands) => PlayIn(NewDir(), commands);

    public static string PlayIn(string dir, params string[] commands)
    {
        var start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Example.dll"))
        {
            WorkingDirectory = dir,
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            StandardOutputEncoding = Encoding.UTF8,
            StandardInputEncoding = new UTF8Encoding(false)
        };
        using Process p = Process.Start(start);
        // Every run starts from the same seed, so it repeats.
        p.StandardInput.Write(string.Join("\n", commands.Prepend("seed 1")) + "\n");
        p.StandardInput.Close();
        string output = p.StandardOutput.ReadToEnd();
        p.WaitForExit();
        return output.Replace("\r\n", "\n");
    }

    public static string[] Repeat(int times, params string[] commands) =>
        Enumerable.Repeat(commands, times).SelectMany(c => c).ToArray();

    public static string[] Seq(params object[] parts) =>
        parts.SelectMany(p => p is string s ? new[] { s } : (string[])p).ToArray();

    static readonly Regex Header = new Regex(@"^(.+): (active|inactive), position", RegexOptions.Multiline);

    /// <summary>What each `show name` printed, in order, up to the next show.</summary>
    public static List<string> Shows(string output, string name)
    {
        MatchCollection all = Header.Matches(output);
        var shows = new List<string>();
        for (int i = 0; i < all.Count; i++)
            if (all[i].Groups[1].Value == name)
                shows.Add(output.Substring(all[i].Index, (i + 1 < all.Count ? all[i + 1].Index : output.Length) - all[i].Index));
        return shows;
    }

    public static string Last(string output, string name) => Shows(output, name).Last();

    public static string Get(string show, string field) => field == "text"
        ? Regex.Match(show, "text=\"(.*?)\" alpha=", RegexOptions.Singleline).Groups[1].Value
        : Regex.Match(show, @"(?<![\w])" + field + @"=(\S+)").Groups[1].Value;

    public static float Num(string show, string field) => float.Parse(Get(show, field), CultureInfo.InvariantCulture);

    public static bool Active(string show) => show.Contains(": active,");

    /// <summary>A vector of the show's header: position, local, scale or rotation.</summary>
    public static float[] Vec(string show, string key = "position") =>
        Regex.Match(show, key + @" \(([-\d.]+), ([-\d.]+), ([-\d.]+)\)").Groups.Cast<Group>().Skip(1)
            .Select(g => float.Parse(g.Value, CultureInfo.InvariantCulture)).ToArray();

    /// <summary>How many times a line was printed, counting "[N times]".</summary>
    public static int Count(string output, string line) => output.Split('\n')
        .Select(l => Regex.Match(l, "^" + Regex.Escape(line) + @"( \[(\d+) times\])?$"))
        .Where(m => m.Success).Sum(m => m.Groups[2].Success ? int.Parse(m.Groups[2].Value) : 1);

    /// <summary>
    /// A seeded run started with btnStart and shown every 0.1 s: for each step, the lines printed
    /// during it and the player's show after it.
    /// </summary>
    public static List<(string events, string player)> Timeline(int seed, float seconds)
    {
        string output = Play(Seq($"seed {seed}", "load Scenes/MainScene", "click btnStart",
            Repeat((int)(seconds * 10), "wait 0.1", "show Player")));
        var steps = new List<(string, string)>();
        int from = 0;
        foreach (Match m in Header.Matches(output))
        {
            string show = output.Substring(m.Index, output.IndexOf("  SpriteRenderer", m.Index) - m.Index);
            steps.Add((output.Substring(from, m.Index - from), show));
            from = output.IndexOf('\n', output.IndexOf("  SpriteRenderer", m.Index)) + 1;
        }
        return steps;
    }
}
