/*
 * Sells the pig upgrade for credits and celebrates the purchase with confetti, a sound and glasses
 * sliding onto the pig, then closes with "POSITIVE". When the credits button reports AutoClose,
 * the celebration waits: _positiveClose is set, and OnShown plays it when the dialog is shown
 * again. Tapping the pig plays a snort.
 */
using System;

using UnityEngine;

using Tween;

using Touch = TouchScript.Gestures.TapGesture;
using Object = UnityEngine.Object;

using GameAnalyticsSDK;

public class PigDialog : Hive.Dialog 
{
    //#region UI
    
    public Button CloseButton;
    
    [Header("UI")]
    public CreditsButton BuyPigButton;
    public Touch PigTap;
    public tk2dSprite Glasses;

    //#endregion
    
    //#region Fields
    
    private bool _positiveClose;
    
    //#endregion
    
    //#region Overrides
    
    public override void OnLoaded(object data)
    {
        base.OnLoaded(data);
        // The price is set again on every load.
        BuyPigButton.Cost = 2590;
    }
    
    protected override void Start()
    {
        this.CloseButton.OnPressed += OnClosePressed;
        this.BuyPigButton.OnPressed += OnBuyPigPressed;
        this.PigTap.Tapped += OnPigTapped;

        // Marked as opened when the dialog starts, whether or not the player buys.
        Player.Instance.PigWasOpened = true;

        base.Start();

        UiBar.Instance.ShowCredits();
        
        GameAnalytics.NewDesignEvent("OfferShown:Pig");
    }
    
    public override void OnShown()
    {
        base.OnShown();

        // Plays the celebration held back from a purchase that asked for auto-close.
        if (_positiveClose)
        {
            BuyPig();
        }
    }

    //#endregion

    //#region Local

    private void OnClosePressed(object sender, EventArgs e)
    {
        base.Close();
    }

    private void OnBuyPigPressed(object sender, EventArgs e)
    {
        Player.Instance.PigBought = true;
        
        GameAnalytics.NewDesignEvent("Bought:Pig");
		GameAnalytics.NewDesignEvent("CreditzSpent:Pig", ((CreditsButton) sender).Cost);
        
        // An AutoClose purchase puts BuyPig off until OnShown; any other args play it right away.
        if (e is CreditsButtonArgs && 
           (e as CreditsButtonArgs).AutoClose)
        {
            _positiveClose = true;
        }
        else
        {
            BuyPig();
        }
    }

    private void BuyPig()
    {
        var confetti = Object.Instantiate(Particles.Confetti);
        // The confetti spawns 350 units above the pig, shifted -10 on z.
        confetti.transform.position = PigTap.transform.position.Translate(0, 350, -10);

        SoundManager.Instance.PlaySfx("Audio/ui_new_trophey");

        // Touch input is turned off for the celebration.
        Game.Instance.ActiveTouch = false;
            
        // The glasses start transparent and 50 units up, then fade in and slide down over 0.6 s.
        // After a 2 s hold, the dialog closes with "POSITIVE".
        this.Glasses.color = Palette.TransparentWhite;
        this.Glasses.transform.Translate(0, 50, 0);
        this.Glasses.gameObject.SetActive(true);
            
        this.Glasses.RunTween(new Sequence
                              {
                                  new EaseExponentialOut(new Union {new OpacityTo {Opacity = 1.0f, Time = 0.6f}, new PositionBy { Position = new UnityEngine.Vector3(0, -50, 0), Time = 0.6f, Space = UnityEngine.Space.World}}), 
                                  new Delay(2),
                                  new InvokeAction(() => Close("POSITIVE"))
                              });
    }
    
    private void OnPigTapped(object sender, EventArgs e)
    {
        SoundManager.Instance.PlaySfx(Audio.PigSnort);
    }

    //#endregion
}
