/*
 * Drives Host from outside: a "show" run must print the startup lines without any exception, and a
 * "pause" run must rewrite a seeded save.
 */
namespace Tests;

public class StartTests
{
    [Fact]
    public void LaunchLoadsTheMainMenuWithVersionMusicAndServices()
    {
        // Checks below are substring matches on this text, not exact lines.
        string output = new Host().Run("show");

        Assert.Contains("InAppPurchases: started with 12 products", output);
        Assert.Contains("Scene loaded: MainMenu", output);
        Assert.Contains("Music: ", output);
        Assert.Contains("PlayButton", output);
        Assert.Contains("Version \"v 1.0\"", output);
        Assert.DoesNotContain("Exception", output);

        // A version-2 save past level 90 moves the rest onto the additional levels it already has: 95 + 15 stays 110.
        var host = new Host();
        host.Save("PlayerData.json", "{\"Player.Level\": 95, \"Player.LevelsVersion\": 2, \"Player.IvyConstrLevels\": 15}");
        // Output is ignored; only the save read back afterwards is asserted.
        host.Run("pause");
        var saved = PlayerSave.Read(host);
        Assert.Equal((90, 20), ((int)saved["Player.Level"], (int)saved["Player.IvyConstrLevels"]));
    }
}
