/*
 * Tests the in-game pause dialog, the hint button's level limit and the back button, all through
 * Host scripts. The output is sliced with Shown helpers: Shows gives the show blocks, Block picks
 * out a named object, Label reads a label's text, and After gives what follows a command.
 */
namespace Tests;

public class PauseTests
{
    [Fact]
    public void MenuButtonPausesWithResumeHintsAndExitThatSpendsEnergy()
    {
        // Three energy, the next one 20 minutes on its way: the exit must not restart its clock.
        long lastUse = DateTime.UtcNow.AddMinutes(-20).Ticks;
        // Three energy and a win streak of 3 let the test see the exit spend one energy and reset
        // the streak.
        var host = PlayerSave.Host(8, $"\"Player.Energy\": 3, \"Player.EnergyLastUse\": {lastUse}, \"Player.WinStreak\": 3");
        // Pause and resume are done once before the menu, so a round is saved in the background
        // before the exit.
        string output = host.Run("tap PlayButton", "wait 3", "pause", "resume", "tap MenuButton", "wait 1", "show",
            "tap ResumeButton", "tap MenuButton", "tap HintsButton", "wait 1", "show", "wait 3", "show",
            "tap HowToPlayCloseButton", "tap OptionsExitButton", "wait 1", "show", "tap ReplayButton", "wait 4", "pause");

        var shows = Shown.Shows(output);
        string options = Shown.Block(shows[0], "OptionsDialog");
        // In game the options dialog is titled PAUSE and offers resume and exit, but not restore
        // purchases.
        Assert.Equal("PAUSE", Shown.Label(options, "Title"));
        Assert.Contains("ResumeButton", options);
        Assert.Contains("OptionsExitButton", options);
        Assert.DoesNotContain("RestorePurchasesButton", options);
        Assert.Contains("Dialog closed: OptionsDialog (POSITIVE)", Shown.After(output, "tap ResumeButton")[0]);
        Assert.Contains("Dialog opened: HowToPlayDialog", Shown.After(output, "tap HintsButton")[0]);
        // The how-to-play dialog shows three boards, each holding dice.
        foreach (string board in new[] { "TopBoard", "LeftBoard", "RightBoard" })
            Assert.Contains("[Dice", Shown.Block(shows[2], board));
        // The boards play by themselves: the top row has merged on between the two looks.
        Assert.NotEqual(Shown.Block(shows[1], "TopBoard"), Shown.Block(shows[2], "TopBoard"));
        Assert.Contains("Dialog closed: OptionsDialog (NEGATIVE)", Shown.After(output, "tap OptionsExitButton")[0]);
        // Exiting spends one energy, 3 → 2. The refill timer keeps counting from the saved time of
        // 20 minutes ago.
        Assert.Equal("2/5", Shown.Label(shows[3], "EnergyLabel"));
        Assert.StartsWith("09:", Shown.Label(shows[3], "EnergyTimer"));
        Assert.Contains("ResultDialog", shows[3]);
        // The round saved at the trip to the background is gone with the exit: the replay starts the level afresh.
        Assert.Contains("GameAnalytics: progression Start Level 0008", Shown.After(output, "wait 4")[0]);
        var saved = PlayerSave.Read(host);
        Assert.Equal(2, (int)saved["Player.Energy"]);
        Assert.Equal(lastUse, (long)saved["Player.EnergyLastUse"]);
        // The exit counts as a loss and resets the streak.
        Assert.Equal(0, (int)saved["Player.WinStreak"]);
        Assert.DoesNotContain("Exception", output);
    }

    [Fact]
    public void TheHintButtonShowsHowToPlayUpToLevel25Only()
    {
        // Level 25 is the last one that has the hint button.
        string output = PlayerSave.Host(25).Run("tap PlayButton", "wait 3", "tap HintButton");
        Assert.Contains("Dialog opened: HowToPlayDialog", Shown.After(output, "tap HintButton")[0]);
        output = PlayerSave.Host(26).Run("tap PlayButton", "wait 3", "show");
        Assert.DoesNotContain("HintButton", Shown.Shows(output)[0]);
    }

    [Fact]
    public void BackAsksBeforeQuittingTheMenuAndPausesTheGame()
    {
        string output = PlayerSave.Host(8).Run("back", "tap ExitConfirmationPlayButton", "tap PlayButton", "wait 3",
            "back", "wait 1", "show", "tap OptionsExitButton", "wait 1", "tap ResultMenuButton", "wait 3",
            "back", "tap ExitConfirmationExitButton", "tap PlayButton");

        // One slice after each back: in the menu, in game, and after the result screen's return to
        // the menu.
        var backs = Shown.After(output, "back");
        Assert.Contains("Dialog opened: ExitConfirmationDialog", backs[0]);
        Assert.Contains("Dialog closed: ExitConfirmationDialog (NEGATIVE)", Shown.After(output, "tap ExitConfirmationPlayButton")[0]);
        Assert.Contains("Dialog opened: OptionsDialog", backs[1]);
        // Back in game opens the pause variant of the options dialog.
        Assert.Equal("PAUSE", Shown.Label(Shown.Shows(output)[0], "Title"));
        Assert.Contains("Dialog opened: ExitConfirmationDialog", backs[2]);
        Assert.Contains("Dialog closed: ExitConfirmationDialog (POSITIVE)", output);
        // Exit quits: the command after it is never read.
        Assert.Single(Shown.After(output, "tap PlayButton"));
    }
}
