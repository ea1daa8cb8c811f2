/*
 * Drives the main menu scene. It wires up the Options and Play buttons, starts the menu music and
 * a looping pulse on the Play button, and calls GetDailyBonus from level 7. Play starts level
 * index 0 when the player has energy; otherwise it goes through EnergyDialog. The back button asks
 * for confirmation before quitting, and Update hides the energy bar while energy is above zero.
 * The reset, level-skip and offer handlers and two context-menu actions edit Player state
 * directly.
 */
using UnityEngine;
using Hive;
using Tween;

/// <summary>
/// Main menu
/// </summary>
public class MainMenu : SceneScreen
{
    [Header("UI")]
    [SerializeField]
    public Button OptionsButton;
    [SerializeField]
    public Button PlayButton;

    [SerializeField]
    public TextLabel Version;

    [Header("Debug")]
    [SerializeField]
    public SpriteButton ResetButton;

    [SerializeField]
    public SpriteButton SetLevelButton, OffersButton;

    [SerializeField]
    public TextLabel LevelNumber;

    private BundleType _bundle;

    static Hive.DialogHandler _dialogHandler;

    /// <summary>
    /// On awake inititalization
    /// </summary>
    void Awake()
    {
        OptionsButton.OnPressed += OnOptionsPressed;
        PlayButton.OnPressed += OnPlayPressed;

        Destroy(ResetButton.gameObject);
        Destroy(SetLevelButton.gameObject);
        Destroy(OffersButton.gameObject);
    }

    /// <summary>
    /// On menu loaded
    /// </summary>
    /// <param name="data"></param>
    public override void OnLoaded(object data)
    {
        base.OnLoaded(data);

        // Load data of true presses Play automatically. That goes through OnPlayPressed, so the
        // energy check still applies.
        if (data is bool && (bool)data)
        {
            PlayButton.Press();
        }
    }

    /// <summary>
    /// On Start initializations
    /// </summary>
    protected override void Start()
    {
        base.Start();

        SoundManager.Instance.PlaylistPlayingOrder = SoundManager.PlayingOrder.RoundRobbin;
        SoundManager.Instance.PlayMusic("Audio/BGM_gameplay_theme1", new[] {
            "Audio/BGM_gameplay_theme2",
            "Audio/BGM_gameplay_theme3"
        });
        SoundManager.Instance.BgmVolume = 0.7f;

        Version.Text = "v " + AppProfile.Instance.ProductVersion;

        // The pulse repeats forever: a 2-second pause, a stretch to 1.1 on X and 0.9 on Y with
        // exponential ease-out, a 0.2-second pause, then an elastic return to 1 on both axes.
        PlayButton.RunTween(new Tween.RepeatForever(new Tween.Sequence(new Tween.TweenFiniteTime[] {
            new Tween.Delay(2),
            new Tween.EaseExponentialOut(new Tween.Union(new Tween.TweenFiniteTime[] {
                new Tween.ScaleTo(1.1f, 1, Tween.Axes.X),
                new Tween.ScaleTo(0.9f, 1, Tween.Axes.Y) })),
            new Tween.Delay(0.2f),
            new Tween.EaseElasticOut(new Tween.Union(new Tween.TweenFiniteTime[] {
                new Tween.ScaleTo(1, 0.5f, Tween.Axes.X),
                new Tween.ScaleTo(1, 0.5f, Tween.Axes.Y) }), 0.7853982f)
        })));

        // The daily bonus is requested only once the player's level is 7 or higher.
        if (Player.Instance.Level >= 7)
        {
            GameManager.GetDailyBonus();
        }
    }

    void Update()
    {
        // This runs every frame, so the energy bar stays hidden for as long as energy is positive.
        if (Player.Instance.Energy > 0)
        {
			UiBar.Instance.HideEnergy();
        }
    }


    void OnOptionsPressed(object sender, System.EventArgs e)
    {
        var intention = new Hive.DialogIntention<Hive.AnimationInTransition, Hive.AnimationOutTransition>("OptionsDialog", false);
        Hive.DialogManager.Instance.OpenDialog(intention);
    }

    void OnPlayPressed(object sender, System.EventArgs e)
    {
        if (Player.Instance.Energy > 0)
        {
            StartGame();
        }
        else
        {
            // With no energy, EnergyDialog opens, and the game starts only if that dialog closes
            // with the POSITIVE result.
            Hive.DialogManager.Instance.OpenDialog(new DialogIntention<AnimationInTransition, AnimationOutTransition>("EnergyDialog", null, (Dialog dialog, string res) =>
            {
                if (res == DialogManager.POSITIVE)
                {
                    StartGame();
                }
            }));
        }
    }

