using System.Security.Cryptography;
using System.Text.RegularExpressions;
using UnityEngine;

namespace Tests;

/// <summary>
/// Play, moves, lightning, crystals, obstacles and the win through the host, and the rules they rest on.
/// Tutorial boards are fixed by their level files; other boards are written as a saved round (session.dat).
/// </summary>
public class GameplayTests
{
    [Fact]
    public void PlayLoadsTheTutorialLevelWithLabelsTextAndHandTheBoostersFromLevelFourOrTheEnergyDialog()
    {
        string tutorial = new Host().Run("tap PlayButton", "wait 3", "show");
        Assert.Contains("GameAnalytics: design UniqueStart:Tutorial01", tutorial);
        Assert.Contains("Scene loaded: Gameplay\nSfx: ui_field_appear", tutorial);
        string show = Shows(tutorial)[0];
        Assert.Equal("15", Counter(show, "MovesCounter"));
        Assert.Equal("0", Counter(show, "ScoresCounter"));
        Assert.Contains("LevelLabel \"\"", show);
        Assert.Contains("BackText \"Match equal dice", show);
        Assert.Contains("Hand(Clone)", show);
        Assert.Contains("[Dice1]", Inside(show, 3, 4));
        Assert.Contains("[Dice1]", Inside(show, 3, 3));
        Assert.DoesNotContain("BoosterDestroy", show);

        show = Shows(PlayerSave.Host(4).Run("tap PlayButton", "wait 3", "show"))[0];
        Assert.Contains("LevelLabel \"LEVEL 4\"", show);
        Assert.Equal("30", Counter(show, "MovesCounter"));
        Assert.Contains("BoostersBar\n    BoosterDestroy\n", show);
        Assert.DoesNotContain("BoosterMax", show);

        string tired = PlayerSave.Host(4, $"\"Player.Energy\": 0, \"Player.EnergyLastUse\": {DateTime.UtcNow.Ticks}")
            .Run("tap PlayButton", "wait 2");
        Assert.Contains("Dialog opened: EnergyDialog", tired);
        Assert.DoesNotContain("Scene loaded: Gameplay", tired);
    }

    // The shuffle is a rule test below.
    [Fact]
    public void SwipeMergesEqualDiceThenTheColumnFallsAndRefillsAndAfterTenIdleSecondsAMoveGlows()
    {
        string output = new Host().Run("tap PlayButton", "wait 3", "swipe Cell[3, 4] down", "wait 2", "show", "wait 10", "show");
        Assert.Contains("Sfx: dice_fuse_2_", After(output, "swipe Cell[3, 4] down"));
        string[] shows = Shows(output);
        Assert.Contains("[Dice2]", Inside(shows[0], 3, 3));
        Assert.Equal("14", Counter(shows[0], "MovesCounter"));
        for (int y = 0; y < 8; y++)
            Assert.NotEqual("", Inside(shows[0], 3, y));
        Assert.DoesNotContain("(Clone)(Clone) [Dice", shows[0]);
        Assert.Equal(2, Regex.Matches(shows[1], @"Dice\(Clone\)\(Clone\) \[Dice").Count);
    }

    // The chain is a rule test below.
    [Fact]
    public void TwoFivesMergedStrikeTheirColumnDropTheCrystalAndTheTutorialGoesOn()
    {
        string output = PlayerSave.Host(-5).Run("tap PlayButton", "wait 3", "swipe Cell[4, 3] down", "wait 0.5", "show", "wait 6");
        Assert.Contains("Sfx: dice_combo", After(output, "swipe Cell[4, 3] down"));
        Assert.Contains("LightningBoltPath(Clone)", Shows(output)[0]);
        Assert.Contains("Sfx: Crystal_land", output);
        Assert.Contains("GameAnalytics: design UniqueStart:Tutorial04", output);
        Assert.DoesNotContain("Dialog opened", output);
    }

