/*
 * Base for dialogs with a promo area that holds an optional sale timer and an optional No Ads
 * purchase button. UpdateLayout destroys whichever of the two should not show. Tapping the timer
 * opens the bundle dialog. Buying No Ads records the purchase, refreshes the layout and logs a
 * business event.
 */
using System;

using UnityEngine;

using Object = UnityEngine.Object;

using GameAnalyticsSDK;
using Hive;

public class PigPromoDialog : Dialog 
{
    //#region UI

    private const int PROMO_OFFSET = -180;

    [Header("Pig Promo")]
    public Transform PromoButtons;
    public DialogCallTimer SaleTimer;
    public InAppButton NoAdsButton;

    //#endregion

    //#region Overrides

    protected override void Start()
    {
        base.Start();

        if (this.SaleTimer != null)
        {
            this.SaleTimer.Button.OnPressed += OnTimerTapped;
        }
        
        if (NoAdsButton != null)
        {
            NoAdsButton.OnPressed += OnRemoveAdsPressed;
            NoAdsButton.Init(InAppProducts.NoAds);
        }
        
        UpdateLayout();
    }

    protected void UpdateLayout()
    {
        // The sale timer is removed when no sale is running, and the field is nulled so the No Ads
        // check below sees it as gone.
        if (this.SaleTimer != null && !Player.Instance.IsSale)
        {
            Object.Destroy(this.SaleTimer.gameObject);
            this.SaleTimer = null;
        }

        if (NoAdsButton != null)
        {
            // No Ads is removed once bought, or while a sale timer remains, so at most one of the
            // two stays. For example, during a sale with nothing bought, the timer stays and No
            // Ads goes.
            if (Player.Instance.IsNoAdsPurchased || (!Player.Instance.IsNoAdsPurchased && this.SaleTimer != null))
            {
                Object.Destroy(NoAdsButton.gameObject);
                NoAdsButton = null;
            }
        }
    }

    //#endregion

    #region Local

    private void OnRemoveAdsPressed(object sender, EventArgs e)
    {
		Player.Instance.IsNoAdsPurchased = true;
        
        UpdateLayout();
        
        // The price is sent in hundredths, so 2.99 becomes 299; the int cast drops any remainder.
        GameAnalytics.NewBusinessEvent(InAppProducts.NoAds.CurrencyCode, (int)(InAppProducts.NoAds.Price * 100), "No Ads", "No Ads", name);
    }

    private void OnTimerTapped(object sender, EventArgs e)
    {
        DialogManager.Instance.OpenDialog(new DialogIntention<AnimationInTransition, AnimationOutTransition>("BundleDialog", null, null, "CANCELED", null, null, "Audio/bundle_open", null));
        
        // The event name ends with this object's name, so each subclass dialog reports separately.
        GameAnalytics.NewDesignEvent("ManualOfferCall:" + name);
    }

    #endregion
}
