/*
 * Runs a booster shop dialog: Start gives each of the four upgrade views its booster type, price
 * and current count from Player, and wires all four buy buttons to one shared handler. Each
 * purchase raises the matching Player counter, redraws every view and sends three analytics
 * events. Data from OnLoaded may name an expected booster type, which the close button later
 * checks.
 */
using System;
using GameAnalyticsSDK;
using Hive;
using UnityEngine;

/// <summary>
/// Shop for the four boosters. The dialog closes with POSITIVE only if the booster type passed to
/// OnLoaded was bought.
/// </summary>
public class BoostersDialog : PigPromoDialog
{
    public Button CloseButton;

    [Header("UI")]
    public BoosterUpgradeView PlusBooster;
    public BoosterUpgradeView DestroyBooster;
    public BoosterUpgradeView MaxBooster;
    public BoosterUpgradeView ShuffleBooster;

    bool _expectedBought = false;
    BoosterType _expectedType = BoosterType.None;

    public override void OnLoaded(object data)
    {
        base.OnLoaded(data);

        // Only data whose exact runtime type is BoosterType is taken; anything else leaves the
        // expected type as None.
        if(data != null && data.GetType() == typeof(BoosterType))
        {
            _expectedType = (BoosterType)data;
        }
    }


    protected override void Start()
    {
        CloseButton.OnPressed += OnClosePressed;

        PlusBooster.BuyButton.OnPressed += OnBuyBoosterPressed;
        DestroyBooster.BuyButton.OnPressed += OnBuyBoosterPressed;
        MaxBooster.BuyButton.OnPressed += OnBuyBoosterPressed;
        ShuffleBooster.BuyButton.OnPressed += OnBuyBoosterPressed;

        // The numbers are prices in credits.
        PlusBooster.Init(BoosterType.PlusLevel, 35, Player.Instance.BoosterPlus);
        DestroyBooster.Init(BoosterType.DestroyObject, 25, Player.Instance.BoosterDestroy);
        MaxBooster.Init(BoosterType.UpDiceToMaxLevel, 30, Player.Instance.BoosterMax);
        ShuffleBooster.Init(BoosterType.Shuffle, 15, Player.Instance.BoosterShuffle);

        base.Start();
    }

    void UpdateView()
    {
        // All four views re-read their counts from Player, so one call covers whichever booster
        // was bought.
        PlusBooster.UpdateView(Player.Instance.BoosterPlus);
        DestroyBooster.UpdateView(Player.Instance.BoosterDestroy);
        MaxBooster.UpdateView(Player.Instance.BoosterMax);
        ShuffleBooster.UpdateView(Player.Instance.BoosterShuffle);
    }

    void OnBuyBoosterPressed(object sender, EventArgs e)
    {
        // The event args must be BoosterArgs carrying the booster type.
        var type = (e as BoosterArgs).Booster;

        switch (type)
        {
            case BoosterType.PlusLevel:
                Player.Instance.BoosterPlus++;
                break;
            case BoosterType.DestroyObject:
                Player.Instance.BoosterDestroy++;
                break;
            case BoosterType.UpDiceToMaxLevel:
                Player.Instance.BoosterMax++;
                break;
            case BoosterType.Shuffle:
                Player.Instance.BoosterShuffle++;
                break;
        }

        // Once set, the flag stays true for the rest of the dialog's life, even if other boosters
        // are bought later.
        if (type == _expectedType)
            _expectedBought = true;

        UpdateView();
        GameAnalytics.NewDesignEvent("Bought:Booster:" + type, 1);
        GameAnalytics.NewDesignEvent(string.Format("Booster:{0}:Get:FromStore", type), 1);
        // The sender has to be a CreditsButton, because the spend amount is read from it.
        GameAnalytics.NewDesignEvent("CreditzSpent:Booster:" + type, ((CreditsButton)sender).Cost);
    }

    void OnClosePressed(object sender, EventArgs e)
    {
        Close(_expectedBought ? DialogButtons.POSITIVE : DialogButtons.NEGATIVE);
    }
}
