/*
 * Runs one gameplay scene of the dice board. It loads a level either fresh or from a saved session
 * file, lays out and centres the board, and shows the boosters, tutorial hints and background that
 * fit the player's level. The OnMove and OnBoardStabilized delegates are where each turn is
 * counted and then judged. A judged turn can lead to a win with level up, a loss through the
 * turns-out, game-over and result dialogs, or the appearance of a UFO. State is shared through
 * GameSession.Instance for the current run and Player.Instance for persistent progress. Awake
 * publishes the singleton, OnLoaded builds the level, and Start wires the input and turn handlers.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;
using GameAnalyticsSDK;
using Hive;
using Tween;

[AddComponentMenu("Double Dice/Managers/Game Manager")]
public class GameManager : SceneScreen
{
    /// <summary>
    /// Set in Awake to the most recently awakened component; other code reaches the scene's manager
    /// through it.
    /// </summary>
    public static GameManager Instance;

    [Header("Work objects")]
    public Board Board;
    public BigObjectsManager BigObjectsManager;
    public TextLabel BackText;

    /// <summary>
    /// Backing field for the Booster property; always change it through the property so the glow,
    /// the tutorial hand and the booster views stay in step.
    /// </summary>
    [NonSerialized]
    private BoosterType _booster = BoosterType.None;
    [Header("Boosters")]
    public Transform BoostersBar;
    public BoosterView BoosterPlus;
    public BoosterView BoosterDestroy;
    public BoosterView BoosterMax;
    public BoosterView BoosterShuffle;
    public Button HintButton;

    [Header("Debug")]
    public Button DebugCredits;

    public Level Level;

    /// <summary>
    /// Size of this component's RectTransform in its own local units; CreateUfo uses its width to
    /// place the UFO just past the right edge.
    /// </summary>
    public Rect ScreenRect
    {
        get
        {
            return (transform as RectTransform).rect;
        }
    }

    /// <summary>
    /// Flipped on every move by OnMoveAction; read elsewhere to pick the side from which new
    /// objects come in.
    /// </summary>
    [HideInInspector]
    public bool FallingSide;

    /// <summary>
    /// Set once a win or loss is decided, so OnEndTurn ignores further stabilizations; cleared
    /// again only when the player accepts the turns-out offer.
    /// </summary>
    [HideInInspector]
    public bool LevelEnds;

    /// <summary>
    /// Counts of objects on the board, filled by the scan in PostLoad; OnMoveAction compares the
    /// zero and skull counts with the level limits.
    /// </summary>
    [HideInInspector]
    public int Crystals;

    [HideInInspector]
    public int Zeros;

    [HideInInspector]
    public int ZerosBig;

    [HideInInspector]
    public int Skulls;

    [HideInInspector]
    public int SkullsBig;

    /// <summary>
    /// Invoked for each player move; Start adds OnMoveAction, which spends a move and advances the
    /// spawn countdowns.
    /// </summary>
    public Action OnMove;
    /// <summary>
    /// Invoked when the board settles after a move; Start adds BigObjectsManager.OnEndTurn before
    /// OnEndTurn, so big objects finish their turn before win or loss is judged.
    /// </summary>
    public Action OnBoardStabilized;

    /// <summary>
    /// The single tutorial pointer on screen; DestroyTutorialHand removes it and, for some levels,
    /// marks that tutorial as passed.
    /// </summary>
    private tk2dSprite _tutorialHand;
    private Ufo _ufo;

    private bool _paused;
    /// <summary>
    /// Number of consecutive slow frames seen by Update while the wave effect is on.
    /// </summary>
    private int _fpsWarnings;
    /// <summary>
    /// True while a booster tutorial is waiting for its target dice; UseBooster then refuses any
    /// other booster choice.
    /// </summary>
    private bool _boosterLocked;

    /// <summary>
    /// Setting this also sets Time.timeScale to 0 or 1, so everything driven by scaled time,
    /// including WaitForSeconds, stops while paused.
    /// </summary>
    public bool Paused
    {
        get
        {
            return _paused;
        }
        set
        {
            _paused = value;
            Time.timeScale = _paused ? 0.0f : 1.0f;
        }
    }

    /// <summary>
    /// Selecting a booster highlights the cells it can be used on and marks its view as active;
    /// choosing None clears the highlight and removes any tutorial hand.
    /// </summary>
    public BoosterType Booster
    {
        get
        {
            return _booster;
        }
        set
        {
            // Re-selecting the current booster does nothing, which keeps the glow and the tutorial
            // hand from being rebuilt.
            if (_booster == value)
                return;

            switch (value)
            {
                case BoosterType.DestroyObject:
                    {
                        // On a level whose max, plus or shuffle tutorial is still pending, the
                        // destroy booster cannot be chosen, so that tutorial stays on its own
                        // booster.
                        if (!Player.Instance.BoosterMaxTutorialPassed && Player.Instance.Level == Const.MAX_BOOSTER_UNLOCKS_AT ||
                            !Player.Instance.BoosterPlusTutorialPassed && Player.Instance.Level == Const.PLUS_BOOSTER_UNLOCKS_AT ||
                            !Player.Instance.BoosterShuffleTutorialPassed && Player.Instance.Level == Const.SHUFFLE_BOOSTER_UNLOCKS_AT)
                        {
                            // Booster is locked.
                            return;
                        }

                        // The destroy tutorial glows only the one scripted cell, shows its prompt,
                        // locks other booster choices and moves the hand onto that cell's content.
                        if (!Player.Instance.BoosterDestroyTutorialPassed && Player.Instance.Level == Const.DESTROY_BOOSTER_UNLOCKS_AT)
                        {
                            Board.Glow(x => x.Cell.W == Tutorial.DESTROY_DICE.x && x.Cell.H == Tutorial.DESTROY_DICE.y, new FieldObject.Types[1]);

                            BackText.Text = Const.TUTORIALS[10];
                            _boosterLocked = true;

                            DestroyTutorialHand();
                            _tutorialHand = Tutorial.ShowHand(Board[Tutorial.DESTROY_DICE.x, Tutorial.DESTROY_DICE.y].Content.transform, default(Vector2), false);
                        }
                        else
                        {
                            // Outside its tutorial the destroy booster highlights with no cell
                            // filter.
                            Board.Glow(null, new FieldObject.Types[1]);
                        }
                        break;
                    }
                case BoosterType.UpDiceToMaxLevel:
                    {
                        // Blocked while the plus or shuffle tutorial is pending on this level.
                        if (!Player.Instance.BoosterPlusTutorialPassed && Player.Instance.Level == Const.PLUS_BOOSTER_UNLOCKS_AT ||
                            !Player.Instance.BoosterShuffleTutorialPassed && Player.Instance.Level == Const.SHUFFLE_BOOSTER_UNLOCKS_AT)
                        {
                            // Booster is locked.
                            return;
                        }

                        if (!Player.Instance.BoosterMaxTutorialPassed && Player.Instance.Level == Const.MAX_BOOSTER_UNLOCKS_AT)
                        {
                            Board.Glow(x => x.Cell.W == Tutorial.MAX_DICE.x && x.Cell.H == Tutorial.MAX_DICE.y, new FieldObject.Types[1]);

                            BackText.Text = Const.TUTORIALS[12];
                            _boosterLocked = true;

                            DestroyTutorialHand();
                            _tutorialHand = Tutorial.ShowHand(Board[Tutorial.MAX_DICE.x, Tutorial.MAX_DICE.y].Content.transform, default(Vector2), false);
                        }
                        else
                        {
                            // Only dice below level 5 are highlighted, since this booster raises a
                            // dice to the top level.
                            Board.Glow(x => x.Level < 5, new FieldObject.Types[1]);
                        }
                        break;
                    }
                case BoosterType.PlusLevel:
                    {
                        // Blocked only while the shuffle tutorial is pending on this level.
                        if (!Player.Instance.BoosterShuffleTutorialPassed && Player.Instance.Level == Const.SHUFFLE_BOOSTER_UNLOCKS_AT)
                        {
                            // Booster is locked.
                            return;
                        }

                        if (!Player.Instance.BoosterPlusTutorialPassed && Player.Instance.Level == Const.PLUS_BOOSTER_UNLOCKS_AT)
                        {
                            Board.Glow(x => x.Cell.W == Tutorial.PLUS_DICE.x && x.Cell.H == Tutorial.PLUS_DICE.y, new FieldObject.Types[1]);

                            BackText.Text = Const.TUTORIALS[14];
                            _boosterLocked = true;

                            DestroyTutorialHand();
                            _tutorialHand = Tutorial.ShowHand(Board[Tutorial.PLUS_DICE.x, Tutorial.PLUS_DICE.y].Content.transform, default(Vector2), false);
                        }
                        else
                        {
                            // Plus also highlights only dice below level 5.
                            Board.Glow(x => x.Level < 5, new FieldObject.Types[1]);
                        }
                        break;
                    }
                // None and Shuffle both land here; shuffle acts at once in UseBooster and never
                // stays selected.
                default:
                    {
                        DestroyTutorialHand();
                        Board.Glow(null, null);
                        break;
                    }
            }

            // Exactly one of the three selectable views is active, or none when the value is None
            // or Shuffle.
            BoosterPlus.Active = (value == BoosterType.PlusLevel);
            BoosterDestroy.Active = (value == BoosterType.DestroyObject);
            BoosterMax.Active = (value == BoosterType.UpDiceToMaxLevel);
            _booster = value;
        }
    }

    private void Awake()
    {
        Instance = this;

        // The debug credits button is removed on every run, so the scene never shows it.
        Destroy(DebugCredits.gameObject);
    }

    public override void OnLoaded(object data)
    {
        base.OnLoaded(data);

        // The scene must be opened with a LevelLoading value describing which level to play.
        LevelLoading levelLoading = (LevelLoading)data;
        if (levelLoading == null)
        {
            throw new FileNotFoundException("You need to pass LevelLoading struct as data while loading 'Gameplay' scene!");
        }

        // A built-in level with a saved session is resumed: only the level header is read
        // (newLevel false), and the board is then filled from the saved session.
        if (levelLoading.BuiltIn && Storage.FileExists("session.dat"))
        {
            LoadLevel(levelLoading.Name, levelLoading.BuiltIn, false);
            // If the session cannot be restored, the save is deleted and the scene is reloaded
            // with the same data, which then takes the fresh-level branch.
            if (!GameSession.Load(Board))
            {
                Storage.Delete("session.dat");
                SceneManager.Instance.SwitchScene(new GameplayOutTransition(gameObject.scene, this), new GameplayInTransition(data));
            }
            else
            {
                PostLoad(false);
            }
        }
        else
        {
            // A fresh run needs a new GameSession bound to this board before LoadLevel, because
            // PostLoad writes moves, score and dead zones into it.
            GameSession.Instance = new GameSession(Board);
            LoadLevel(levelLoading.Name, levelLoading.BuiltIn);
        }

        // Handlers are attached here and detached in OnDestroy; the calls below push the current
        // values once so the counters are right before any change event fires.
        GameSession.Instance.OnMovesChanged += OnMovesChanged;

        Player.Instance.OnLevelUp += OnLevelUp;
        Player.Instance.OnBoosterDestroyChanged += OnBoosterDestroyChanged;
        Player.Instance.OnBoosterMaxChanged += OnBoosterMaxChanged;
        Player.Instance.OnBoosterPlusChanged += OnBoosterPlusChanged;
        Player.Instance.OnBoosterShuffleChanged += OnBoosterShuffleChanged;

        OnMovesChanged(GameSession.Instance.Moves);
        OnLevelUp(Player.Instance.Level);
        OnBoosterDestroyChanged(Player.Instance.BoosterDestroy);
        OnBoosterMaxChanged(Player.Instance.BoosterMax);
        OnBoosterPlusChanged(Player.Instance.BoosterPlus);
        OnBoosterShuffleChanged(Player.Instance.BoosterShuffle);

        // Scans every cell for protected content; the callback returns false once moss is found
        // and true otherwise, and moss wins over ice in the background choice anyway.
        bool foundMoss = false;
        bool foundIce = false;
        Board.Foreach(delegate (Cell cell)
        {
            if (cell.Content != null)
            {
                ProtectableObject protectable = (cell.Content as ProtectableObject);
                if (protectable != null && protectable.Protection != null)
                {
                    if (protectable.Protection.Type == Protection.Types.DoubleMoss || protectable.Protection.Type == Protection.Types.Moss)
                    {
                        foundMoss = true;
                        return false;
                    }
                    foundIce = true;
                }
            }
            return true;
        }, Board.ForeachMode.All);

        BackgroundController controller = AppDelegate.Instance.BackrgoundAnimator;
        // Background id: moss gives 1, ice gives 0, and a level with no skull spawning gives 2.
        // Otherwise it is 1 when skulls are of the Moss type and 0 when they are not.
        int bgId = !foundMoss ?
            (!foundIce ?
                (Level.SkullRate == 0 && Level.SkullBigRate == 0 ? 2 : ((Level.SkullsType == Protection.Types.Moss) ? 1 : 0))
            : 0)
        : 1;
        // Example: a level with only ice protection gives 0; a level with no protection and both
        // skull rates at zero gives 2.
        controller.SetColorsTo(bgId, BackgroundController.SwitchType.InGame);
    }

    /// <summary>
    /// Mirrors the session's move count on the top bar.
    /// </summary>
    private void OnMovesChanged(int value)
    {
        UiBar.Instance.MovesCounter.Value = value;
    }

    /// <summary>
    /// The four booster handlers ignore their argument and re-read the player's current count.
    /// </summary>
    private void OnBoosterPlusChanged(int value)
    {
        SetBosterCounter(BoosterPlus, Player.Instance.BoosterPlus);
    }

    private void OnBoosterMaxChanged(int value)
    {
        SetBosterCounter(BoosterMax, Player.Instance.BoosterMax);
    }

    private void OnBoosterDestroyChanged(int value)
    {
        SetBosterCounter(BoosterDestroy, Player.Instance.BoosterDestroy);
    }

    private void OnBoosterShuffleChanged(int value)
    {
        SetBosterCounter(BoosterShuffle, Player.Instance.BoosterShuffle);
    }

    /// <summary>
    /// A positive count is drawn as a number in size 42. Zero or less is drawn as a larger "+" in
    /// size 72, placed 6 units higher, which points the player to buying more.
    /// </summary>
    private void SetBosterCounter(BoosterView booster, int value)
    {
        if (value > 0)
        {
            booster.Label.Text = value.ToString();
            booster.Label.FontSize = 42;
            booster.Label.transform.localPosition = new Vector3(52, -55, -11.5f);
        }
        else
        {
            booster.Label.Text = "+";
            booster.Label.FontSize = 72;
            booster.Label.transform.localPosition = new Vector3(52, -49, -11.5f);
        }
    }

    protected override void Start()
    {
        base.Start();

        // Energy stays hidden during play; GameOver and the menu's quit path show it again when
        // energy is spent.
        UiBar.Instance.HideEnergy();

        OnMove += OnMoveAction;
        OnBoardStabilized += BigObjectsManager.OnEndTurn;
        OnBoardStabilized += OnEndTurn;

        UiBar.Instance.MenuButton.OnPressed += OnMenuPress;
        BoosterPlus.Button.OnPressed += OnPlusBoosterPress;
        BoosterMax.Button.OnPressed += OnMaxBoosterPress;
        BoosterDestroy.Button.OnPressed += OnDestroyBoosterPress;
        BoosterShuffle.Button.OnPressed += OnShuffleBoosterPress;
        // The hint button is kept only for levels up to 25 and is destroyed on later ones.
        if (Player.Instance.Level <= 25)
        {
            HintButton.OnPressed += ShowHints;
        }
        else
        {
            GameObject.Destroy(HintButton.gameObject);
        }

        // The board starts with no active move in progress.
        Board.ActiveMove = false;

        // At most once per day of safe UTC time, each of the four bots gets a random increase and
        // the timestamp is reset.
        if (Player.Instance.BotsStepUpTime.AddDays(1) < Player.Instance.SafeUtcNow)
        {
            Player.Instance.Bot1 += Help.Random.Next(3);
            Player.Instance.Bot2 += Help.Random.Next(3);
            Player.Instance.Bot3 += Help.Random.Next(3);
            Player.Instance.Bot4 += Help.Random.Next(3);

            Player.Instance.BotsStepUpTime = Player.Instance.SafeUtcNow;
        }

        // Tutorial levels show no level caption.
        if (Player.Instance.IsTutorial)
        {
            Board.LevelLabel.Text = String.Empty;
        }
        else
        {
            Board.LevelLabel.Text = "LEVEL " + Player.Instance.LevelShown;
        }
    }

    private void Update()
    {
        // The frame-rate watch runs only while the wave effect is on.
        if (!Player.Instance.WaveEnabled)
        {
            return;
        }

        // Example: a frame of 0.1 s gives 10 fps, which counts as slow; any frame at 15 fps or
        // faster resets the count, so only runs of slow frames matter.
        float fps = 1.0f / Time.deltaTime;
        if (fps < 15.0f)
        {
            _fpsWarnings++;
        }
        else
        {
            _fpsWarnings = 0;
        }

        // 'Wave' is too demanding. Turn it off!
        if (_fpsWarnings > 3)
        {
            Player.Instance.WaveEnabled = false;
        }
    }

    private void ShowHints(object sender, EventArgs args)
    {
        // Opens the how-to-play dialog with no handler for its result.
        DialogManager.Instance.OpenDialog(new DialogIntention<AnimationInTransition, AnimationOutTransition>("HowToPlayDialog")
        {
            CanceledAction = "CANCELED"
        });
    }

    /// <summary>
    /// Загружает уровень из файла.
    /// </summary>
    /// <returns>Удачно ли прошла загрузка.</returns>
    public bool LoadLevel(string name, bool buildIn = true, bool newLevel = true)
    {
        // Any failure, including a missing resource, a missing file or a malformed stream, is
        // logged and reported as false rather than thrown.
        try
        {
            BinaryReader br = null;
            if (buildIn)
            {
                // Built-in levels come from a TextAsset under Resources and are read from memory;
                // other names are opened as file paths.
                TextAsset source = Resources.Load<TextAsset>(name);
                if (source == null)
                {
                    throw new FileNotFoundException(String.Format("Level '{0}' not found!", name));
                }

                MemoryStream ms = new MemoryStream(source.bytes);
                br = new BinaryReader(ms);
            }
            else
            {
                Stream file = File.Open(name, FileMode.Open, FileAccess.Read);
                br = new BinaryReader(file);
            }

            // Disposing the BinaryReader also closes the stream beneath it, whichever source was
            // used.
            using (br)
            {
                // The level header always comes first in the stream. The board data follows it and
                // is read only for a new level, because a resumed session supplies the board
                // itself.
                Level = new Level(br);
                if (newLevel)
                {
                    Board.Deserialize(br);
                    PostLoad(newLevel);
                }
            }
            return true;
        }
        catch (Exception ex)
        {
            Debug.LogException(ex);
            return false;
        }
    }

    private void PostLoad(bool newLevel)
    {
        // Spawners and the bottom row are set before BigObjectsManager.Init, which runs after the
        // board is filled and marked.
        Board.SetSpawners();
        Board.MarkBottom();

        BigObjectsManager.Init();

        // A new level takes its move budget and zero and skull dead zones from the level data and
        // starts from zero score; each such start is counted as a session played.
        if (newLevel)
        {
            GameSession.Instance.Moves = Level.Moves;
            GameSession.Instance.Scores = 0;

            GameSession.Instance.ZeroRest = Level.ZeroDeadZone;
            GameSession.Instance.SkullRest = Level.SkullDeadZone;

            GameSession.Instance.ZeroBigRest = Level.ZeroBigDeadZone;
            GameSession.Instance.SkullBigRest = Level.SkullBigDeadZone;

            Player.Instance.SessionsPlayed++;

            if (!Player.Instance.IsTutorial)
            {
                GameAnalytics.NewProgressionEvent(GAProgressionStatus.Start, "Level " + Player.Instance.Level.ToString("0000"), 0);
            }
        }
        else if (GameSession.Instance.Moves <= 0)
        {
            CheckLoseCondition(false);
        }
        // Shows the score from the session, whether new or restored.
        UiBar.Instance.ScoresCounter.Value = GameSession.Instance.Scores;

        // Count.
        Board.Foreach(delegate (Cell cell)
        {
            // Content is counted only in the cell it reports as its own, so an object that covers
            // several cells adds one, not one per cell.
            if (cell.Content != null && cell.Content.Cell == cell)
            {
                switch (cell.Content.Type)
                {
                    case FieldObject.Types.Crystal:
                    case FieldObject.Types.CrystalBig:
                    case FieldObject.Types.CrystalHuge:
                        Crystals++;
                        break;
                    case FieldObject.Types.Zero:
                        Zeros++;
                        break;
                    case FieldObject.Types.ZeroBig:
                        ZerosBig++;
                        break;
                    case FieldObject.Types.Skull:
                        Skulls++;
                        break;
                    case FieldObject.Types.SkullBig:
                        SkullsBig++;
                        break;
                }
            }
            return true;
        }, Board.ForeachMode.All);

        // Shift level to center it.
        int left = int.MaxValue;
        int right = int.MaxValue;
        int shift = 0;
        bool nonEmptyRowSeen = false;
        // Leading inactive cells add to rowLeft only until the first active cell; rowRight
        // restarts at each active cell, so it ends as the count of trailing inactive cells.
        for (int y = 0; y < Board.Height; y++)
        {
            int rowLeft = 0;
            int rowRight = 0;
            bool activeSeen = false;
            bool empty = true;
            for (int x = 0; x < Board.Width; x++)
            {
                if (Board[x, y].Active)
                {
                    activeSeen = true;
                    rowRight = 0;
                    empty = false;
                }
                else
                {
                    if (!activeSeen)
                    {
                        rowLeft++;
                    }
                    rowRight++;
                }
            }

            // An empty row that comes after content still counts. Its rowLeft and rowRight both
            // equal Board.Width, so it cannot lower either minimum.
            if (nonEmptyRowSeen || !empty)
            {
                left = Math.Min(left, rowLeft);
                right = Math.Min(right, rowRight);
            }
            else if (empty)
            {
                // Empty rows before any content only add to the vertical shift.
                shift++;
            }

            if (!empty)
            {
                nonEmptyRowSeen = true;
            }
        }

        // Example: with margins left 2 and right 0, the board moves by (0 - 2) * SIZE / 2, one
        // cell to the left; two empty leading rows move it one cell down. If every row is empty,
        // both margins stay at int.MaxValue and the horizontal offset is 0.
        Board.transform.Translate((right - left) * Cell.SIZE * 0.5f, shift * Cell.SIZE * -0.5f, 0);

        LoadAvailableBoosters();

        // Tutorial levels keep the booster bar hidden.
        if (!Player.Instance.IsTutorial)
        {
            ShowBoosters();
        }

        // A text-hint layout is used for levels up to 1 and for any level whose scripted tutorial
        // has not yet been passed.
        if (Player.Instance.Level <= 1 ||
            (Player.Instance.Level == Const.DESTROY_BOOSTER_UNLOCKS_AT && !Player.Instance.BoosterDestroyTutorialPassed ||
            (Player.Instance.Level == Const.MAX_BOOSTER_UNLOCKS_AT && !Player.Instance.BoosterMaxTutorialPassed ||
            (Player.Instance.Level == Const.PLUS_BOOSTER_UNLOCKS_AT && !Player.Instance.BoosterPlusTutorialPassed ||
            (Player.Instance.Level == Const.SHUFFLE_BOOSTER_UNLOCKS_AT && !Player.Instance.BoosterShuffleTutorialPassed ||
            (Player.Instance.Level == Const.ICE_TUTORIAL_AT && !Player.Instance.IceTutorialPassed ||
            (Player.Instance.Level == Const.ZERO_TUTORIAL_AT && !Player.Instance.ZeroTutorialPassed ||
            (Player.Instance.Level == Const.SKULL_TUTORIAL_AT && !Player.Instance.SkullTutorialPassed ||
            (Player.Instance.Level == Const.MOSS_TUTORIAL_AT && !Player.Instance.MossTutorialPassed ||
            Player.Instance.Level == Const.DOUBLE_ICE_TUTORIAL_AT && !Player.Instance.DoubleIceTutorialPassed)))))))))
        {
            // Lowers the board by 100 units to make room for the hint text, fades the level
            // caption out and fades the hint in.
            Board.transform.Translate(0, -100f, 0);
            Board.LevelLabel.RunTween(new Tween.OpacityTo(0, 0.5f));

            BackText.RunTween(new Tween.OpacityTo(1, 0.5f));

            if (Player.Instance.Level == 1)
            {
                BackText.Text = Const.TUTORIALS[0];
            }
            else if (Player.Instance.Level == Const.ICE_TUTORIAL_AT)
            {
                BackText.Text = Const.TUTORIALS[8];
            }
            else if (Player.Instance.Level == Const.ZERO_TUTORIAL_AT)
            {
                BackText.Text = Const.TUTORIALS[16];
            }
            else if (Player.Instance.Level == Const.SKULL_TUTORIAL_AT)
            {
                BackText.Text = Const.TUTORIALS[17];
            }
            else if (Player.Instance.Level == Const.MOSS_TUTORIAL_AT)
            {
                BackText.Text = Const.TUTORIALS[18];
            }
            else if (Player.Instance.Level == Const.DOUBLE_ICE_TUTORIAL_AT)
            {
                BackText.Text = Const.TUTORIALS[19];
            }
            else if (Player.Instance.Level == Const.DESTROY_BOOSTER_UNLOCKS_AT)
            {
                BackText.Text = Const.TUTORIALS[9];
                // Booster tutorial levels also lock the board, so the player has to go through the
                // booster; EndBoosterTutorial unlocks it.
                Board.Locked = true;
            }
            else if (Player.Instance.Level == Const.MAX_BOOSTER_UNLOCKS_AT)
            {
                BackText.Text = Const.TUTORIALS[11];
                Board.Locked = true;
            }
            else if (Player.Instance.Level == Const.PLUS_BOOSTER_UNLOCKS_AT)
            {
                BackText.Text = Const.TUTORIALS[13];
                Board.Locked = true;
            }
            else if (Player.Instance.Level == Const.SHUFFLE_BOOSTER_UNLOCKS_AT)
            {
                BackText.Text = Const.TUTORIALS[15];
                Board.Locked = true;
            }
            else
            {
                // Any other level here is level 1 or lower, whose hint index is offset from the
                // level number by Levels.TOTAL_TUTORIALS + 1.
                BackText.Text = Const.TUTORIALS[Player.Instance.Level + Levels.TOTAL_TUTORIALS + 1];
            }
        }
        else
        {
            BackText.Text = String.Empty;
            BackText.gameObject.SetActive(false);
            Board.LevelLabel.RunTween(new Tween.OpacityTo(1, 0.5f));
        }

        // Places the tutorial hand: on the scripted levels it shows a drag from the first cell to
        // the second, and on booster levels it points at the booster button.
        switch (Player.Instance.Level)
        {
            // Damage.
            case -7:
                _tutorialHand = Tutorial.ShowHand(Board, new Point2(3, 4), new Point2(3, 3));
                break;
            case -6:
                _tutorialHand = Tutorial.ShowHand(Board, new Point2(3, 5), new Point2(3, 4));
                break;
            case -5:
                _tutorialHand = Tutorial.ShowHand(Board, new Point2(4, 3), new Point2(4, 2));
                break;
            case -4:
                _tutorialHand = Tutorial.ShowHand(Board, new Point2(1, 5), new Point2(2, 5));
                break;
            case -3:
                _tutorialHand = Tutorial.ShowHand(Board, new Point2(1, 2), new Point2(2, 2));
                break;
            case -2:
                _tutorialHand = Tutorial.ShowHand(Board, new Point2(5, 7), new Point2(6, 7));
                break;
            // Freezing.
            case -1:
                {
                    // This level also forces the move to start from the shown cell;
                    // DestroyTutorialHand moves the forced cell on two more steps.
                    _tutorialHand = Tutorial.ShowHand(Board, new Point2(4, 5), new Point2(5, 5));
                    Board.ForcedMove = Board[4, 5];
                    break;
                }
            case Const.DOUBLE_ICE_TUTORIAL_AT:
                {
                    if (!Player.Instance.DoubleIceTutorialPassed)
                    {
                        _tutorialHand = Tutorial.ShowHand(Board, new Point2(6, 0), new Point2(7, 0));
                    }
                    break;
                }
            case Const.MOSS_TUTORIAL_AT:
                {
                    if (!Player.Instance.MossTutorialPassed)
                    {
                        _tutorialHand = Tutorial.ShowHand(Board, new Point2(3, 5), new Point2(4, 5));
                    }
                    break;
                }
            case Const.ICE_TUTORIAL_AT:
                {
                    if (!Player.Instance.IceTutorialPassed)
                    {
                        _tutorialHand = Tutorial.ShowHand(Board, new Point2(0, 5), new Point2(0, 4));
                    }
                    break;
                }
            case Const.ZERO_TUTORIAL_AT:
                {
                    if (!Player.Instance.ZeroTutorialPassed)
                    {
                        _tutorialHand = Tutorial.ShowHand(Board, new Point2(1, 1), new Point2(0, 1));
                    }
                    break;
                }
            case Const.SKULL_TUTORIAL_AT:
                {
                    if (!Player.Instance.SkullTutorialPassed)
                    {
                        _tutorialHand = Tutorial.ShowHand(Board, new Point2(1, 1), new Point2(0, 1));
                    }
                    break;
                }
            case Const.DESTROY_BOOSTER_UNLOCKS_AT:
                {
                    if (!Player.Instance.BoosterDestroyTutorialPassed)
                    {
                        _tutorialHand = Tutorial.ShowHand(BoosterDestroy.transform, new Vector2(0, 30), true);
                    }
                    break;
                }
            case Const.MAX_BOOSTER_UNLOCKS_AT:
                {
                    if (!Player.Instance.BoosterMaxTutorialPassed)
                    {
                        _tutorialHand = Tutorial.ShowHand(BoosterMax.transform, new Vector2(0, 30), true);
                    }
                    break;
                }
            case Const.PLUS_BOOSTER_UNLOCKS_AT:
                {
                    if (!Player.Instance.BoosterPlusTutorialPassed)
                    {
                        _tutorialHand = Tutorial.ShowHand(BoosterPlus.transform, new Vector2(0, 30), true);
                    }
                    break;
                }
            case Const.SHUFFLE_BOOSTER_UNLOCKS_AT:
                {
                    if (!Player.Instance.BoosterShuffleTutorialPassed)
                    {
                        _tutorialHand = Tutorial.ShowHand(BoosterShuffle.transform, new Vector2(0, 30), true);
                    }
                    break;
                }
        }
    }

    /// <summary>
    /// A booster button is shown only once the player's level has reached that booster's unlock
    /// level.
    /// </summary>
    private void LoadAvailableBoosters()
    {
        BoosterDestroy.gameObject.SetActive(Player.Instance.Level >= Const.DESTROY_BOOSTER_UNLOCKS_AT);
        BoosterMax.gameObject.SetActive(Player.Instance.Level >= Const.MAX_BOOSTER_UNLOCKS_AT);
        BoosterPlus.gameObject.SetActive(Player.Instance.Level >= Const.PLUS_BOOSTER_UNLOCKS_AT);
        BoosterShuffle.gameObject.SetActive(Player.Instance.Level >= Const.SHUFFLE_BOOSTER_UNLOCKS_AT);
    }

    /// <summary>
    /// Restores the level caption and fades the hint text out, both over half a second.
    /// </summary>
    public void HideBackText()
    {
        Board.LevelLabel.RunTween(new Tween.OpacityTo(1, 0.5f));
        BackText.RunTween(new Tween.OpacityTo(0, 0.5f));
    }

    private void OnEndTurn()
    {
        if (LevelEnds)
        {
            return;
        }

        // Winning needs both the session score and the score counter on screen to reach the
        // target. If the counter is still animating, LevelEnds is set now and the win waits for
        // the counter's next change.
        if (GameSession.Instance.Scores >= Level.Target)
        {
            if (UiBar.Instance.ScoresCounter.Value >= Level.Target)
            {
                LevelUp();
            }
            else
            {
                LevelEnds = true;

                UiBar.Instance.ScoresCounter.ValueChanged += DelayedWin;
            }
        }
        else if (GameSession.Instance.Moves <= 0)
        {
            Lost();
        }
        else if (!Player.Instance.IsTutorial && GameSession.Instance.MovesToUfo <= 0)
        {
            CreateUfo();
        }

        // After the first turn on a non-tutorial level any hint text is faded out.
        if (!Player.Instance.IsTutorial)
        {
            HideBackText();
        }
    }

    private void DelayedWin(int score)
    {
        // Unsubscribes first so that later counter changes cannot trigger a second level up.
        UiBar.Instance.ScoresCounter.ValueChanged -= DelayedWin;
        LevelUp();
    }

    /// <summary>
    /// Starts the loss path only while the score is below the target.
    /// </summary>
    public void CheckLoseCondition(bool skipTurnsOut = false)
    {
        if (GameSession.Instance.Scores < Level.Target)
        {
            Lost(skipTurnsOut);
        }
    }

    private void Lost(bool skipTurnOut = false)
    {
        LevelEnds = true;

        // A tutorial level cannot be lost; running out there simply moves on as a win.
        if (Player.Instance.IsTutorial)
        {
            LevelUp();
        }
        else if (skipTurnOut)
        {
            GameOver();
        }
        else
        {
            // The turns-out dialog gives one chance to continue. A positive answer clears
            // LevelEnds so the next turn is judged again, and every other result ends the game.
            DialogManager.Instance.OpenDialog(new DialogIntention<AnimationInTransition, AnimationOutTransition>("TurnsOutDialog")
            {
                DialogHandler = (turnsOutDialog, turnsOutRes) =>
                {
                    if (turnsOutRes == "POSITIVE")
                    {
                        LevelEnds = false;
                        return;
                    }

                    GameOver();
                },
                CanceledAction = "CANCELED",
                LoadedAudioClipName = "Audio/level_lost"
            });
        }
    }

    private void GameOver()
    {
        // A game over costs one energy, resets the win streak and discards the saved session
        // before the game-over dialog opens.
        Player.Instance.Energy--;
        UiBar.Instance.ShowEnergy();

        Player.Instance.WinStreak = 0;

        DeleteSession();

        DialogManager.Instance.OpenDialog(new DialogIntention<AnimationInTransition, AnimationOutTransition>("GameOverDialog")
        {
            DialogHandler = (gameOverDialog, gameOverRes) =>
            {
                // Whatever the dialog returns, the result dialog follows.
                ShowResult();
            },
            CanceledAction = "CANCELED",
            LoadedAudioClipName = "Audio/dice_gameover"
        });

        if (!Player.Instance.IsTutorial)
        {
            GameAnalytics.NewProgressionEvent(GAProgressionStatus.Fail, "Level " + Player.Instance.Level.ToString("0000"), 0);
        }
    }

    private void ShowResult()
    {
        DialogManager.Instance.OpenDialog(new DialogIntention<AnimationInTransition, AnimationOutTransition>("ResultDialog")
        {
            DialogHandler = (dialog, resultRes) =>
            {
                // Retrying needs energy left. It reloads a level from Levels.GetPath() with the
                // built-in flag set.
                if (resultRes == "POSITIVE" && Player.Instance.Energy > 0)
                {
                    SceneManager.Instance.SwitchScene(new GameplayOutTransition(gameObject.scene, this), new GameplayInTransition(new LevelLoading(Levels.GetPath(), true)));
                }
                else
                {
                    // Otherwise the scene goes back to the main menu. The last flag is true only
                    // when the player chose to retry with no energy left, and energy is hidden
                    // again only while some remains.
                    if (Player.Instance.Energy > 0)
                    {
                        UiBar.Instance.HideEnergy();
                    }

                    SceneManager.Instance.SwitchScene(new GameplayOutTransition(gameObject.scene, this),
                        new MainMenuInTransition(AppDelegate.Instance.BackrgoundAnimator, BackgroundController.Type.Inner, resultRes == "POSITIVE" && Player.Instance.Energy == 0));
                }
            },
            CanceledAction = "CANCELED"
        });

        // Any UFO on screen leaves, the daily bonus is checked, and while no sale is running the
        // sessions-to-sale count drops by one.
        if (_ufo != null)
        {
            _ufo.FlyAway(false);
        }
        GetDailyBonus();
        // Decrease bundle session.
        if (!Player.Instance.IsSale)
        {
            Player.Instance.SessionsToSale--;
        }

        // Outside the first session a skippable video ad is requested.
        if (!Player.Instance.FirstSession)
        {
            AdHelper.ShowSkippableVideo(null);
        }
    }

    private void OnLevelUp(int level)
    {
    }

    [ContextMenu("Create UFO")]
    private void CreateUfo()
    {
        if (_ufo != null)
        {
            return;
        }

        // Restarts the UFO countdown with a random count between the configured bounds.
        GameSession.Instance.MovesToUfo = Help.Random.Next(Const.MOVES_TO_UFO_MIN, Const.MOVES_TO_UFO_MAX + 1);

        _ufo = GameObject.Instantiate(Objects.UFO, Instance.transform);
        // Spawns 120 units past the right edge of the screen rect, at height 640 and in front of
        // the board at z -30.
        _ufo.transform.localPosition = new Vector3(ScreenRect.width * 0.5f + 120f, 640, -30);
        _ufo.transform.localScale = Vector3.one;

        // Early levels use a fixed split: a draw up to 0.7 gives multiplier 2, anything above
        // gives 3. Level 6 always gives 5.
        if (Player.Instance.Level <= 5)
        {
            _ufo.Multiplier = Help.Random.NextDouble() <= 0.7 ? 2 : 3;
        }
        else if (Player.Instance.Level == 6)
        {
            _ufo.Multiplier = 5;
        }
        else
        {
            double random = Help.Random.NextDouble();
            // Checks chances from the highest index down and takes the first whose threshold the
            // draw does not exceed, so a draw under UFO_CHANCES[3] but above UFO_CHANCES[4] gives
            // multiplier 4. Multipliers 4 and 5 need a rewarded video to be available, and
            // otherwise fall back to 1.
            for (int i = 4; i >= 0; i--)
            {
                if (random <= Const.UFO_CHANCES[i])
                {
                    if (i > 2 && !AdHelper.HasRewardedVideo)
                    {
                        i = 0;
                    }

                    _ufo.Multiplier = i + 1;
                    break;
                }
            }
        }

        GameAnalytics.NewDesignEvent("UfoShown:Level" + _ufo.Multiplier, 1);
    }

    [ContextMenu("Level Up")]
    private void LevelUp()
    {
        if (!Player.Instance.IsTutorial)
        {
            GameAnalytics.NewProgressionEvent(GAProgressionStatus.Complete, "Level " + Player.Instance.Level.ToString("0000"),
                GameSession.Instance.Moves);
        }

        // Marks the level as ended before anything else. It then raises the level and win streak,
        // resets the random-object state and discards the session file.
        LevelEnds = true;

        Player.Instance.Level++;
        Player.Instance.WinStreak++;
        Player.Instance.ResetRandomObjects();

        // The speedy achievement receives the moves left, counted only once the new level is 7 or
        // more.
        if (Player.Instance.Level >= 7)
        {
            Achievements.Speedy.Value = GameSession.Instance.Moves;
        }

        DeleteSession();

        if (_ufo != null)
        {
            _ufo.FlyAway(false);
        }

        // Tutorial levels go straight to the next level without any dialog.
        if (Player.Instance.Level <= 1)
        {
            SceneManager.Instance.UnloadScene(new GameplayOutTransition(gameObject.scene, this, delegate (UnityEngine.SceneManagement.Scene scene)
            {
                LoadNextLevel();
            }));
        }
        else
        {
            // Reaching a cup level first shows that cup, whose type is the array index plus one,
            // and switches scenes after it closes. Returning here also skips the sale counter drop
            // below.
            for (int i = 0; i < Cups.LEVELS.Length; i++)
            {
                if (Player.Instance.Level == Cups.LEVELS[i])
                {
                    DialogManager.Instance.OpenDialog(new DialogIntention<AnimationInTransition, AnimationOutTransition>("CupDialog")
                    {
                        DialogParameters = (Cup.Type)(i + 1),
                        DialogHandler = (dialog, res) =>
                        {
                            LevelUpSceneSwitch();
                        },
                        CanceledAction = "CANCELED",
                        LoadedAudioClipName = "Audio/ui_new_trophey"
                    });
                    return;
                }
            }
            // Without a cup, the switch waits one second.
            LevelUpSceneSwitch(1f);
        }

        // Decrease bundle session counter.
        if (!Player.Instance.IsSale)
        {
            Player.Instance.SessionsToSale--;
        }
    }

    private void LevelUpSceneSwitch(float delay = 0.0f)
    {
        // The coroutine is hosted on Game.Instance rather than on this component, because a
        // coroutine stops with its host and this scene is being unloaded.
        Game.Instance.StartCoroutine(LevelUpSceneSwitchCoroutine(delay));
    }

    private System.Collections.IEnumerator LevelUpSceneSwitchCoroutine(float delay)
    {
        // WaitForSeconds uses scaled time, so the delay does not run down while the game is
        // paused.
        yield return new WaitForSeconds(delay);

        // LevelUpFinish runs once the gameplay scene has been unloaded.
        SceneManager.Instance.UnloadScene(new GameplayOutTransition(gameObject.scene, this, LevelUpFinish));
    }

    private void LevelUpFinish(UnityEngine.SceneManagement.Scene scene)
    {
        // The completion message loads the next level when closed, whatever the result.
        DialogManager.Instance.OpenDialog(new DialogIntention<AnimationInTransition, AnimationOutTransition>("MessageDialog", "LEVEL COMPLETED!")
        {
            DialogHandler = (dialog, res) =>
            {
                {
                    LoadNextLevel();
                }
            },
            CanceledAction = "CANCELED",
            LoadedAudioClipName = "Audio/level_complete"
        });

        ParticleHelper particle = GameObject.Instantiate(Particles.Confetti);
        // Confetti starts 600 units above the board and in front of it.
        particle.transform.position = Help.Translate(Board.transform.position, 0, 600, -40);

        GetDailyBonus();

        // At most one extra follows the win, checked in order: the pig offer, a bundle sale, a
        // video ad, or else a rate prompt that also counts the interstitial trigger down.
        if (!Player.Instance.PigBought && Player.Instance.Level >= Const.FORCE_PIG_CALL_LEVEL && !Player.Instance.PigWasOpened)
        {
            DialogManager.Instance.QueueDialog(new DialogIntention<AnimationInTransition, AnimationOutTransition>("PigDialog")
            {
                CanceledAction = "CANCELED",
                LoadedAudioClipName = "Audio/piggie_appear"
            });
        }
        else if (!Player.Instance.IsSale && Player.Instance.Level >= Const.BUNDLE_CALL_LEVEL && Player.Instance.SessionsToSale <= 0)
        {
            // Picks the next bundle. With no bundle yet it starts at Super25. After a purchase it
            // offers Mega40 or Mega60 when no pig was bought, otherwise drops a tier, with any
            // other case going back to the last super bundle. Without a purchase it climbs
            // Super25, Super45, Super60, then Mega60 if no pig was bought, and Mega60 goes back to
            // Super60.
            if (Player.Instance.ActiveBundle == BundleType.None)
            {
                Player.Instance.ActiveBundle = BundleType.Super25;
            }
            else if (Player.Instance.LastBundleWasBought)
            {
                if (Player.Instance.ActiveBundle == BundleType.Super25 && !Player.Instance.PigBought)
                {
                    Player.Instance.ActiveBundle = BundleType.Mega40;
                }
                else if (Player.Instance.ActiveBundle == BundleType.Super45)
                {
                    if (!Player.Instance.PigBought)
                    {
                        Player.Instance.ActiveBundle = BundleType.Mega40;
                    }
                    else
                    {
                        Player.Instance.ActiveBundle = BundleType.Super25;
                    }
                }
                else if (Player.Instance.ActiveBundle == BundleType.Super60)
                {
                    if (!Player.Instance.PigBought)
                    {
                        Player.Instance.ActiveBundle = BundleType.Mega60;
                    }
                    else
                    {
                        Player.Instance.ActiveBundle = BundleType.Super45;
                    }
                }
                else
                {
                    // Reached for Super25 when the pig was bought and for either mega bundle.
                    Player.Instance.ActiveBundle = Player.Instance.LastSuperBundle;
                }
            }
            else
            {
                if (Player.Instance.ActiveBundle == BundleType.Super25)
                {
                    Player.Instance.ActiveBundle = BundleType.Super45;
                }
                else if (Player.Instance.ActiveBundle == BundleType.Super45)
                {
                    Player.Instance.ActiveBundle = BundleType.Super60;
                }
                else if (Player.Instance.ActiveBundle == BundleType.Super60 && !Player.Instance.PigBought)
                {
                    Player.Instance.ActiveBundle = BundleType.Mega60;
                }
                else if (Player.Instance.ActiveBundle == BundleType.Mega60)
                {
                    Player.Instance.ActiveBundle = BundleType.Super60;
                }
                else if (Player.Instance.ActiveBundle == BundleType.Mega40)
                {
                    Player.Instance.ActiveBundle = Player.Instance.LastSuperBundle;
                }
            }

            // Starts a new limited-time sale and restarts the session countdown for the next one.
            Player.Instance.LastBundleWasBought = false;
            Player.Instance.SaleTime = Player.Instance.SafeUtcNow.AddMinutes(Const.LIMITED_OFFER_TIME.TotalMinutes);
            Player.Instance.SessionsToSale = Const.SESSIONS_TO_SALE;
            if (Player.Instance.ActiveBundle == BundleType.Mega40 || Player.Instance.ActiveBundle == BundleType.Mega60)
            {
                DialogManager.Instance.QueueDialog(new DialogIntention<AnimationInTransition, AnimationOutTransition>("MegaBundleDialog")
                {
                    CanceledAction = "CANCELED",
                    LoadedAudioClipName = "Audio/bundle_open"
                });
            }
            else
            {
                DialogManager.Instance.QueueDialog(new DialogIntention<AnimationInTransition, AnimationOutTransition>("BundleDialog")
                {
                    CanceledAction = "CANCELED",
                    LoadedAudioClipName = "Audio/bundle_open"
                });
            }
        }
        else if (!Player.Instance.FirstSession && Player.Instance.InterstitialTrigger <= 0)
        {
            AdHelper.ShowSkippableVideo(null);
        }
        else
        {
            Player.Instance.InterstitialTrigger--;
            Hive.NativeDialogs.RateDialog.Show();
        }
    }

    private void DeleteSession()
    {
        // Clearing the singleton as well as the save means OnDestroy must check for null before it
        // detaches from the session.
        GameSession.Instance = null;
        Storage.Delete("session.dat");
    }

    [ContextMenu("End sale and prepare for new")]
    private void EndSale()
    {
        Player.Instance.SessionsToSale = 0;
        Player.Instance.SaleTime = Player.Instance.SafeUtcNow;
    }

    private void LoadNextLevel()
    {
        // Deletes any save before loading, so the new scene starts a fresh session.
        Storage.Delete("session.dat");

        SceneManager.Instance.LoadScene(new GameplayInTransition(new LevelLoading(Levels.GetPath(), true)));
    }

    private void OnMoveAction()
    {
        GameSession.Instance.Moves--;
        GameSession.Instance.MovesToUfo--;

        // Zero and skull spawn dead zones count down only while their kind is below its level
        // limit, so a full board does not use them up.
        if (Zeros < Level.ZeroLimit)
        {
            GameSession.Instance.ZeroRest--;
        }
        if (ZerosBig < Level.ZeroBigLimit)
        {
            GameSession.Instance.ZeroBigRest--;
        }

        if (Skulls < Level.SkullLimit)
        {
            GameSession.Instance.SkullRest--;
        }

        if (SkullsBig < Level.SkullBigLimit)
        {
            GameSession.Instance.SkullBigRest--;
        }

        // NOTE: Если эта операция будет выполняться до перестановки кубика - спавн осуществится с противоположной стороны.
        FallingSide = !FallingSide;

        // A move completes any tutorial step that is being shown.
        DestroyTutorialHand();
    }

    private void DestroyTutorialHand()
    {
        if (_tutorialHand == null)
        {
            // NOTE: Сия проверка нужна, дабы исключить конфликт туториалов(не позволить одному завершиться раньше, чем это предусмотрено сценарием).
            return;
        }
        GameObject.Destroy(_tutorialHand.gameObject);
        _tutorialHand = null;

        // The forced cell is saved before clearing so the level -1 branch can tell which step just
        // ended.
        Cell forcedMoveCell = Board.ForcedMove;
        Board.ForcedMove = null;

        // Removing the hand on these levels marks their tutorial as passed; booster tutorials are
        // marked in their own flows instead.
        switch (Player.Instance.Level)
        {
            case Const.DOUBLE_ICE_TUTORIAL_AT:
                {
                    Player.Instance.DoubleIceTutorialPassed = true;
                    break;
                }
            case Const.MOSS_TUTORIAL_AT:
                {
                    Player.Instance.MossTutorialPassed = true;
                    break;
                }
            case Const.ICE_TUTORIAL_AT:
                {
                    Player.Instance.IceTutorialPassed = true;
                    break;
                }
            case Const.ZERO_TUTORIAL_AT:
                {
                    Player.Instance.ZeroTutorialPassed = true;
                    break;
                }
            case Const.SKULL_TUTORIAL_AT:
                {
                    Player.Instance.SkullTutorialPassed = true;
                    break;
                }
            case -1:
                {
                    // Level -1 runs a chain of three forced moves: from (4,5) to (4,4), then to
                    // (4,3), after which no further hand is shown.
                    if (forcedMoveCell == Board[4, 5])
                    {
                        _tutorialHand = Tutorial.ShowHand(Board, new Point2(4, 4), new Point2(3, 4));
                        Board.ForcedMove = Board[4, 4];
                    }
                    else if (forcedMoveCell == Board[4, 4])
                    {
                        _tutorialHand = Tutorial.ShowHand(Board, new Point2(4, 3), new Point2(5, 3));
                        Board.ForcedMove = Board[4, 3];
                    }
                    break;
                }
        }
    }

    public void ShowBoosters()
    {
        // Stopping running tweens first lets show and hide interrupt each other cleanly; the bar
        // slides to y 14 to show and y -170 to hide.
        BoostersBar.StopAllTweens();
        BoostersBar.RunTween(new Tween.EaseExponentialOut(new Tween.PositionTo(0, 14f, 0.7f)));
    }

    public void HideBoosters()
    {
        BoostersBar.StopAllTweens();
        BoostersBar.RunTween(new Tween.EaseExponentialOut(new Tween.PositionTo(0, -170f, 0.70f)));
    }

    private void OnMenuPress(object sender, EventArgs e)
    {
        DialogManager.Instance.OpenDialog(new DialogIntention<AnimationInTransition, AnimationOutTransition>("OptionsDialog", true)
        {
            DialogHandler = (dialog, res) =>
            {
                // Giving up from the options dialog costs the same as a game over: one energy, the
                // win streak and the session. It then goes straight to the result dialog.
                if (res == "NEGATIVE")
                {
                    Player.Instance.Energy--;
                    UiBar.Instance.ShowEnergy();
                    Player.Instance.WinStreak = 0;
                    DeleteSession();
                    ShowResult();
                }
            },
            CanceledAction = "CANCELED"
        });
    }

    private void UseBooster(BoosterType booster)
    {
        // With none left, the purchase dialog opens. On a positive result the whole check runs
        // again, so the booster is used only if the count is now positive.
        if (global::Booster.GetCount(booster) <= 0)
        {
            DialogManager.Instance.OpenDialog(new DialogIntention<AnimationInTransition, AnimationOutTransition>("BoostersDialog", booster)
            {
                DialogHandler = (dialod, res) =>
                {
                    if (res == "POSITIVE")
                    {
                        UseBooster(booster);
                    }
                },
                CanceledAction = "CANCELED"
            });
        }
        else
        {
            // During a booster tutorial the selection is frozen until EndBoosterTutorial clears
            // the lock.
            if (_boosterLocked)
            {
                return;
            }

            // Shuffle acts at once and costs one booster only if the board reports a successful
            // shuffle; on its tutorial level that success also ends the tutorial.
            if (booster == BoosterType.Shuffle)
            {
                bool shuffleSuccess = Board.Shuffle(true);
                if (shuffleSuccess)
                {
                    Player.Instance.BoosterShuffle--;
                    if (Player.Instance.Level == Const.SHUFFLE_BOOSTER_UNLOCKS_AT && !Player.Instance.BoosterShuffleTutorialPassed)
                    {
                        DestroyTutorialHand();
                        EndBoosterTutorial();
                        Player.Instance.BoosterShuffleTutorialPassed = true;
                    }
                    GameAnalytics.NewDesignEvent(string.Format("Booster:{0}:Used", booster), 1);
                }
            }
            else
            {
                // Other boosters toggle: pressing the selected one deselects it, and anything else
                // selects it through the Booster property.
                if (Booster == booster)
                {
                    Booster = BoosterType.None;
                }
                else
                {
                    Booster = booster;
                }
            }
        }
    }

    /// <summary>
    /// Releases both the booster lock and the board lock set for booster tutorials and hides the
    /// hint text.
    /// </summary>
    public void EndBoosterTutorial()
    {
        _boosterLocked = false;
        Board.Locked = false;

        HideBackText();
    }

    private void OnPlusBoosterPress(object sender, EventArgs e)
    {
        UseBooster(BoosterType.PlusLevel);
    }

    private void OnDestroyBoosterPress(object sender, EventArgs e)
    {
        UseBooster(BoosterType.DestroyObject);
    }

    private void OnMaxBoosterPress(object sender, EventArgs e)
    {
        UseBooster(BoosterType.UpDiceToMaxLevel);
    }

    private void OnShuffleBoosterPress(object sender, EventArgs e)
    {
        UseBooster(BoosterType.Shuffle);
    }

    public static void GetDailyBonus()
    {
        // More than one day since the last bonus makes it available again, and more than two days
        // also resets its index to 0. For example, 1.5 days keeps the index, while 3 days restarts
        // it.
        double passedFromLastLogin = (Player.Instance.SafeUtcNow - Player.Instance.DailyBonusLastTime).TotalDays;
        if (passedFromLastLogin > 1)
        {
            if (passedFromLastLogin > 2)
            {
                Player.Instance.DailyBonus = 0;
            }
            Player.Instance.DailyBonusTaken = false;
        }

        if (Player.Instance.DailyBonusTaken)
        {
            return;
        }

        // The dialog is queued, and once its scene loads it grants the reward at the player's
        // current DailyBonus index.
        DialogManager.Instance.QueueDialog(new DialogIntention<AnimationInTransition, AnimationOutTransition>("DailyBonusDialog")
        {
            CanceledAction = "CANCELED",
            LoadedHandler = (scene) =>
            {
                DailyBonusDialog bonusDialog = Help.GetRootComponent<DailyBonusDialog>(scene);
                bonusDialog.Bonuses[Player.Instance.DailyBonus].GetReward();
            }
        });
    }

    public override void OnBackButtonPressed()
    {
        // The device back button opens the same options dialog as the menu button.
        OnMenuPress(this, EventArgs.Empty);
    }

    private void OnDestroy()
    {
        // Detaches every handler added in Start and OnLoaded, except the booster button handlers;
        // the menu button is touched only if the bar still exists.
        OnMove -= OnMoveAction;
        OnBoardStabilized -= BigObjectsManager.OnEndTurn;
        OnBoardStabilized -= OnEndTurn;

        if (GameSession.Instance != null)
        {
            GameSession.Instance.OnMovesChanged -= OnMovesChanged;
        }

        Player.Instance.OnLevelUp -= OnLevelUp;
        Player.Instance.OnBoosterDestroyChanged -= OnBoosterDestroyChanged;
        Player.Instance.OnBoosterMaxChanged -= OnBoosterMaxChanged;
        Player.Instance.OnBoosterPlusChanged -= OnBoosterPlusChanged;
        Player.Instance.OnBoosterShuffleChanged -= OnBoosterShuffleChanged;

        if (UiBar.Instance != null)
        {
            UiBar.Instance.MenuButton.OnPressed -= OnMenuPress;
        }
    }

    [ContextMenu("Get credits")]
    private void GetCredits()
    {
        // Plays a coin effect toward the credits counter, and the 50 credits are added only when
        // its completion callback runs.
        GoodiesPuff.Invoke(DebugCredits.transform.position, UiBar.Instance.CreditsCounter.transform, 50, UiBar.Instance.CollectCreditEffect, Materials.Coin, 64,
            new Vector2(250, 20), () => { Player.Instance.Credits += 50; });
    }

    [ContextMenu("Refill bosters")]
    private void RefillBosterf()
    {
        // Sets every booster count to 5; each change fires the player's booster events and so
        // updates the counters.
        Player.Instance.BoosterDestroy = 5;
        Player.Instance.BoosterMax = 5;
        Player.Instance.BoosterPlus = 5;
        Player.Instance.BoosterShuffle = 5;
    }

    [ContextMenu("Whoosh! And one move left!")]
    private void SetOneMove()
    {
        // Leaves a single move, so the next stabilized turn decides the level.
        GameSession.Instance.Moves = 1;
    }
}
