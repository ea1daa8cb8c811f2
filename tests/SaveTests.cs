/*
 * The file sets up an in-process harness for the game and tests saving and restoring. InGame
 * points the save folder at a fresh temp directory through PERSISTENT_DATA_PATH and captures the
 * console. Its Launch clears static state left by the previous boot, through reflection, and then
 * boots. InProcessCollection makes those tests run one at a time, because they share statics and
 * an environment variable. SaveTests scripts a Host. InProcessTests calls the engine directly: it
 * checks scrolling, the cups dialog, the daily bonus, restoring a round from its backup, and
 * reading back levels and pieces.
 */
using System.Collections;
using System.Reflection;
using Hive;
using Hive.GameCenter;
using Hive.InAppPurchases;
using Hive.Unity;
using TouchScript.Gestures;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Tests;

/// <summary>In-process tests share the engine's static state and the save folder variable: they run alone, one at a time.</summary>
[CollectionDefinition("InProcess", DisableParallelization = true)]
public class InProcessCollection
{
}

/// <summary>The game run in this process as the host runs it: its own save folder, the console captured.</summary>
public sealed class InGame : IDisposable
{
    /// <summary>
    /// Holds the original console so Dispose can put it back.
    /// </summary>
    private readonly TextWriter _console = Console.Out;
    private readonly StringWriter _log = new StringWriter();

    public InGame(string playerJson = null)
    {
        // DataPath is already set here, since property initializers run before the constructor
        // body.
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", DataPath);
        if (playerJson != null)
            File.WriteAllText(Path.Combine(DataPath, "PlayerData.json"), playerJson);
        // Everything the game prints from here on goes to Log.
        Console.SetOut(_log);
    }

    /// <summary>
    /// Each instance gets its own new temp folder, so saves never leak between tests.
    /// </summary>
    public string DataPath { get; } = Directory.CreateTempSubdirectory("game-test-").FullName;
    public string Log => _log.ToString();

    /// <summary>Boots the boot scene (the main menu follows) and runs a second.</summary>
    public void Launch()
    {
        // Must run before Boot, so that the second launch in a test rebuilds the player and
        // services from disk.
        ForgetLastLaunch();
        Engine.Boot("Boot");
        Engine.Run(1);
    }

    /// <summary>
    /// What a new process would start without: the player object (its events), the services' registrations
    /// and the cups cache (its prefabs died with the last boot).
    /// </summary>
    static void ForgetLastLaunch()
    {
        // Fields are looked up by name; if one is renamed, GetField returns null and the next call
        // throws NullReferenceException.
        const BindingFlags all = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
        ((IDictionary)typeof(PlayerData).GetField("_instances", all).GetValue(null)).Clear();
        // Nulling the event's field drops every handler the last boot subscribed.
        typeof(GameCenter).GetField("LeaderboardChanged", all).SetValue(null, null);
        GameCenter.Leaderboards.Clear();
        GameCenter.Achievements.Clear();
        InAppPurchases.Products.Clear();
        typeof(Cups).GetField("_cups", all).SetValue(null, null);
    }

    public void Run(float seconds) => Engine.Run(seconds);

    /// <summary>
    /// Returns the first active object with exactly this name, or null.
    /// </summary>
    public GameObject Find(string name) => Engine.ActiveObjects().FirstOrDefault(go => go.name == name);

    public void Tap(string name)
    {
        var go = Find(name);
        // A Button is pressed if there is one; otherwise the object's TapGesture is tapped. A name
        // that is not found throws.
        if (go.GetComponent<Button>() is Button button)
            button.Press();
        else
            go.GetComponent<TapGesture>().Tap();
        // Half a second lets the tap's effects and transitions play out.
        Engine.Run(0.5f);
    }

    public void Dispose()
    {
        // Restores the console and clears the variable, but leaves the temp folder on disk.
        Console.SetOut(_console);
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", null);
    }
}

