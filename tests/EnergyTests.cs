/*
 * Checks energy through the host. An empty bar turns Play into the energy dialog, credits or a
 * video refill it, and the time since the last use adds energy when the game starts.
 */
namespace Tests;

public class EnergyTests
{
    [Fact]
    public void PlayWithoutEnergyOpensTheEnergyDialogWhichRefillsForCreditsAndStartsTheGame()
    {
        var host = PlayerSave.Host(8, "\"Player.Energy\": 0, \"Player.Credits\": 100");
        string output = host.Run("tap PlayButton", "wait 1", "show", "tap EnergyCreditsButton", "wait 3", "pause");

        Assert.Contains("Dialog opened: EnergyDialog", Shown.After(output, "tap PlayButton")[0]);
        Assert.Equal("75", Shown.Label(Shown.Block(Shown.Shows(output)[0], "EnergyDialog"), "EnergyCreditsButton"));
        // The dialog closing and the scene load can land in the tap's output or in the following
        // wait's, so both are joined.
        string refill = string.Concat(Shown.After(output, "tap EnergyCreditsButton")[0], Shown.After(output, "wait 3")[0]);
        Assert.Contains("Dialog closed: EnergyDialog (POSITIVE)", refill);
        Assert.Contains("Scene loaded: Gameplay", refill);
        var saved = PlayerSave.Read(host);
        Assert.Equal(5, (int)saved["Player.Energy"]);
        // The refill brings energy to 5 and takes 75 of the 100 credits.
        Assert.Equal(25, (int)saved["Player.Credits"]);
    }

    [Fact]
    public void AVideoGivesTwoEnergyAndTheDialogClosesItself()
    {
        var host = PlayerSave.Host(8, "\"Player.Energy\": 0");
        string output = host.Run("tap PlayButton", "wait 1", "tap EnergyVideoButton", "wait 3", "pause");

        Assert.Contains("Dialog opened: EnergyDialog", Shown.After(output, "tap PlayButton")[0]);
        Assert.Contains("Dialog closed: EnergyDialog (POSITIVE)", string.Concat(Shown.After(output, "tap EnergyVideoButton")[0], Shown.After(output, "wait 3")[0]));
        Assert.Equal(2, (int)PlayerSave.Read(host)["Player.Energy"]);
    }

    /// <summary>One energy per full 30 minutes since the last use, kept partial progress, capped at 5 (7 with the pig).</summary>
    [Fact]
    public void EnergyRefillsOnePerHalfHourUpToTheCap()
    {
        var now = DateTime.UtcNow;
        (int energy, bool pig, double minutesAgo, int expected)[] cases =
        {
            (2, false, 65, 4), (4, false, 29, 4), (3, false, 300, 5), (3, true, 300, 7), (0, true, 95, 3),
        };
        foreach (var c in cases)
        {
            // Each save dates the last use minutesAgo back from one shared now. For (2, false, 65,
            // 4), two whole periods pass, so energy goes from 2 to 4 and the clock moves on 60
            // minutes, keeping 5 minutes toward the next period.
            long lastUse = now.AddMinutes(-c.minutesAgo).Ticks;
            var host = PlayerSave.Host(8, $"\"Player.Energy\": {c.energy}, \"Player.PigBought\": {(c.pig ? "true" : "false")}, \"Player.EnergyLastUse\": {lastUse}");
            // There is no tap: the refill shows in the save after the game only starts and waits.
            host.Run("wait 1", "pause");

            var saved = PlayerSave.Read(host);
            Assert.True(c.expected == (int)saved["Player.Energy"], $"{c}: energy {saved["Player.Energy"]}");
            // Below the cap the clock moves on by whole periods only, keeping the part of the next one.
            if (c.expected < (c.pig ? 7 : 5))
                Assert.Equal(lastUse + TimeSpan.FromMinutes(30).Ticks * (c.expected - c.energy), (long)saved["Player.EnergyLastUse"]);
        }
    }
}