    [Fact]
    public void ACrystalFallingOffTheFloorRaisesTheScoreAndReachingTheTargetWins()
    {
        var host = PlayerSave.Host(3);
        WriteRound(host, 1, OneCrystalToGo);
        string output = host.Run("tap PlayButton", "wait 3", "show", "swipe Cell[0, 0] right", "wait 5", "show");
        string[] shows = Shows(output);
        Assert.Equal("1", Counter(shows[0], "ScoresCounter"));
        Assert.Contains("Crystal(Clone)", Inside(shows[0], 0, 1));
        Assert.Contains("Sfx: crystal_shard_fly", output);
        Assert.Contains("GameAnalytics: progression Complete Level 0003 19", output);
        Assert.Contains("Dialog opened: MessageDialog", output);
        Assert.Contains("Text \"LEVEL COMPLETED!\"", shows[1]);
        Assert.DoesNotContain("CupDialog", output);

        // A round without a crystal gets one at the start; its spawn spin ends on the upright frame.
        host = PlayerSave.Host(3);
        WriteRound(host, 0, "# # # # # # # #", "# # # # # # # #", "# # # # # # # #", "# # # # # # # #", "# # # # # # # #",
            "# # # # # # # #", "# # # # # # # #", "# # # # # # # #", "1 1 3 # # # # #");
        Assert.Contains("Crystal(Clone) [Crystal1-0]", Shows(host.Run("tap PlayButton", "wait 3", "show"))[0]);
    }

    // A zero drops off the floor; the skull counts 2, 1, then freezes its neighbours; moss spreads
    // to its one free neighbour, but not on the turn a moss is broken; matching a frozen die breaks the ice.
    [Fact]
    public void ObstaclesZeroDropsSkullCountsDownAndFreezesMossSpreadsAndMatchingBreaksTheIce()
    {
        var host = PlayerSave.Host(52);
        WriteRound(host, 0,
            "# # # # # # # #", "# # # # # # # #", "# # # # # # # #", "# # # # # # # #", "# # # # # # # #",
            "# # # 3 # # # #",
            "# 4 # 3 # # # #",
            "2m 4 # Z # # S2 C",
            "3i 1 # 1 1 2 4 5");
        string output = host.Run("tap PlayButton", "wait 3", "show",
            "swipe Cell[3, 0] right", "wait 2", "show",
            "swipe Cell[1, 2] down", "wait 2", "show",
            "swipe Cell[4, 0] right", "wait 2", "show");
        string[] shows = Shows(output);
        Assert.Contains("Zero(Clone)", Inside(shows[0], 3, 1));
        Assert.Contains("Text \"2\"", Inside(shows[0], 6, 1));

        Assert.DoesNotContain("Zero(Clone)", shows[1]);
        Assert.Contains("Text \"1\"", Inside(shows[1], 6, 1));
        Assert.Contains("Moss(Clone)", Inside(shows[1], 1, 1));
        Assert.Contains("Sfx: green_leaves\n", After(output, "swipe Cell[3, 0] right"));

        string breakMoss = After(output, "swipe Cell[1, 2] down");
        Assert.Contains("Sfx: green_leaves_destroy", breakMoss);
        Assert.DoesNotContain("Sfx: green_leaves\n", breakMoss);
        Assert.Contains("Sfx: ice_skull_explode", breakMoss);
        Assert.Equal("", Inside(shows[2], 6, 1));
        Assert.Equal("Dice(Clone) [Dice5]", Inside(shows[2], 1, 1));
        foreach (int x in new[] { 5, 6, 7 })
            Assert.Contains("Ice(Clone)", Inside(shows[2], x, 0));
        Assert.DoesNotContain("Ice", Inside(shows[2], 4, 0));

        Assert.Contains("Sfx: ice_break", After(output, "swipe Cell[4, 0] right"));
        Assert.Equal("Dice(Clone) [Dice3]", Inside(shows[3], 5, 0));
        // The freed (4, 0) is filled diagonally from (3, 1).
        Assert.Equal("Dice(Clone) [Dice3]", Inside(shows[3], 4, 0));
        Assert.Equal("", Inside(shows[3], 3, 1));
    }

    [Fact]
    public void WinningATutorialGoesStraightOnAndAMilestoneShowsTheCupThenLevelCompleted()
    {
        var tutorial = PlayerSave.Host(-1);
        string output = tutorial.Run("tap PlayButton", "wait 3", "swipe Cell[4, 4] left",
            "swipe Cell[4, 5] right", "swipe Cell[4, 4] left", "swipe Cell[4, 3] right", "wait 8", "show", "pause");
        Assert.Contains("Sfx: dice_wrong\n", After(output, "swipe Cell[4, 4] left"));
        Assert.Contains("GameAnalytics: design UniqueStart:Level0001", output);
        Assert.DoesNotContain("Dialog opened", output);
        Assert.DoesNotContain("progression Complete", output);
        Assert.Contains("LevelLabel \"LEVEL 1\"", Shows(output)[0]);
        Assert.Equal(1, (int)PlayerSave.Read(tutorial)["Player.Level"]);

        var milestone = PlayerSave.Host(9);
        WriteRound(milestone, 1, OneCrystalToGo);
        output = milestone.Run("tap PlayButton", "wait 3", "swipe Cell[0, 0] right", "wait 5",
            "tap CupFullscreenTap", "wait 3", "show", "tap MessageFullscreenTap", "wait 3", "show", "pause");
        Assert.Contains("GameAnalytics: progression Complete Level 0009 19", output);
        Assert.Contains("Dialog opened: CupDialog", output);
        string[] shows = Shows(output);
        Assert.Contains("Text \"LEVEL COMPLETED!\"", shows[0]);
        Assert.Contains("LevelLabel \"LEVEL 10\"", shows[1]);
        Assert.Equal(10, (int)PlayerSave.Read(milestone)["Player.Level"]);
        Assert.Equal(1, (int)PlayerSave.Read(milestone)["Player.WinStreak"]);
    }