public class SaveTests
{
    /// <summary>
    /// Takes the show-th show block and keeps the lines from "  Board" up to "  BigObjectsManager",
    /// without any line naming a Crystal.
    /// </summary>
    static string Board(string output, int show) =>
        string.Join("\n", output.Replace("\r", "").Split("> show")[show].Split("\n")
            .SkipWhile(l => l != "  Board").TakeWhile(l => l != "  BigObjectsManager").Where(l => !l.Contains("Crystal")));

    [Fact]
    public void PauseSavesTheRoundAndNotificationsAndANewLaunchResumesIt()
    {
        var host = PlayerSave.Host(8);
        // Energy is emptied, then refilled through the video before play. "Whoosh!" leaves one
        // move, and the final pause saves the round.
        string first = host.Run("menu MainMenu Empty Energy", "pause", "resume", "tap PlayButton", "wait 1",
            "tap EnergyVideoButton", "wait 4", "menu GameManager Whoosh! And one move left!", "wait 1", "show", "pause");
        Assert.True(File.Exists(Path.Combine(host.DataPath, "session.dat")));
        // A new launch: Play should resume the saved round rather than start the level.
        string second = host.Run("tap PlayButton", "wait 3", "show");

        // The energy-restored time is read from the log and turned into UTC to compare with now.
        var energyFull = DateTime.Parse(System.Text.RegularExpressions.Regex.Match(first, @"EnergyRestored at (\S+ \S+):").Groups[1].Value).ToUniversalTime();
        // The full refill time must land 145 to 151 minutes ahead.
        Assert.InRange((energyFull - DateTime.UtcNow).TotalMinutes, 145, 151);
        Assert.Contains("LocalNotifications: DailyBonus at", first);
        Assert.Contains("LocalNotifications: cancel all (2)", first);
        Assert.Equal(2, (int)PlayerSave.Read(host)["Player.Energy"]);
        Assert.Contains("MovesCounter\n    Label \"1\"", second.Replace("\r", ""));
        Assert.Contains("Dice(Clone) [Dice", Board(second, 1));
        // The resumed board must match the board shown before the pause.
        Assert.Equal(Board(first, 1), Board(second, 1));
        // A resumed crystal shows its sprite before it ever moves.
        Assert.DoesNotMatch(@"Crystal\(Clone\)\r?\n", second);
    }
}

