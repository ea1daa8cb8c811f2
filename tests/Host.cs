using System.Diagnostics;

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
