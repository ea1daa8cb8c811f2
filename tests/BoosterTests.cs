/*
 * Runs the game host from a prepared player save through scripted taps, swipes and waits, then
 * checks the printed log through Shown and the saved PlayerData.json. One test spends boosters and
 * buys a missing one in the shop dialog. The theory plays each booster tutorial level and confirms
 * that input is ignored until the taught booster is used on its cell.
 */
namespace Tests;

public class BoosterTests
{
    [Fact]
    public void BoostersDestroyRaiseAndBuyFromTheShopWhenNoneLeft()
    {
        // Level 6: fours at (3, 2) and its neighbours; no Max booster left, 50 credits.
        var host = PlayerSave.Host(6, "\"Tutorial.Booster.Plus\": true, \"Player.Booster.Max\": 0");
        string output = host.Run("tap PlayButton", "wait 3",
            "tap BoosterDestroy", "tap Cell[2, 2]", "wait 2",
            "tap BoosterMax", "tap BuyMaxBooster", "tap BoostersCloseButton", "tap Cell[3, 2]", "wait 2",
            "tap BoosterPlus", "tap Cell[3, 1]", "wait 2", "show", "pause");

        // Shown.After gives one entry per run of a command, and [0] is its first run.
        Assert.Contains("Sfx: booster_destroy", Shown.After(output, "tap Cell[2, 2]")[0]);
        Assert.Contains("Dialog opened: BoostersDialog", Shown.After(output, "tap BoosterMax")[0]);
        Assert.Contains("Dialog closed: BoostersDialog (POSITIVE)", Shown.After(output, "tap BoostersCloseButton")[0]);
        string show = Shown.Shows(output)[0];
        Assert.Equal("Dice5", Shown.Sprite(show, "Board", 3, 2));
        Assert.Equal("Dice5", Shown.Sprite(show, "Board", 3, 1));
        Assert.Equal("3", Shown.Label(show, "BoosterDestroy"));
        Assert.Equal("+", Shown.Label(show, "BoosterMax"));
        Assert.Equal("3", Shown.Label(show, "BoosterPlus"));
        // The purchase takes the 50 credits down to 20, and the bought Max is spent on Cell[3, 2],
        // so the saved Max count is 0 again.
        Assert.Equal("20", Shown.Label(show, "CreditsCounter"));
        var saved = PlayerSave.Read(host);
        Assert.Equal(0, (int)saved["Player.Booster.Max"]);
        Assert.Equal(20, (int)saved["Player.Credits"]);
    }

    /// <summary>
    /// Levels 4-7 teach one booster each: the board and the other boosters stay locked, and only the
    /// taught booster on its cell counts, until it is used; then a swipe moves dice again.
    /// </summary>
    [Theory]
    [InlineData(4, "BoosterDestroy", "Destroy", 1, 3, null)]
    [InlineData(5, "BoosterMax", "Max", 3, 2, "BoosterDestroy")]
    [InlineData(6, "BoosterPlus", "Plus", 3, 2, "BoosterMax")]
    [InlineData(7, "BoosterShuffle", "Shuffle", -1, -1, "BoosterPlus")]
    public void BoosterTutorialLocksTheBoardUntilTheBoosterIsUsed(int level, string booster, string tutorial, int x, int y, string other)
    {
        var host = PlayerSave.Host(level);
        // This first swipe comes before the booster is used, so it must make no dice sound.
        var commands = new List<string> { "tap PlayButton", "wait 3", "swipe Cell[3, 2] right", "wait 1" };
        if (other != null)
            commands.AddRange(new[] { "tap " + other, "tap Cell[3, 2]", "wait 1" });
        commands.Add("tap " + booster);
        // Shuffle has no target (x = -1). The other boosters first get a tap on Cell[0, 0], which
        // must not count.
        if (x >= 0)
            commands.AddRange(new[] { "tap Cell[0, 0]", "wait 1", $"tap Cell[{x}, {y}]" });
        commands.AddRange(new[] { "wait 2", "show", "swipe Cell[3, 2] right", "wait 1", "pause" });
        string output = host.Run(commands.ToArray());

        var swipes = Shown.After(output, "swipe Cell[3, 2] right");
        Assert.DoesNotContain("Sfx: dice_", swipes[0]);
        if (other != null)
            Assert.DoesNotContain("Used", Shown.After(output, "tap Cell[3, 2]")[0]);
        if (x >= 0)
            Assert.DoesNotContain("Used", Shown.After(output, "tap Cell[0, 0]")[0]);
        // Last() matters when a cell is tapped twice: on level 5 the other booster and then Max
        // both target Cell[3, 2], and only the second tap uses Max.
        Assert.Contains(":Used", Shown.After(output, x >= 0 ? $"tap Cell[{x}, {y}]" : "tap " + booster).Last());
        string show = Shown.Shows(output)[0];
        // The used booster shows 3 while the untouched one still shows 4.
        Assert.Equal("3", Shown.Label(show, booster));
        if (other != null)
            Assert.Equal("4", Shown.Label(show, other));
        Assert.True((bool)PlayerSave.Read(host)["Tutorial.Booster." + tutorial]);
        Assert.Contains("Sfx: dice_", swipes[1]);
    }
}
