using System.Diagnostics;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;

namespace Tests;

/// <summary>
/// Runs the host (stubs/Player) as the player starts it, with its own save folder, feeding it commands.
/// </summary>
public sealed class Host
{
    public string DataPath { get; } = Directory.CreateTempSubdirectory("game-test-").FullName;

    /// <summary>Starts the game, sends the commands one a line, and returns all it printed.</summary>
    public string Run(params string[] commands)
    {
        var start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Player.dll"))
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            RedirectStandardError = true,
            WorkingDirectory = AppContext.BaseDirectory,
        };
        start.Environment["PERSISTENT_DATA_PATH"] = DataPath;
        using var process = Process.Start(start);
        var error = process.StandardError.ReadToEndAsync();
        process.StandardInput.Write(string.Join("\n", commands) + "\nquit\n");
        process.StandardInput.Close();
        string output = process.StandardOutput.ReadToEnd();
        Assert.True(process.WaitForExit(120_000), "the game did not end");
        return output + error.Result;
    }

    public string ReadSave(string name) => File.ReadAllText(Path.Combine(DataPath, name));

    /// <summary>Writes a file into the save folder before a run, e.g. Save("PlayerData.json", json).</summary>
    public void Save(string name, string text) => File.WriteAllText(Path.Combine(DataPath, name), text);
}

/// <summary>Player saves for the runs, and reading them back.</summary>
static class PlayerSave
{
    /// <summary>A save at a level (no migration), today's daily bonus taken, plus extra "name": value pairs.</summary>
    public static string At(int level, string extra = "") =>
        $"{{\"Player.Level\": {level}, \"Player.LevelsVersion\": 3, \"Player.DailyBonus.Taken\": true, " +
        $"\"Player.DailyBonus.LastTime\": {DateTime.UtcNow.Ticks}{(extra == "" ? "" : ", " + extra)}}}";

    /// <summary>A host whose player starts from that save.</summary>
    public static Host Host(int level, string extra = "")
    {
        var host = new Host();
        host.Save("PlayerData.json", At(level, extra));
        return host;
    }

    public static JsonObject Read(Host host) => JsonNode.Parse(host.ReadSave("PlayerData.json")).AsObject();

    public static int Count(string text, string part) => Regex.Matches(text, Regex.Escape(part)).Count;
}
