/*
 * Offers an energy refill for credits or for a rewarded video, and shows the refill timer every
 * frame. Purchases only set the player's energy. Update does the closing: it calls
 * Close("POSITIVE") once energy is above zero. The Close override sets _closing, which stops
 * Update from requesting another close.
 */
using System;

using UnityEngine;

using Tween;

using Hive;

using GameAnalyticsSDK;

public class EnergyDialog : PigPromoDialog
{
    //#region UI
    
    public Button CloseButton;
    
    [Header("UI")]
    public TextLabel EnergyForVideo;
    public TextLabel EnergyForCredits;
    public TextLabel Timer;
    public CreditsButton CreditsButton;
    public Button VideoButton;
    
    //#endregion

    //#region Overrides
    
    protected override void Start()
    {
        EnergyForVideo.Text = "+" + Const.ENERGY_FOR_VIDEO;
        // Pig owners see the extended amount instead of the max, and OnCreditsButtonPressed grants
        // the same value, so the label matches the reward.
        EnergyForCredits.Text = "+" + (Player.Instance.PigBought ? Const.EXTENDED_ENERGY : Const.MAX_ENERGY);
        CreditsButton.Cost = 75;
        CloseButton.OnPressed += OnClosePressed;
        CreditsButton.OnPressed += OnCreditsButtonPressed;
        VideoButton.OnPressed += OnVideoButtonPressed;

        UiBar.Instance.ShowCredits();
        
        base.Start();
    }
    
    /// <summary>
    /// Set by Close so that Update does not call Close again on later frames.
    /// </summary>
    private bool _closing;

    private void Update()
    {
        Timer.Text = Player.Instance.EnergyTimer;

        if (!_closing && Player.Instance.Energy > 0)
        {
            Close("POSITIVE");
        }
    }
    
    private void OnCreditsButtonPressed(object sender, EventArgs e)
    {
        // Energy is set outright rather than added to. Once the value is above zero, the next
        // Update closes the dialog.
        Player.Instance.Energy = Player.Instance.PigBought ? Const.EXTENDED_ENERGY : Const.MAX_ENERGY;
        
		GameAnalytics.NewDesignEvent("Bought:Energy");
		GameAnalytics.NewDesignEvent("CreditzSpent:Energy", CreditsButton.Cost);
    }

    private void OnVideoButtonPressed(object sender, EventArgs e)
    {
        Player.Instance.Energy = Const.ENERGY_FOR_VIDEO;
        
		GameAnalytics.NewDesignEvent("RewardedVideo:Energy");
    }
    
    private void OnClosePressed(object sender, EventArgs e)
    {
        LocalNotifications.RequestPermissions();

        base.Close();
    }

    public override void Close(string result)
    {
        _closing = true;

        // Credits are hidden again only in sky view; otherwise the bar keeps the credits that
        // Start showed.
        if (AppDelegate.Instance.BackrgoundAnimator.IsSkyView)
            UiBar.Instance.HideCredits();
        
        base.Close(result);
    }

    //#endregion
}
