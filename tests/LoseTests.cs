/*
 * Shown parses the host's echoed transcript. After cuts it into the output of each run of a
 * command, and Block, Label and Sprite read the indented object tree that show prints. LoseTests
 * plays rounds down to their last move and checks the turns-out, game-over and result dialogs, the
 * credits and energy charged, and the saved files.
 */
namespace Tests;

/// <summary>Reading what the host printed.</summary>
internal static class Shown
{
    /// <summary>What each run of COMMAND printed, up to the next command.</summary>
    public static string[] After(string output, string command) =>
        output.Split("\n> " + command + "\n").Skip(1).Select(s => ("\n" + s).Split("\n> ")[0]).ToArray();

    /// <summary>
    /// After prepends a newline to each piece before cutting at the next echo, so a command that
    /// printed nothing yields "" rather than the next command's text. Shows reuses After with the
    /// show command.
    /// </summary>
    public static string[] Shows(string output) => After(output, "show");

    /// <summary>The lines nested under object NAME in a `show` listing.</summary>
    public static string Block(string show, string name)
    {
        var lines = show.Split('\n');
        // Matching the name alone, or the name followed by a space, keeps a prefix such as Booster
        // from matching BoosterDestroy.
        int i = Array.FindIndex(lines, l => l.Trim() == name || l.TrimStart().StartsWith(name + " "));
        if (i < 0)
            return "";
        int depth = Indent(lines[i]);
        // The block ends at the first line no deeper than the named one. Indent counts an empty
        // line as 0, so a blank line also ends the block.
        return string.Join("\n", lines.Skip(i + 1).TakeWhile(l => Indent(l) > depth));
    }

    /// <summary>The text of label NAME, or of its Label child, in a `show` listing.</summary>
    public static string Label(string show, string name)
    {
        var lines = show.Split('\n');
        int i = Array.FindIndex(lines, l => l.Trim() == name || l.TrimStart().StartsWith(name + " \""));
        if (i < 0)
            return null;
        // A counter's text sits on the Label line under its name, e.g. MovesCounter followed by
        // Label "10". An inline label keeps its text on its own line.
        string line = lines[i].Contains('"') ? lines[i] : lines[i + 1];
        return line[(line.IndexOf('"') + 1)..line.LastIndexOf('"')];
    }

    /// <summary>The sprite in cell (x, y) of board BOARD in a `show` listing, e.g. "Dice5"; null when empty.</summary>
    public static string Sprite(string show, string board, int x, int y)
    {
        string content = Block(Block(show, board), $"Cell[{x}, {y}]").Split('\n').FirstOrDefault(l => l.Contains(" ["));
        // From "Dice(Clone) [Dice5]" this cuts out "Dice5", with ^1 dropping the closing bracket.
        // An empty cell has no such line and gives null.
        return content?[(content.IndexOf(" [") + 2)..^1];
    }

    private static int Indent(string line) => line.Length == 0 ? 0 : line.Length - line.TrimStart().Length;
}

public class LoseTests
{
    /// <summary>
    /// Sent right before a swipe, so that the swipe spends the last move and the turns-out dialog
    /// opens.
    /// </summary>
    private const string OneMoveLeft = "menu GameManager Whoosh! And one move left!";