    // Rule: a swipe merges only onto an equal free die; an unequal one bumps back, and a move off the board,
    // of an iced die or onto double ice shakes. Only the merge costs a move.
    [Fact]
    public void MergeBumpAndBlockedMoves()
    {
        var host = PlayerSave.Host(8);
        WriteRound(host, 0,
            "# # # # # # # #C", "# # # # # # # #", "# # # # # # # #", "# # # # # # # #", "# # # # # # # #",
            "# # # # # # # #", "# # # # # # # #", "# # # # # # # #",
            "1 1 3 3 2i 2d 2 #");
        string output = host.Run("tap PlayButton", "wait 3",
            "swipe Cell[1, 0] right", "swipe Cell[2, 0] up", "swipe Cell[4, 0] right", "swipe Cell[6, 0] left",
            "wait 1", "show", "swipe Cell[0, 0] right", "wait 2", "show");
        Assert.Contains("Sfx: dice_wrong_move", After(output, "swipe Cell[1, 0] right"));
        Assert.Contains("Sfx: dice_wrong\n", After(output, "swipe Cell[2, 0] up"));
        Assert.Contains("Sfx: ice_tap", After(output, "swipe Cell[4, 0] right"));
        Assert.Contains("Sfx: dice_wrong\n", After(output, "swipe Cell[6, 0] left"));
        Assert.Contains("Sfx: dice_fuse_2_", After(output, "swipe Cell[0, 0] right"));
        string[] shows = Shows(output);
        Assert.Equal("20", Counter(shows[0], "MovesCounter"));
        Assert.Equal("Dice(Clone) [Dice1]", Inside(shows[0], 1, 0));
        Assert.Equal("Dice(Clone) [Dice3]", Inside(shows[0], 2, 0));
        Assert.Equal("19", Counter(shows[1], "MovesCounter"));
        Assert.Equal("", Inside(shows[1], 0, 0));
        Assert.Equal("Dice(Clone) [Dice2]", Inside(shows[1], 1, 0));
        Assert.StartsWith("Dice(Clone) [Dice2Iced]", Inside(shows[1], 5, 0));
        Assert.Equal("Dice(Clone) [Dice2]", Inside(shows[1], 6, 0));
    }

    // Rule: two fives strike their row; a five on it strikes its column across; iced dice lose the ice and stay,
    // the others are destroyed, and the bolts are gone.
    [Fact]
    public void LightningChainsAcrossAndIcedDiceOnlyLoseTheIce()
    {
        var host = PlayerSave.Host(8);
        WriteRound(host, 0,
            "# # # # # #C # #", "# # # # # # # #", "# # # # # # # #", "# # # # # # # #", "# # # # # # # #", "# # # # # # # #",
            "# # # # 4 # # 3",
            "# # # # 1 # # 3",
            "5 5 1 2i 5 # # 1");
        string output = host.Run("tap PlayButton", "wait 3", "swipe Cell[0, 0] right", "wait 3", "show");
        Assert.Equal(2, Regex.Matches(output, "Sfx: dice_combo").Count);
        string show = Shows(output)[0];
        Assert.Equal("Dice(Clone) [Dice2]", Inside(show, 3, 0));
        foreach (var (x, y) in new[] { (0, 0), (1, 0), (2, 0), (4, 0), (4, 1), (4, 2) })
            Assert.DoesNotContain("Dice", Inside(show, x, y));
        Assert.Equal("Dice(Clone) [Dice3]", Inside(show, 7, 0));
        Assert.DoesNotContain("LightningBoltPath", show);

        // A column's strike reaches its top row: a five resting there on an iced die strikes its row in turn.
        host = PlayerSave.Host(8);
        WriteRound(host, 0, "5 # # # # #C # #", "# # # # # # # #", "# # # # # # # #", "# # # # # # # #", "# # # # # # # #",
            "# # # # # # # #", "1i # # # # # # #", "5 # # # # # # #", "5 # # # # # # #");
        output = host.Run("tap PlayButton", "wait 3", "swipe Cell[0, 1] down", "wait 3");
        Assert.Equal(2, Regex.Matches(output, "Sfx: dice_combo").Count);
    }

