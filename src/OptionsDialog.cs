/*
 * Drives one dialog that works as either the options menu or the pause menu. OnLoaded reads a bool
 * from the dialog data into _isPause, and UpdateButtonsLayout uses it to pick which rows are
 * shown. Start copies the saved sound settings into the toggles, attaches every handler and sets
 * up the Facebook check mark and connection reward. The handlers write player settings, log in or
 * out of Facebook, open the hints and credits dialogs, or close with a result string.
 */
using System;

using UnityEngine;

using Tween;

using Hive;

using Facebook.Unity;

using Object = UnityEngine.Object;

public class OptionsDialog : PigPromoDialog 
{
    //#region UI

    public Button CloseButton;
    
    [Header("UI")]
    public RectTransform Back;
    public TextLabel Title;

    [Header("Options")] 
    public ToogleButton SfxButton;
    public ToogleButton BgmButton;
    public RestorePurchasesButton RestorePurchasesButton;
    public Button FbButton;
    public tk2dSprite FBCheckMark;
    public Button RateButton;
    public Button AchievementsButton;
    public Button LeaderboardsButton;
    public Button HintsButton;
    public Button CreditsButton;
    public GameObject OptionsLine3;
    public GameObject OptionsLine4;
    public GameObject FbReward;
    public TextLabel FbRewardText;

    [Header("Pause")] 
    public Button ExitButton;
    public Button ResumeButton;
    
    public GameObject PauseLine2;
    
    /// <summary>
    /// Set only in OnLoaded. False, the value for null data, selects the options layout.
    /// </summary>
    private bool _isPause;

    //#endregion
    
    //#region Overrides
    
    public override void OnLoaded(object data)
    {
        base.OnLoaded(data);

        // Null data means the options layout; any other data must be a bool or the cast throws.
        _isPause = data == null ? false : (bool) data;
        // Must come after the assignment above, because the layout is chosen from _isPause.
        UpdateButtonsLayout();
    }

    protected override void Start()
    {
        // The toggles get their saved values before any handler is attached, so this first setup
        // does not go through OnSfxPressed or OnBgmPressed.
        this.SfxButton.IsChecked = Player.Instance.SfxEnabled;
        this.BgmButton.IsChecked = Player.Instance.MusicEnabled;

        // The close button and the resume button share one handler, so both report POSITIVE.
        this.CloseButton.OnPressed += OnResumePressed;
        this.SfxButton.OnStateChanged += OnSfxPressed;
        this.BgmButton.OnStateChanged += OnBgmPressed;
        this.FbButton.OnPressed += OnFbPressed;
        this.RateButton.OnPressed += OnRatePressed;
        this.LeaderboardsButton.OnPressed += OnLeaderboardPressed;
        this.AchievementsButton.OnPressed += OnAchievementsPressed;
        this.HintsButton.OnPressed += OnHintsPressed;
        this.ExitButton.OnPressed += OnExitPressed;
        this.ResumeButton.OnPressed += OnResumePressed;
        this.CreditsButton.OnPressed += this.OnCreditsPressed;
        this.RestorePurchasesButton.OnPressed += this.OnRestorePurchasesPressed;

	    // A check mark for an existing session is shown at once. The login and logout paths below
	    // fade it in and out.
	    if (FB.IsLoggedIn)
	    {
	        this.FBCheckMark.gameObject.SetActive(true);
	    }

	    // The 75 credit connection reward is offered only to players who have never connected.
	    if (FB.IsLoggedIn || Player.Instance.FbWasConnected)
	    {
	        FbReward.gameObject.SetActive(false);
	    }
	    else
	    {
	        FbRewardText.Text = "+" + Const.FB_REWARD;
	    }

        // Runs after all handlers are attached.
        base.Start();
    }

    /// <summary>
    /// Both branches set the same six elements to opposite states, so the layout is correct
    /// whichever mode the dialog had before.
    /// </summary>
    private void UpdateButtonsLayout()
    {
        if (_isPause)
        {
            Title.Text = "PAUSE";
            this.RestorePurchasesButton.gameObject.SetActive(false);
            OptionsLine3.SetActive(false);
            PauseLine2.SetActive(true);
            HintsButton.gameObject.SetActive(true);
            this.CreditsButton.gameObject.SetActive(false);
            // Pause layout hides restore and credits rows and shows hints, so the backing panel
            // shrinks to 885 high instead of 1025.
            Back.sizeDelta = new Vector2(Back.rect.width, 885);
        }
        else
        {
            Title.Text = "OPTIONS";
            this.RestorePurchasesButton.gameObject.SetActive(true);
            OptionsLine3.SetActive(true);
            PauseLine2.SetActive(false);
            HintsButton.gameObject.SetActive(false);
            this.CreditsButton.gameObject.SetActive(true);
            // Only the height changes; the width is kept from the panel's current rect.
            Back.sizeDelta = new Vector2(Back.rect.width, 1025);
        }
    }
    