[Collection("InProcess")]
public class InProcessTests
{
    [Fact]
    public void ScrollFollowsTheDragStopsElasticallyGlidesAndReportsTheBorder()
    {
        using var game = new InGame();
        game.Launch();
        // The camera is placed at the position the scroll test assumes.
        new GameObject("Camera").AddComponent<Camera>().transform.position = new Vector3(384, 512, -100);
        var frame = new GameObject("Frame").AddComponent<RectTransform>();
        frame.sizeDelta = new Vector2(200, 200);
        var panel = new GameObject("Panel");
        panel.AddComponent<RectTransform>().SetParent(frame, false);
        var scroll = panel.AddComponent<Scroll>();
        scroll.ActiveAxis = Scroll.Axis.X;
        // A 600-wide area in a 200-wide frame leaves (600 − 200) / 2 = 200 of travel each way.
        scroll.Borders = new Rect(0, 0, 600, 200);
        scroll.ElasticZone = 50;
        var borders = new List<Border>();
        // Records each border in the order it is reached.
        scroll.OnBorderReached += (s, border) => borders.Add(border);
        var gesture = panel.GetComponent<TransformGesture>();
        // One short run lets the new components start before the first drag.
        game.Run(0.1f);

        // Free range ±(600 - 200) / 2; the drag is followed on X only.
        gesture.Pan(new Vector3(100, 40, 0));
        // The Y part of the drag (40) is dropped because only X is active.
        Assert.Equal(new Vector2(100, 0), (Vector2)panel.transform.localPosition);
        // Released, it glides on to the right at the last step's speed, reaches the border and ends inside it.
        var glide = Frames(game, panel);
        Assert.True(glide[0] > 100);
        Assert.InRange(glide.Max(), 150, 250);
        Assert.InRange(glide[^1], 100, 200);
        Assert.Equal(new[] { Border.Right }, borders);

        // Dragged on 800 to the left, it is held within ElasticZone past the border; on release its fast fling goes
        // no further, so it springs back by that zone to the border (short of it by the bounce's last step).
        gesture.Pan(new Vector3(-800, 0, 0));
        // −800 is held past −200 by at most the 50-wide elastic zone, so it ends between −250 and
        // −201.
        Assert.InRange(panel.transform.localPosition.x, -250, -201);
        // After release it springs back to about −200.
        Assert.InRange(Frames(game, panel)[^1], -202, -198);
        Assert.Equal(new[] { Border.Right, Border.Left }, borders);

        gesture.Pan(new Vector3(20, 0, 0));
        float released = panel.transform.localPosition.x;
        // Measures how far a plain 20-unit drag glides, as the baseline for the next check.
        float glided = Frames(game, panel)[^1] - released;
        // A touch during the glide stops it; the next release glides afresh, as far as the first.
        gesture.Pan(new Vector3(20, 0, 0));
        // The second drag lands mid-glide; the 0.3-second run follows that interrupted glide.
        game.Run(0.3f);
        gesture.Pan(new Vector3(20, 0, 0));
        released = panel.transform.localPosition.x;
        Assert.InRange(Frames(game, panel)[^1] - released, glided - 1, glided + 1);
        // A flick of a single step glides at that step's speed.
        gesture.Pan(new Vector3(20, 0, 0), 1);
        released = panel.transform.localPosition.x;
        var flick = Frames(game, panel);
        // The first frame after a one-step flick moves about that step's 20 units.
        Assert.InRange(flick[0] - released, 19, 21);
    }

    /// <summary>
    /// Steps 120 frames of 1/60 s, two seconds in all, and records X after each.
    /// </summary>
    static List<float> Frames(InGame game, GameObject panel)
    {
        var xs = new List<float>();
        for (int i = 0; i < 120; i++)
        {
            game.Run(1 / 60f);
            xs.Add(panel.transform.localPosition.x);
        }
        return xs;
    }

    [Fact]
    public void CupsDialogShowsEarnedCupsAndShadesTheRest()
    {
        // A save at level 35 decides how many cups are earned.
        using var game = new InGame(PlayerSave.At(35));
        game.Launch();
        // Opens the dialog directly, without any menu tap.
        DialogManager.Instance.OpenDialog(new DialogIntention<AnimationInTransition, AnimationOutTransition>("CupsDialog"));
        game.Run(1);

        var cups = Object.FindObjectOfType<CupsDialog>().Cups.Select(c => c.CupType);
        // Three earned cups followed by six shaded ones, in this order.
        Assert.Equal(new[] { Cup.Type.Bronze, Cup.Type.Silver, Cup.Type.Gold, Cup.Type.ShadeBasic, Cup.Type.ShadeFlames,
            Cup.Type.ShadeFlames, Cup.Type.ShadeCrystals1, Cup.Type.ShadeCrystals2, Cup.Type.ShadeCrystals3 }, cups);
        Assert.NotNull(game.Find("Gold(Clone)"));
        game.Tap("CupsCloseButton");
        Assert.Contains("Dialog closed: CupsDialog", game.Log);
    }

