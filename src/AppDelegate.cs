/*
 * Boots the game at launch: it loads the saved player, then registers purchases, Game Center, ads,
 * Facebook, analytics and attribution, and opens the main menu. Player.Instance is the shared
 * state that everything here reads and writes. A native leaderboard score above the player's shown
 * level is taken as progress made elsewhere. UpdateRoundFromLb then overwrites the level, marks
 * earlier tutorials as passed and throws away the saved session. If gameplay is running, it first
 * waits on a queued dialog. OnPause saves player and session state and schedules energy and
 * daily-bonus notifications, which OnResume cancels.
 */
using Facebook.Unity;
using GameAnalyticsSDK;
using Hive;
using Hive.Ads;
using Hive.AppsFlyer;
using Hive.GameCenter;
using Hive.InAppPurchases;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SceneManager = Hive.SceneManager;

public class AppDelegate : AppDelegateBase
{
    const string RoundsLeaderboardId = "LEADERBOARD_ID_PLACEHOLDER";

    public BackgroundController BackrgoundAnimator;
    public AdsType UnityAdsPlacement;
    static AppDelegate _instance;

    /// <summary>
    /// Created lazily on first access through Game.InitSingleton and cached in _instance for later
    /// calls.
    /// </summary>
    public static AppDelegate Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = Game.InitSingleton<AppDelegate>();
            }

            return _instance;
        }
    }

    bool _promoIapPlaned;

    protected override void OnLaunch()
    {
        Application.targetFrameRate = 60;
        Input.multiTouchEnabled = false;

        var player = Player.Instance;

        // Loaded first because the mute flags, the leaderboard's starting score, the no-ads check
        // and the level-up handlers below all read its saved values.
        player.Load();

        SoundManager.Instance.MuteMusic = !player.MusicEnabled;
        SoundManager.Instance.MuteSfx = !player.SfxEnabled;

        Game.DefaultButtonSfxs = new List<AudioClip>
        {
            Audio.ButtonPressed
        };

        Game.DefaultDialogOpenSfxs = new List<AudioClip>
        {
            Audio.DialogOpen
        };

        Game.DefaultDialogCloseSfxs = new List<AudioClip>
        {
            Audio.DialogClose
        };

        LocalResources.LoadAll();
        UiBar.Instance.Clear();
        Game.DialogsDepthShift = -25;

        // Products are added before InAppPurchases.Start, so the startup product-data request
        // covers every one of them.
        var iaps = InAppPurchases.Products;
        iaps.Add(InAppProducts.NoAds);
        iaps.Add(InAppProducts.Pig);
        iaps.Add(InAppProducts.PigSale);
        iaps.Add(InAppProducts.Credits1);
        iaps.Add(InAppProducts.Credits2);
        iaps.Add(InAppProducts.Creditz3);
        iaps.Add(InAppProducts.Credits4);
        iaps.Add(InAppProducts.SuperBundle);
        iaps.Add(InAppProducts.SuperBundleSale);
        iaps.Add(InAppProducts.SuperBundleSale2);
        iaps.Add(InAppProducts.MegaBundle);
        iaps.Add(InAppProducts.MegaBundleSale);

        InAppPurchases.RequestProductsDataOnStartup = true;
        InAppPurchases.Start();

        var lbs = GameCenter.Leaderboards;
        // The leaderboard is seeded with the locally saved level.
        lbs.Add(new GcLeaderboard(RoundsLeaderboardId, player.Level));
        // Only updates from the native source for this leaderboard are acted on, and only when
        // they beat LevelShown. For example, LevelShown 12 with a native score of 15 calls
        // OnLeaderboardUpdated(15), while a score of 12 or lower is ignored.
        GameCenter.LeaderboardChanged += (leaderboard, source) =>
        {
            if (source == DataSource.Native)
            {
                if (leaderboard.Identifier == RoundsLeaderboardId)
                {
                    if (leaderboard.Score > player.LevelShown)
                    {
                        OnLeaderboardUpdated((int) leaderboard.Score);
                    }
                }
            } 
        };

        var achievements = GameCenter.Achievements;
        achievements.Add(Achievements.Addicted);
        achievements.Add(Achievements.Avalanche);
        achievements.Add(Achievements.BrilliantCup);
        achievements.Add(Achievements.BronzeCup);
        achievements.Add(Achievements.Combo);
        achievements.Add(Achievements.Contactee);
        achievements.Add(Achievements.CrystalGrail);
        achievements.Add(Achievements.CthulhuGift);
        achievements.Add(Achievements.DiceCreator);
        achievements.Add(Achievements.GobletOfFire);
        achievements.Add(Achievements.GoldenCup);
        achievements.Add(Achievements.GreatStart);
        achievements.Add(Achievements.IceBreaker);
        achievements.Add(Achievements.MidasCurse);
        achievements.Add(Achievements.Neocup);
        achievements.Add(Achievements.PiggyBank);
        achievements.Add(Achievements.SilverCup);
        achievements.Add(Achievements.SkullHunter);
        achievements.Add(Achievements.Speedy);
        achievements.Add(Achievements.Storm);
        achievements.Add(Achievements.Triumpher);

        GameCenter.ShowsCompletionBanner = true;

        // The leaderboard and achievements are registered above, before Start and Synchronize run.
        GameCenter.Start();
        GameCenter.Synchronize();

        // Banner and interstitial are switched off in the profile before Appodeal.Start reads it.
        if (player.IsNoAdsPurchased)
        {
            AppProfile.Instance.Appodeal.EnableBanner = false;
            AppProfile.Instance.Appodeal.EnableInterstitial = false;
        }

        Appodeal.Start();

        // --- Social data

        FBHelper.DefaultUserPictureSize = new Vector2(133, 133);
        FBHelper.LeadersMaxCount = 5;

        // User and leader data are loaded only when Facebook reports an existing login once init
        // completes.
        FBHelper.Init(fb_args =>
        {
            if (FB.IsLoggedIn)
            {
                FBHelper.LoadUserData();
                FBHelper.LoadLeadersData();
            }
        });

        player.OnLevelUp += level =>
        {
            if (FB.IsLoggedIn)
            {
                if (FBHelper.User != null)
                {
                    // The submitted score is the level clamped to at least 1, so level 0 posts 1.
                    // Leaders are reloaded on every level-up while logged in, even when no user
                    // data is present.
                    FBHelper.User.Score = level < 1 ? 1 : level;
                    FBHelper.SubmitUserScore();
                }

                FBHelper.LoadLeadersData();
            }
        };

        GameAnalytics.Start();
        Hive.AppsFlyer.AppsFlyer.Start();

        var skipSplash = true;
        if (skipSplash)
        {
            SceneManager.Instance.LoadScene(new MainMenuInTransition(BackrgoundAnimator, BackgroundController.Type.Outer, false, null));
        }
    }

    /// <summary>
    /// Editor context-menu helper. It sends a score one above the current level through the same
    /// path a real sync uses.
    /// </summary>
    [ContextMenu("Simulate GC sync (level + 1)")]
    void SimulateSync()
    {
        OnLeaderboardUpdated(Player.Instance.Level + 1);
    }

    void OnLeaderboardUpdated(int score)
    {
        // While gameplay is running (GameManager present), the overwrite waits for the result
        // callback of the queued "SYNCING..." dialog. Otherwise progress is replaced at once.
        if (GameManager.Instance != null)
        {
            DialogManager.Instance.QueueDialog(new DialogIntention<AnimationInTransition, AnimationOutTransition>("MessageDialog", "SYNCING...",
                (d, res) =>
                {
                    // Checked again inside the callback because the dialog is queued, and the
                    // shown level may have caught up by the time it closes.
                    if (score <= Player.Instance.LevelShown)
                    {
                        return;
                    }

                    UpdateRoundFromLb(score);

                    if (GameManager.Instance != null)
                    {
                        // Swaps the running gameplay scene out, in parallel, for loading the level
                        // at path index 0.
                        SceneManager.Instance.SwitchScene(new GameplayOutTransition(GameManager.Instance.gameObject.scene, GameManager.Instance), new GameplayInTransition(new LevelLoading(Levels.GetPath(0), true)), SceneManager.TransitionType.Parallel);
                    }
                }, "CANCELED"));
        }
        else
        {
            UpdateRoundFromLb(score);
        }
    }

    public void UpdateRoundFromLb(int round)
    {
        // Extra levels are reset, so the new round alone sets progress.
        Player.Instance.AdditionalLevels = 0;
        Player.Instance.Level = round;

        // A tutorial is marked passed only when its threshold is strictly below the new level. A
        // level equal to the threshold leaves that tutorial unpassed.
        if (Player.Instance.Level > Const.DESTROY_BOOSTER_UNLOCKS_AT)
            Player.Instance.BoosterDestroyTutorialPassed = true;

        if (Player.Instance.Level > Const.MAX_BOOSTER_UNLOCKS_AT)
            Player.Instance.BoosterMaxTutorialPassed = true;

        if (Player.Instance.Level > Const.PLUS_BOOSTER_UNLOCKS_AT)
            Player.Instance.BoosterPlusTutorialPassed = true;

        if (Player.Instance.Level > Const.SHUFFLE_BOOSTER_UNLOCKS_AT)
            Player.Instance.BoosterShuffleTutorialPassed = true;

        if (Player.Instance.Level > Const.DOUBLE_ICE_TUTORIAL_AT)
            Player.Instance.DoubleIceTutorialPassed = true;

        if (Player.Instance.Level > Const.MOSS_TUTORIAL_AT)
            Player.Instance.MossTutorialPassed = true;

        if (Player.Instance.Level > Const.ICE_TUTORIAL_AT)
            Player.Instance.IceTutorialPassed = true;

        if (Player.Instance.Level > Const.ZERO_TUTORIAL_AT)
            Player.Instance.ZeroTutorialPassed = true;

        if (Player.Instance.Level > Const.SKULL_TUTORIAL_AT)
            Player.Instance.SkullTutorialPassed = true;

        // Deleting session.dat and clearing GameSession.Instance discards the in-progress board,
        // so it is not restored against the new level.
        Storage.Delete("session.dat");
        GameSession.Instance = null;
    }

    public void OnFBConnected(System.Action callback = null)
    {
        // Once the leaders load, the level (clamped to at least 1) is submitted whenever user data
        // exists, even if the load failed. The callback runs only on success.
        FBHelper.LoadUserData();
        FBHelper.LoadLeadersData(delegate (FBEventArgs args)
        {
            if (FBHelper.User != null)
            {
                FBHelper.User.Score = Player.Instance.Level < 1 ? 1 : Player.Instance.Level;
                FBHelper.SubmitUserScore();
            }

            if (!args.Succeeded)
            {
                return;
            }

            if (callback != null)
            {
                callback();
            }
        });

        // Set right away, before the asynchronous Facebook loads above complete.
        Player.Instance.FbWasConnected = true;
    }

    IEnumerator PromoIapsCheckerCoroutine()
    {
        while (true)
        {
            yield return new WaitForSeconds(2);

            CheckPromotionalIaps();
        }
    }

    void CheckPromotionalIaps()
    {
    }

    protected override void OnResume()
    {
        // Clears the notifications that OnPause scheduled.
        LocalNotifications.CancelAll();

        // FirstSession ends once more than SESSION_END_TIME has passed since the LastSessionTime
        // that OnPause records while the flag is still set.
        if (Player.Instance.FirstSession)
        {
            var lastTime = Player.Instance.LastSessionTime;

            if (lastTime.AddMinutes(Const.SESSION_END_TIME.TotalMinutes) < Player.Instance.SafeUtcNow)
            {
                Player.Instance.FirstSession = false;
            }
        }

        CheckPromotionalIaps();
    }

    protected override void OnPause()
    {
        if (Player.Instance.FirstSession)
        {
            Player.Instance.LastSessionTime = Player.Instance.SafeUtcNow;
        }

        Player.Instance.Save();

        // The session is saved only when one exists and the player is past level 0.
        var session = GameSession.Instance;
        if (session != null && Player.Instance.Level > 0)
        {
            session.Save();
        }

        // The refill notification is scheduled only when energy is fully spent at pause time.
        if (Player.Instance.Energy == 0)
        {
            // Fires when energy is fully refilled. With 5 respawn periods of 30 minutes, that is
            // 150 minutes after last use, or 210 minutes (7 periods) with the pig bought.
            LocalNotifications.Schedule(
                "EnergyRestored",
                "Energy full! Let's continue our brainy quest!",
                Player.Instance.EnergyLastUse.AddMinutes((Player.Instance.PigBought ? Const.EXTENDED_ENERGY : Const.MAX_ENERGY) * Const.ENERGY_RESPAWN_TIME.TotalMinutes));
        }

        // Scheduled on every pause, 24 hours after the last daily bonus.
        LocalNotifications.Schedule("DailyBonus", "Daily bonus ready! Play to get free goodies!", Player.Instance.DailyBonusLastTime.AddHours(24));
    }
}

/// <summary>
/// Ad placement variant in use; Booster5Off raises the BoostersBonus reward's lower bound.
/// </summary>
public enum AdsType
{
    Default,
    Booster5Off
}