    // Rule: the cells under a big piece are kept for it, so a wide crystal falls once they are emptied and drops off the
    // floor for its width; zeros and skulls falling off the board count for their achievements.
    [Fact]
    public void AWideCrystalFallsWhenItsCellsAreEmptiedAndDroppedObstaclesAreCounted()
    {
        var host = PlayerSave.Host(100);
        WriteRound(host, 0,
            "# # # # # #C # #", "# # # # # # # #", "# # # # # # # #", "# # # # # # # #", "# # # # # # # #", "# # # # # # # #",
            "# # # # # # # #",
            "3 C2 . 4 4 # # #",
            "5 1 1 2 4 # Z S1");
        string output = host.Run("tap PlayButton", "wait 3", "swipe Cell[1, 0] right", "wait 2", "show", "swipe Cell[2, 0] right", "wait 4", "show", "pause");
        string[] shows = Shows(output);
        Assert.StartsWith("CrystalBig(Clone)", Inside(shows[0], 1, 1));
        Assert.Equal("", Inside(shows[0], 1, 0));
        Assert.DoesNotContain("CrystalBig", shows[1]);
        Assert.Equal("2", Counter(shows[1], "ScoresCounter"));
        // The saved round ends with the zeros and the skulls dropped, then its SHA-256.
        byte[] round = File.ReadAllBytes(Path.Combine(host.DataPath, "session.dat"));
        Assert.Equal(1, BitConverter.ToInt32(round, round.Length - 40));
        Assert.Equal(1, BitConverter.ToInt32(round, round.Length - 36));
    }

    // Rule: with no move left the board shuffles; a fourth shuffle in a row ends the game.
    [Fact]
    public void WithNoMoveLeftTheBoardShufflesAndTheFourthShuffleInARowEndsTheGame()
    {
        var host = PlayerSave.Host(3);
        WriteRound(host, 0,
            "# # # # # # # #C", "# # # # # # # #", "# # # # # # # #", "# # # # # # # #", "# # # # # # # #",
            "# # # # # # # #", "# # # # # # # #", "# # # # # # # #",
            "1 1 3 # # # # #");
        string output = host.Run("tap PlayButton", "wait 3", "swipe Cell[0, 0] right", "wait 8");
        Assert.Equal(3, Regex.Matches(output, "Sfx: booster_shuffle").Count);
        Assert.Contains("Dialog opened: GameOverDialog", output);
        Assert.Contains("GameAnalytics: progression Fail Level 0003", output);

        // One die left to shuffle ends the shuffle all the same; a double-iced die stays put beside an equal one.
        host = PlayerSave.Host(3);
        WriteRound(host, 0,
            "# # # # # # # #C", "# # # # # # # #", "# # # # # # # #", "# # # # # # # #", "# # # # # # # #",
            "# # # # # # # #", "# # # # # # # #", "# # # # # # # #",
            "1 1 3 2d 2 # # #");
        output = host.Run("tap PlayButton", "wait 3", "swipe Cell[0, 0] right", "wait 8", "show");
        Assert.StartsWith("Dice(Clone) [Dice2Iced]", Inside(Shows(output)[0], 3, 0));
        host = PlayerSave.Host(3);
        WriteRound(host, 0,
            "# # # # # # # #C", "# # # # # # # #", "# # # # # # # #", "# # # # # # # #", "# # # # # # # #",
            "# # # # # # # #", "# # # # # # # #", "# # # # # # # #",
            "1 1 # # # # # #");
        Assert.Contains("Dialog opened: GameOverDialog", host.Run("tap PlayButton", "wait 3", "swipe Cell[0, 0] right", "wait 8"));
    }

    // Rule: player levels -7..-1 are the tutorial files level01..07 (each 15 moves for one crystal), lower
    // levels clamp to the first, and 1..150 are the constructed files.
    [Fact]
    public void TutorialLevelsMinusSevenToMinusOneLoadTutorialFilesOneToSeven()
    {
        string[] files = { "level01", "level02", "level03", "level04", "level05", "level06", "level07" };
        for (int level = -7; level <= -1; level++)
        {
            string path = Levels.GetPath(level);
            Assert.Equal("Levels/Tutorial/" + files[level + 7], path);
            var header = new Level(new BinaryReader(new MemoryStream(Resources.Load<TextAsset>(path).bytes)));
            Assert.Equal((15, 1), (header.Moves, header.Target));
        }
        Assert.Equal("Levels/Tutorial/level01", Levels.GetPath(-10));
        Assert.Equal("Levels/Constructed/level01", Levels.GetPath(1));
        Assert.Equal("Levels/Constructed/level150", Levels.GetPath(150));
    }