    [Fact]
    public void DailyBonusClaimsTheDayOnceAndRestartsTheStreakAfterTwoDays()
    {
        // (days since the last claim, saved day) -> (day claimed, credits won, saved day after); day 6 is followed by day 1.
        (double ago, int day, int claimed, int won, int next)[] cases =
            { (0.5, 2, -1, 0, 2), (1.5, 4, 4, 75, 5), (2.5, 4, 0, 25, 1), (1.9, 6, 6, 150, 1) };
        foreach (var (ago, day, claimed, won, next) in cases)
        {
            // A new game and save folder for each case, disposed at the end of its loop pass.
            using var game = new InGame(
                $"{{\"Player.Level\": 8, \"Player.LevelsVersion\": 3, \"Player.DailyBonus.Num\": {day}, \"Player.DailyBonus.Taken\": true, " +
                $"\"Player.DailyBonus.LastTime\": {DateTime.UtcNow.AddDays(-ago).Ticks}}}");
            game.Launch();
            // Four seconds settle the menu before the bonus is asked for.
            game.Run(4);
            GameManager.GetDailyBonus();
            game.Run(1);

            Assert.Equal(won > 0 ? 1 : 0, PlayerSave.Count(game.Log, "Dialog opened: DailyBonusDialog"));
            Assert.Equal(50 + won, Player.Instance.Credits);
            Assert.Equal(next, Player.Instance.DailyBonus);
            // A case that claims nothing (−1) has no day label to check.
            if (claimed >= 0)
                Assert.Equal("Today!", game.Find("Bonuses" + claimed).GetComponentInChildren<TextLabel>().Text);
        }
    }

    /// <summary>
    /// Writes one line per cell in ForeachMode.All: its name, "off" if inactive, and any content's
    /// type, level and protection. Two boards match only if every cell matches.
    /// </summary>
    static string Describe(Board board)
    {
        var cells = new List<string>();
        board.Foreach(cell =>
        {
            var content = cell.Content;
            var protection = (content as ProtectableObject)?.Protection;
            cells.Add(cell.name + (cell.Active ? "" : " off") + (content == null ? "" : $" {content.Type} {content.Level} {protection?.Type}"));
            return true;
        }, global::Board.ForeachMode.All);
        return string.Join("\n", cells);
    }

    [Fact]
    public void SavedRoundComesBackFromItsBackupWithProtectionsAndCountersElseStartsAfresh()
    {
        using var game = new InGame(PlayerSave.At(91));
        game.Launch();
        game.Tap("PlayButton");
        game.Run(3);
        var session = GameSession.Instance;
        // Distinct counter values, so a restore from the wrong copy or a default would show.
        session.Moves = 7;
        session.Scores = 3;
        session.MovesToUfo = 12;
        session.SkullRest = 4;
        session.FiveDiceCreated = 2;
        string board = Describe(GameManager.Instance.Board);
        // The level 91 board has five DoubleIce protections, which the restore must keep.
        Assert.Equal(5, PlayerSave.Count(board, " DoubleIce"));
        session.Save();
        string file = Path.Combine(game.DataPath, GameSession.FILE_NAME);
        var bytes = File.ReadAllBytes(file);
        // Flips every bit of one byte, so the main file fails to load and the backup is used.
        bytes[20] ^= 0xFF;
        File.WriteAllBytes(file, bytes);

        game.Launch();
        game.Tap("PlayButton");
        game.Run(3);

        Assert.Contains("Loading 'session.dat' can't be done", game.Log);
        // After restoring, the main file is rewritten to equal the backup.
        Assert.Equal(File.ReadAllBytes(file + ".bak"), File.ReadAllBytes(file));
        Assert.Equal(board, Describe(GameManager.Instance.Board));
        session = GameSession.Instance;
        Assert.Equal((7, 3, 12, 4, 2), (session.Moves, session.Scores, session.MovesToUfo, session.SkullRest, session.FiveDiceCreated));

        // Both copies damaged: a fresh round of the level.
        File.WriteAllBytes(file, new byte[40]);
        File.WriteAllBytes(file + ".bak", new byte[40]);
        game.Launch();
        game.Tap("PlayButton");
        game.Run(3);
        // 36 is the level's starting move count, so the round began afresh.
        Assert.Equal(36, GameSession.Instance.Moves);
        // The unreadable file is removed.
        Assert.False(File.Exists(file));
    }