    private void StartGame()
    {
        // Leaves the menu through a transition on the background animator and loads the level at
        // Levels path index 0. LevelLoading's default marks that level as built in.
        SceneManager.Instance.SwitchScene(
            new MainMenuOutTransition(
                gameObject.scene,
                AppDelegate.Instance.BackrgoundAnimator,
                BackgroundController.Type.Inner
            ),
            new GameplayInTransition(
                new LevelLoading(Levels.GetPath(0)),
                null
            )
        );

    }

    public override void OnBackButtonPressed()
    {
        // Quitting happens only when the confirmation dialog returns POSITIVE; any other result
        // keeps the menu open.
        var intention = new Hive.DialogIntention<Hive.AnimationInTransition, Hive.AnimationOutTransition>("ExitConfirmationDialog", null, (Dialog dialog, string res) =>
        {
            if (res == DialogManager.POSITIVE)
            {
                Application.Quit();
            }
        });

        Hive.DialogManager.Instance.OpenDialog(intention);
    }

    [ContextMenu("-1 Energy")]
    private void DecreaseEnergy()
    {
		// Dropping to zero or below shows the energy bar again. This is the counterpart of Update
		// hiding it while energy is positive.
		Player.Instance.Energy--;
		if (Player.Instance.Energy <= 0)
		{
			UiBar.Instance.ShowEnergy();
		}
	}

	[ContextMenu("Empty Energy")]
	private void EmptyEnergy()
	{
		Player.Instance.Energy = 0;
		UiBar.Instance.ShowEnergy();
	}

    void OnResetPressed(object sender, System.EventArgs e)
    {
		// Deletes the saved session, sets the player's level to -7 and clears each tutorial-passed
		// flag listed.
		Storage.Delete("session.dat");
        Player.Instance.Level = -7;
        LevelNumber.Text = "T1";
        Player.Instance.BoosterDestroyTutorialPassed =
        Player.Instance.BoosterMaxTutorialPassed =
        Player.Instance.BoosterPlusTutorialPassed =
        Player.Instance.BoosterShuffleTutorialPassed =
        Player.Instance.DoubleIceTutorialPassed =
        Player.Instance.MossTutorialPassed =
        Player.Instance.IceTutorialPassed =
        Player.Instance.SkullTutorialPassed =
        Player.Instance.ZeroTutorialPassed =
        Player.Instance.UfoTutorialPassed = false;
    }

    private void OnSetLevelPressed(object sender, System.EventArgs e)
    {
        // Moves the player one level ahead, clears AdditionalLevels and passes the new level to
        // UpdateRoundFromLb before refreshing the label.
        Player.Instance.Level++;
        Player.Instance.AdditionalLevels = 0;
        AppDelegate.Instance.UpdateRoundFromLb(Player.Instance.Level);
        UpdateLabel();
    }

    private void OnOffersPressed(object sender, System.EventArgs e)
    {
        Player.Instance.ActiveBundle = _bundle;

        // Mega40 and Mega60 open MegaBundleDialog; every other bundle opens BundleDialog.
        if (_bundle == BundleType.Mega40 || _bundle == BundleType.Mega60)
        {
            Hive.DialogManager.Instance.QueueDialog(new DialogIntention<AnimationInTransition, AnimationOutTransition>("MegaBundleDialog", sound: Audio.BundleDialog));
        }
        else
        {
            Hive.DialogManager.Instance.QueueDialog(new DialogIntention<AnimationInTransition, AnimationOutTransition>("BundleDialog", sound: Audio.BundleDialog));
        }

        // _bundle cycles through values 0 to 4, so each press queues the next bundle. After value
        // 4 it wraps back to 0.
        var nextBundle = (int)_bundle;
        nextBundle++;
        if (nextBundle > 4) nextBundle = 0;
        _bundle = (BundleType)nextBundle;
    }

    private void UpdateLabel()
    {
        if (Player.Instance.IsTutorial)
        {
            // Tutorial levels show a T prefix, with the number computed as Level plus
            // TOTAL_TUTORIALS plus 1.
            LevelNumber.Text = string.Format("T{0}", Player.Instance.Level + Levels.TOTAL_TUTORIALS + 1);
        }
        else
        {
            LevelNumber.Text = Player.Instance.LevelShown.ToString();
        }
    }
}
