/*
 * Shows Appodeal interstitial and video ads while silencing game audio and blocking touch input,
 * then puts both back when the ad's completion callback fires. Each show method saves the current
 * music and effects mute flags in locals, which the callback captures, so a player who had already
 * muted sound stays muted afterwards. The interstitial and skippable paths also reset the player's
 * interstitial countdown.
 */
using Hive.Ads;
using System;

public static class AdHelper
{
    public static void ShowInterstitial(float delay = 0f)
    {
        // Players who bought ad removal or are below level 5 get no interstitial; the rewarded and
        // skippable paths have no such gate.
        if (Player.Instance.IsNoAdsPurchased || Player.Instance.Level < 5)
            return;

        // Captured by the completion delegate so the exact prior state is restored, not simply
        // unmuted.
        var bgmMuted = SoundManager.Instance.MuteMusic;
        var sfxMuted = SoundManager.Instance.MuteSfx;

        if (!bgmMuted)
            SoundManager.Instance.MuteMusic = true;

        if (!sfxMuted)
            SoundManager.Instance.MuteSfx = true;

        // Touch stays off until the ad reports completion.
        Game.Instance.ActiveTouch = false;

        Appodeal.ShowAd
        (
            AppodealAdType.Interstitial,
            delegate (AppodealAdType sender, AppodealResult res)
            {
                SoundManager.Instance.MuteMusic = bgmMuted;
                SoundManager.Instance.MuteSfx = sfxMuted;
                Game.Instance.ActiveTouch = true;
            }
        );

        // Runs straight after ShowAd is called, not when the ad closes.
        CalculateCounter();
    }

    public static bool HasInterstitial =>
        Appodeal.IsLoaded(AppodealAdType.Interstitial);

    public static bool HasRewardedVideo =>
        Appodeal.IsLoaded(AppodealAdType.RewardedVideo);

    public static bool HasSkippableVideo =>
        Appodeal.IsLoaded(AppodealAdType.Interstitial);

    public static void ShowRewaredVideo(Action<bool> callback)
    {
        // With no loaded video the callback gets false at once, and no audio or input state is
        // touched.
        if (!HasRewardedVideo)
        {
            if (callback != null)
                callback(false);

            return;
        }

        var bgmMuted = SoundManager.Instance.MuteMusic;
        var sfxMuted = SoundManager.Instance.MuteSfx;

        if (!bgmMuted)
            SoundManager.Instance.MuteMusic = true;

        if (!sfxMuted)
            SoundManager.Instance.MuteSfx = true;

        Game.Instance.ActiveTouch = false;
        Appodeal.ShowAd
        (
            AppodealAdType.RewardedVideo,
            delegate (AppodealAdType sender, AppodealResult res)
            {
                SoundManager.Instance.MuteMusic = bgmMuted;
                SoundManager.Instance.MuteSfx = sfxMuted;
                Game.Instance.ActiveTouch = true;

                // The callback receives res.Watched; the null check allows callers to pass no
                // callback.
                if (callback != null)
                    callback(res.Watched);
            }
        );
    }

    public static void ShowSkippableVideo(Action<bool> callback = null)
    {
        if (!HasSkippableVideo)
        {
            if (callback != null)
                callback(false);

            return;
        }

        bool bgmMuted = SoundManager.Instance.MuteMusic;
        bool sfxMuted = SoundManager.Instance.MuteSfx;

        if (!bgmMuted)
            SoundManager.Instance.MuteMusic = true;

        if (!sfxMuted)
            SoundManager.Instance.MuteSfx = true;

        Game.Instance.ActiveTouch = false;

        Appodeal.ShowAd
        (
            AppodealAdType.Interstitial,
            delegate (AppodealAdType sender, AppodealResult res)
            {
                SoundManager.Instance.MuteMusic = bgmMuted;
                SoundManager.Instance.MuteSfx = sfxMuted;
                Game.Instance.ActiveTouch = true;

                if (callback != null)
                    callback(res.Watched);
            }
        );

        CalculateCounter();
    }

    /// <summary>
    /// Resets the countdown; e.g. with SESSIONS_TO_INTERSTITIAL of 3, a player at or above
    /// DECREASE_ADS_DELAY_AFTER gets 2.
    /// </summary>
    private static void CalculateCounter()
    {
        Player.Instance.InterstitialTrigger = Const.SESSIONS_TO_INTERSTITIAL;

        if (Player.Instance.Level >= Const.DECREASE_ADS_DELAY_AFTER)
            Player.Instance.InterstitialTrigger--;
    }
}