    [Fact]
    public void LevelAndPiecesReadBackWhatTheyWrite()
    {
        using var game = new InGame(PlayerSave.At(91));
        game.Launch();
        game.Tap("PlayButton");
        game.Run(2);

        // The level header, as in the file, and as an old version 3 record (five extra ints, no skull type).
        byte[] file = Resources.Load<TextAsset>("Levels/Constructed/level91").bytes;
        var reader = new BinaryReader(new MemoryStream(file));
        var level = new Level(reader);
        var written = new MemoryStream();
        level.Serialize(new BinaryWriter(written));
        // Writing the read header gives back exactly the bytes the reader consumed.
        Assert.Equal(file.Take((int)reader.BaseStream.Position), written.ToArray());
        // Level 91 has 36 moves, a target of 5, 8 spawners and DoubleIce skulls.
        Assert.Equal((36, 5, 8, Protection.Types.DoubleIce), (level.Moves, level.Target, level.BigObjectsSpawners.Count, level.SkullsType));
        // The last 4 bytes (the skull type) are dropped, 20 zero bytes (five ints) are appended,
        // and the version byte is set to 3.
        var v3 = written.ToArray()[..^4].Concat(new byte[20]).ToArray();
        v3[0] = 3;
        reader = new BinaryReader(new MemoryStream(v3));
        var old = new Level(reader);
        // Version 3 headers read as Ice skulls and consume the whole record.
        Assert.Equal((36, Protection.Types.Ice, v3.Length), (old.Moves, old.SkullsType, (int)reader.BaseStream.Position));

        // Pieces: protections kept, random obstacles resolved for the round, negative dice from the player's slots.
        var stream = new MemoryStream();
        var writer = new BinaryWriter(stream);
        var zero = Object.Instantiate(Objects.Zero);
        zero.SetProtection(Object.Instantiate(Objects.Moss), false);
        zero.Serialize(writer);
        var dice = Object.Instantiate(Objects.Dice);
        dice.Level = 4;
        dice.SetProtection(Object.Instantiate(Objects.DoubleIce), false);
        dice.Serialize(writer);
        var obstacle = Object.Instantiate(Objects.RandomObstacle);
        // The random obstacle is written twice, once at the player's RandObstacles level and once
        // at the other one, and reads back as Zero and then as Skull.
        obstacle.Level = Player.Instance.RandObstacles;
        obstacle.Serialize(writer);
        obstacle.Level = 1 - Player.Instance.RandObstacles;
        obstacle.Serialize(writer);
        // A hand-written dice record with a negative level, which reads back with the level in the
        // player's RandDice slot 2.
        writer.Write((byte)FieldObject.Types.Dice);
        writer.Write(-5);
        writer.Write(1);
        writer.Write(-1);
        // A hand-written crystal record.
        writer.Write((byte)FieldObject.Types.Crystal);
        writer.Write(0);
        writer.Write(2);
        writer.Write(7L);

        reader = new BinaryReader(new MemoryStream(stream.ToArray()));
        // All six pieces are read with the current board version.
        var read = Enumerable.Range(0, 6).Select(_ => FieldObject.Deserialize(reader, global::Board.VERSION)).ToArray();
        // Every written byte must be consumed, so no record reads short or long.
        Assert.Equal(stream.Length, reader.BaseStream.Position);
        Assert.Equal((FieldObject.Types.Zero, Protection.Types.Moss), (read[0].Type, ((ProtectableObject)read[0]).Protection.Type));
        Assert.Equal((FieldObject.Types.Dice, 4, Protection.Types.DoubleIce), (read[1].Type, read[1].Level, ((ProtectableObject)read[1]).Protection.Type));
        Assert.Equal(FieldObject.Types.Zero, read[2].Type);
        Assert.IsAssignableFrom<Skull>(read[3]);
        // The skull takes its level from the current level's SkullValue.
        Assert.Equal((FieldObject.Types.Skull, GameManager.Instance.Level.SkullValue), (read[3].Type, read[3].Level));
        Assert.Equal(Player.Instance.RandDice[2], read[4].Level);
        Assert.Equal(FieldObject.Types.Crystal, read[5].Type);
    }
}