    /// <summary>A board one crystal short of level 3's and 9's target of 2: merging (0, 0) right drops it.</summary>
    private static readonly string[] OneCrystalToGo =
    {
        "# # # # # # # #", "# # # # # # # #", "# # # # # # # #", "# # # # # # # #", "# # # # # # # #",
        "# # # # # # # #", "# # # # # # # #",
        "C # # # # # # #",
        "1 1 2 2 # # # #",
    };

    /// <summary>
    /// Writes a running round as GameSession saves it (Storage: the bytes, their SHA-256, and a .bak copy), with
    /// 20 moves left and no obstacle due. Rows from the top (h = 8, the spawners) down, cells left to right:
    /// "#" inactive, "." empty, "1".."5" a die (suffix m moss, i ice, d double ice), "Z" zero, "S2" skull, "C" crystal,
    /// "C2" a 2-wide crystal (the cell on its right "."); "#C" is a crystal parked in an inactive top cell,
    /// so no new crystal spawns.
    /// </summary>
    private static void WriteRound(Host host, int scores, params string[] rows)
    {
        var data = new MemoryStream();
        using (var w = new BinaryWriter(data))
        {
            w.Write(7); // GameSession version
            w.Write(2); // Board version
            for (int x = 0; x < 8; x++)
                for (int y = 0; y < 9; y++)
                {
                    string cell = rows[8 - y].Split(' ')[x], t = cell.TrimStart('#');
                    w.Write(cell[0] != '#');
                    w.Write(t != "" && t != ".");
                    if (t != "" && char.IsDigit(t[0]) || t == "Z")
                    {
                        w.Write((byte)(t == "Z" ? 1 : 0));
                        w.Write(t == "Z" ? 0 : t[0] - '0');
                        w.Write(1);
                        w.Write(t.Length == 1 ? -1 : "mid".IndexOf(t[1]));
                    }
                    else if (t.StartsWith('C') || t.StartsWith('S'))
                    {
                        w.Write((byte)(t == "C" ? 3 : t == "C2" ? 4 : 6));
                        w.Write(t[0] == 'C' ? 0 : t[1] - '0');
                        w.Write(0);
                    }
                }
            w.Write(scores);
            w.Write(20);
            w.Write(0);
            w.Write(false);
            foreach (int value in new[] { 99, 99, 99, 99, 35, 0, 0, 0, 0 })
                w.Write(value);
        }
        byte[] bytes = data.ToArray();
        bytes = bytes.Concat(SHA256.HashData(bytes)).ToArray();
        File.WriteAllBytes(Path.Combine(host.DataPath, "session.dat"), bytes);
        File.WriteAllBytes(Path.Combine(host.DataPath, "session.dat.bak"), bytes);
    }

    /// <summary>What the game printed from a command's echo to the next command.</summary>
    private static string After(string output, string command)
    {
        int start = output.IndexOf("> " + command + "\n");
        Assert.True(start >= 0, "not run: " + command);
        int end = output.IndexOf("\n> ", start + 1);
        return output.Substring(start, (end < 0 ? output.Length : end) - start) + "\n";
    }

    /// <summary>The listings printed by each `show`, in order.</summary>
    private static string[] Shows(string output) =>
        output.Split("> show\n").Skip(1).Select(s => s.Split("\n> ")[0]).ToArray();

    /// <summary>What Cell[x, y] holds in a listing, one object a part joined by "|", or "" when empty.</summary>
    private static string Inside(string show, int x, int y)
    {
        string[] lines = show.Split('\n');
        int i = Array.FindIndex(lines, l => l.Trim() == $"Cell[{x}, {y}]");
        Assert.True(i >= 0, $"Cell[{x}, {y}] not shown");
        int depth = lines[i].Length - lines[i].TrimStart().Length;
        return string.Join("|", lines.Skip(i + 1).TakeWhile(l => l.Length - l.TrimStart().Length > depth)
            .Select(l => l.Trim()).Where(l => !l.StartsWith("Sparkle")));
    }

    /// <summary>The label text of a UiBar counter.</summary>
    private static string Counter(string show, string name) =>
        Regex.Match(show, name + "\n *Label \"([^\"]*)\"").Groups[1].Value;
}
