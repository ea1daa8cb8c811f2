/*
 * Sells a bundle and hands out its reward. A pending store purchase intention skips the buttons
 * and is processed as the Starter Pack. Otherwise the player's active bundle picks the product,
 * discount label and analytics name. A purchase runs the Reward coroutine, which flies coins and
 * boosters to the UI and then closes the dialog.
 */
using System;
using System.Collections;
using GameAnalyticsSDK;
using Hive;
using Tween;
using UnityEngine;

public class BundleDialog : Dialog
{
    public Button CloseButton;

    [Header("UI")]
    public InAppButton BuyButton;
    public Transform Art;
    public tk2dSprite[] Coins;

    [Header("Special Deal")]
    public TextLabel DealPercents;

    BundleType Type;
    string bundleName;

    protected override void Start()
    {
        // A pending intention is completed directly, so the buy and close handlers are never
        // attached on this path.
        if (Hive.InAppPurchases.InAppPurchases.PurchaseIntentionsCount > 0)
        {
            var intentions = Hive.InAppPurchases.InAppPurchases.GetPurchaseIntentions();

            if (intentions != null && intentions.Length > 0)
            {
                Type = BundleType.StarterPack;
                bundleName = "Starter Pack";
                ProcessIntention(intentions[0]);
            }
        }
        else
        {
            BuyButton.OnPressed += OnBuyPressed;
            CloseButton.OnPressed += OnClosePressed;

            Type = Player.Instance.ActiveBundle;

            switch (Type)
            {
                case BundleType.Super25:
                    BuyButton.Init(InAppProducts.SuperBundle);
                    DealPercents.Text = "- 25%";
                    bundleName = "Super Bundle (-25%)";
                    break;
                case BundleType.Super45:
                    BuyButton.Init(InAppProducts.SuperBundleSale);
                    DealPercents.Text = "- 45%";
                    bundleName = "Super Bundle (-45%)";
                    break;
                case BundleType.Super60:
                    BuyButton.Init(InAppProducts.SuperBundleSale2);
                    DealPercents.Text = "- 60%";
                    bundleName = "Super Bundle (-60%)";
                    break;
                case BundleType.Mega40:
                    BuyButton.Init(InAppProducts.MegaBundle);
                    DealPercents.Text = "- 40%";
                    bundleName = "Mega Bundle (-40%)";
                    break;
                case BundleType.Mega60:
                    BuyButton.Init(InAppProducts.MegaBundleSale);
                    DealPercents.Text = "- 60%";
                    bundleName = "Mega Bundle (-60%)";
                    break;
            }

            GameAnalytics.NewDesignEvent(string.Format("OfferShown:" + bundleName));
        }

        base.Start();

        // Each coin starts transparent and 50 units up, then fades in and drops back, with a 0.02
        // s stagger after 0.5 s.
        for (int i = 0; i < Coins.Length; i++)
        {
            Coins[i].color = Palette.TransparentWhite;
            Coins[i].transform.Translate(0, 50, 0);
            
            Coins[i].RunTween(new Sequence(
                              new Delay(0.5f + 0.02f * i),
                              new EaseExponentialOut(
                              new Union(
                                  new OpacityTo(1, 0.5f),
                                  new PositionBy(0, -50, .5f)))));
        }
    }

    void ProcessIntention(Hive.InAppPurchases.InAppPurchaseIntention intention)
    {
        Hive.InAppPurchases.InAppPurchases.ProcessPurchaseIntention(intention, (sender, args) =>
        {
            if (args.Succeeded)
            {
                StartCoroutine(Reward());

                var product = InAppProducts.StarterPack;
                // The price is logged as an integer number of hundredths, so 2.5 becomes 250.
                GameAnalytics.NewBusinessEvent(product.CurrencyCode, (int)(product.Price * 100), "Bundle", bundleName, "AppStore Promotion");
            }
            else Close(DialogButtons.NEGATIVE);
        });
    }

    void OnClosePressed(object sender, EventArgs e)
    {
        Close();
    }

    /// <summary>
    /// Disables touch for the reward sequence, records the sale time and bought flag, and pushes
    /// the next sale back by Const.SESSIONS_TO_SALE_BOUGHT sessions.
    /// </summary>
    void OnBuyPressed(object sender, EventArgs e)
    {
        Game.Instance.ActiveTouch = false;
        Player.Instance.SaleTime = Player.Instance.SafeUtcNow;
        Player.Instance.LastBundleWasBought = true;
        Player.Instance.SessionsToSale += Const.SESSIONS_TO_SALE_BOUGHT;
        StartCoroutine(Reward());

        var product = (e as InAppArgs).Product;
        GameAnalytics.NewBusinessEvent(product.CurrencyCode, (int)(product.Price * 100), "Bundle", bundleName, "Bundle Dialog");
    }

    /// <summary>
    /// Credits and boosters are added only when their puffs arrive. Super bundles give default
    /// coins and 10 of each booster, Mega bundles give 5 and flag the pig, and the Starter Pack
    /// gives 3 and enables no-ads. The dialog closes after 0.5 + 4 × 0.3 + 2 = 3.7 s.
    /// </summary>
    IEnumerator Reward()
    {
        var coinsReward = Const.BUNDLE_COINS_REWARD;
        var boostersReward = 10;

        switch (Type)
        {
            case BundleType.Mega40:
            case BundleType.Mega60:
                Player.Instance.PigBought = true;
                coinsReward = Const.MEGA_BUNDLE_COINS_REWARD;
                boostersReward = 5;
                break;
            case BundleType.StarterPack:
                Player.Instance.IsNoAdsPurchased = true;
                coinsReward = Const.STARTER_PACK_COINS_REWARD;
                boostersReward = 3;
                break;
        }

        GoodiesPuff.Invoke(Art.position + new Vector3(0, 100, -10),
                           UiBar.Instance.CreditsCounter.transform, 100,
                           UiBar.Instance.CollectCreditEffect, Materials.Coin, 32, new Vector2(250, 20),
                           () => Player.Instance.Credits += coinsReward,
                           40f, 4f);

        SoundManager.Instance.PlaySfx("Audio/ui_new_trophey", false);
        yield return new WaitForSeconds(.5f);

        for (int b = 0; b < 4; b++)
        {
            yield return new WaitForSeconds(.3f);
            var type = (BoosterType)b;
            var booster = Booster.GetIconByType(type);
            Action callback = null;

            if (booster != null)
            {   
                callback = () =>
                {
                    booster.transform.BounceInner();
                    SoundManager.Instance.PlaySfx(Audio.BoosterFly);
                };
            }

            // Without a booster icon, the puff flies to a background parallax layer instead and no
            // bounce callback runs.
            GoodiesPuff.Invoke(SpawnPosition,
                               booster == null ?
                               AppDelegate.Instance.BackrgoundAnimator.ParallaxLayers[2].transform : booster.transform, boostersReward,
                               callback, Materials.Booster(type), 80, new Vector2(250, 20),
                               () => Booster.Add(boostersReward, type),
                               60f, 1f);
        }

        for (var i = 0; i < 4; i++)
        {
            GameAnalytics.NewDesignEvent("Booster:" + (BoosterType)i + ":Get:FromBundle", boostersReward);
        }

        GameAnalytics.NewDesignEvent("CreditzEarned:Bundle", coinsReward);
        yield return new WaitForSeconds(2f);
        Close(DialogButtons.POSITIVE);
    }

    Vector3 SpawnPosition
    {
        get { return Art.position + new Vector3(Help.Random.Next(-200, 200), Help.Random.Next(0, 200), -15); }
    }
}