    [Fact]
    public void OutOfMovesOffersTurnsForCreditsThenGameOverSpendsEnergyAndShowsTheResult()
    {
        // Level 6 holds fours at (3, 2) and its neighbours: two sure merges to spend the last moves.
        var host = PlayerSave.Host(6, "\"Tutorial.Booster.Plus\": true");
        string output = host.Run("tap PlayButton", "wait 3", OneMoveLeft, "swipe Cell[3, 2] right", "wait 2", "pause", "resume",
            "tap ContinueButton", "wait 1", "show",
            OneMoveLeft, "swipe Cell[2, 2] right", "wait 2", "tap TurnsOutCloseButton", "wait 5", "show",
            "tap ResultMenuButton", "wait 3", "pause");

        Assert.Contains("Dialog opened: TurnsOutDialog", Shown.After(output, "swipe Cell[3, 2] right")[0]);
        Assert.Contains("Dialog closed: TurnsOutDialog (POSITIVE)", Shown.After(output, "tap ContinueButton")[0]);
        var shows = Shown.Shows(output);
        Assert.Equal("10", Shown.Label(shows[0], "MovesCounter"));
        Assert.Equal("25", Shown.Label(shows[0], "CreditsCounter"));
        Assert.Contains("Dialog opened: TurnsOutDialog", Shown.After(output, "swipe Cell[2, 2] right")[0]);
        Assert.Contains("Dialog opened: GameOverDialog", Shown.After(output, "tap TurnsOutCloseButton")[0]);
        Assert.Contains("Dialog opened: ResultDialog", Shown.After(output, "wait 5")[0]);
        // Losing cost one energy, shown and saved as 4.
        Assert.Equal("4/5", Shown.Label(shows[1], "EnergyLabel"));
        Assert.Contains("ReplayButton", shows[1]);
        // The second run of wait 3 is the one after ResultMenuButton; the first follows
        // PlayButton.
        Assert.Contains("Scene loaded: MainMenu", string.Concat(Shown.After(output, "tap ResultMenuButton")[0], Shown.After(output, "wait 3")[1]));
        var saved = PlayerSave.Read(host);
        Assert.Equal(4, (int)saved["Player.Energy"]);
        Assert.Equal(25, (int)saved["Player.Credits"]);
        Assert.False(File.Exists(Path.Combine(host.DataPath, "session.dat")), "the lost round's session was kept");
        Assert.DoesNotContain("Exception", output);
    }

    [Fact]
    public void ContinueNeedsCreditsAndTheVideoContinueIsOfferedOncePerRound()
    {
        // Ten credits are not enough to continue, so ContinueButton leaves the dialog open and the
        // video is the way on.
        var host = PlayerSave.Host(6, "\"Tutorial.Booster.Plus\": true, \"Player.Credits\": 10");
        string output = host.Run("tap PlayButton", "wait 3", OneMoveLeft, "swipe Cell[3, 2] right", "wait 2",
            "tap ContinueButton", "wait 1", "show", "tap TurnsOutVideoButton", "wait 1", "show",
            OneMoveLeft, "swipe Cell[2, 2] right", "wait 2", "show");

        var shows = Shown.Shows(output);
        Assert.DoesNotContain("Dialog closed", Shown.After(output, "tap ContinueButton")[0]);
        Assert.Contains("TurnsOutVideoButton", shows[0]);
        Assert.Contains("Dialog closed: TurnsOutDialog (POSITIVE)", Shown.After(output, "tap TurnsOutVideoButton")[0]);
        // The video adds 10 moves without touching the credits.
        Assert.Equal("10", Shown.Label(shows[1], "MovesCounter"));
        Assert.Equal("10", Shown.Label(shows[1], "CreditsCounter"));
        // On the second turns-out, only the credits continue is offered.
        string second = Shown.Block(shows[2], "TurnsOutDialog");
        Assert.Contains("ContinueButton", second);
        Assert.DoesNotContain("TurnsOutVideoButton", second);
    }

    [Fact]
    public void ReplayWithTheLastEnergySpentGoesToTheMenuAndOffersEnergy()
    {
        // Play spends the single energy, so Replay finds none left and falls back to the menu with
        // the energy dialog.
        var host = PlayerSave.Host(8, "\"Player.Energy\": 1");
        string output = host.Run("tap PlayButton", "wait 3", "tap MenuButton", "tap OptionsExitButton", "wait 1",
            "tap ReplayButton", "wait 4");

        string replay = string.Concat(Shown.After(output, "tap ReplayButton")[0], Shown.After(output, "wait 4")[0]);
        Assert.Contains("Scene loaded: MainMenu", replay);
        Assert.Contains("Dialog opened: EnergyDialog", replay);
        Assert.DoesNotContain("Scene loaded: Gameplay", replay);
    }
}