    //#endregion
    
    #region Local

    private void OnSfxPressed(ToogleButton sender, bool isChecked)
    {
        // Writes the new state straight to the player, with no extra confirmation.
        Player.Instance.SfxEnabled = isChecked;
    }
    
    private void OnBgmPressed(ToogleButton sender, bool isChecked)
    {
        Player.Instance.MusicEnabled = isChecked;
    }

    private void OnFbPressed(object sender, EventArgs e)
    {
        // The button toggles the session. Logging out fades the check mark to opacity 0 over 0.6
        // s, then deactivates it so it stays hidden.
        if (FB.IsLoggedIn)
        {
            FBHelper.Logout();

            this.FBCheckMark.RunTween(new Sequence
                                      {
                                          new EaseExponentialOut(new OpacityTo {Time = 0.6f, Opacity = 0}),
                                          new InvokeAction(() => this.FBCheckMark.gameObject.SetActive(false))
                                      });
        }
        else
        {
            // Touch is disabled during login so the dialog cannot be used meanwhile; it is
            // restored in the callback whatever the outcome.
            Game.Instance.ActiveTouch = false;

            // The callback runs for success and failure alike. Only a successful login changes the
            // check mark or grants the reward.
            FBHelper.Login(args =>
                               {
                                   Game.Instance.ActiveTouch = true;
                                   if (args.Succeeded)
                                   {
                                       // The mark is made transparent before it is activated, so
                                       // the 0.5 s fade to opacity 1 starts from invisible and not
                                       // from a visible frame.
                                       this.FBCheckMark.color = Palette.TransparentWhite;
                                       this.FBCheckMark.gameObject.SetActive(true);

                                       this.FBCheckMark.RunTween(new EaseExponentialOut(new OpacityTo {Time = 0.5f, Opacity = 1}));

                                       Help.BounceOuter(this.FBCheckMark.transform);
                                       // The reward is granted once per player; the credits are
                                       // added when the coin animation reaches the counter, not
                                       // immediately.
                                       if (!Player.Instance.FbWasConnected)
                                       {
                                           this.FbReward.gameObject.SetActive(false);
                                           
                                           // The coins fly from the reward badge's position,
                                           // captured just after it is hidden, to the credits
                                           // counter. The amount is Const.FB_REWARD, and the
                                           // lambda is what actually credits the player.
                                           GoodiesPuff.Invoke(this.FbReward.transform.position,
                                                              UiBar.Instance.CreditsCounter.transform,
                                                              Const.FB_REWARD,
                                                              UiBar.Instance.CollectCreditEffect,
                                                              Materials.Coin,
                                                              64f,
                                                              new Vector2(250f, 20f), 
                                                              ()=> Player.Instance.Credits += Const.FB_REWARD,
                                                              40f, 1f);
                                       }
                                       // Called on every successful login, including players who
                                       // were rewarded before.
                                       AppDelegate.Instance.OnFBConnected();
                                   }
                               });
        }
    }
    
    private void OnRestorePurchasesPressed(object sender, EventArgs e)
    {
        // Rebuilding the layout removes the no-ads button if the restore marked it purchased.
        UpdateLayout();
    }

    private void OnRatePressed(object sender, EventArgs e)
    {
        // Opens the store review page given by the app profile.
        Application.OpenURL(AppProfile.Instance.GetApplicationReviewPageUrl());
    }

    private void OnLeaderboardPressed(object sender, EventArgs e)
    {
        // Shows the Game Center leaderboard view. The achievements button uses the matching
        // achievements call.
        Hive.GameCenter.GameCenter.ShowLeaderboards();
    }


    private void OnAchievementsPressed(object sender, EventArgs e)
    {
        Hive.GameCenter.GameCenter.ShowAchievements();
    }

    private void OnHintsPressed(object sender, EventArgs e)
    {
        // Opens another dialog by name on top of this one. The credits handler below differs only
        // in the dialog name.
        DialogManager.Instance.OpenDialog(new DialogIntention<AnimationInTransition, AnimationOutTransition>("HowToPlayDialog", null, null, "CANCELED", null, null, null, null));
    }
    
    private void OnCreditsPressed(object sender, EventArgs e)
    {
        DialogManager.Instance.OpenDialog(new DialogIntention<AnimationInTransition, AnimationOutTransition>("CreditsDialog", null, null, "CANCELED", null, null, null, null));
    }

    private void OnExitPressed(object sender, EventArgs e)
    {
        // NEGATIVE means leave the game; POSITIVE means resume, also used by the close button.
        Close("NEGATIVE");
    }

    private void OnResumePressed(object sender, EventArgs e)
    {
        Close("POSITIVE");
    }
    
    #endregion
}
