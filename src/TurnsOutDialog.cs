using System;

using UnityEngine;

using Hive;

using GameAnalyticsSDK;

/// <summary>
/// Out of moves: ADDITIONAL_TURNS more for credits or, once a round, for a video. Closes POSITIVE
/// to continue, NEGATIVE to end the round.
/// </summary>
public class TurnsOutDialog : Dialog
{
    //#region UI

    public Button CloseButton;

    [Header("UI")]
    public CreditsButton ContinueButton;
    public VideoButton VideoButton;
    public TextLabel TurnsLabel;

    //#endregion

    //#region Overrides

    protected override void Start()
    {
        this.CloseButton.OnPressed += OnClosePressed;
        this.ContinueButton.OnPressed += OnContinuePressed;
        this.VideoButton.OnPressed += OnVideoPressed;

        this.ContinueButton.Cost = Const.CONTINUE_COST;
        this.TurnsLabel.Text = "+" + Const.ADDITIONAL_TURNS;
        this.VideoButton.gameObject.SetActive(!GameSession.Instance.VideoContinueUsed);

        base.Start();

        UiBar.Instance.ShowCredits();
    }

    //#endregion

    //#region Local

    private void OnContinuePressed(object sender, EventArgs e)
    {
        GameSession.Instance.ContinuesUsed++;
        GameAnalytics.NewDesignEvent("CreditzSpent:Continue", this.ContinueButton.Cost);

        Continue();
    }

    private void OnVideoPressed(object sender, EventArgs e)
    {
        GameSession.Instance.VideoContinueUsed = true;
        GameAnalytics.NewDesignEvent("RewardedVideo:Continue");

        Continue();
    }

    private void Continue()
    {
        GameSession.Instance.Moves += Const.ADDITIONAL_TURNS;
        this.Close(DialogButtons.POSITIVE);
    }

    private void OnClosePressed(object sender, EventArgs e)
    {
        this.Close(DialogButtons.NEGATIVE);
    }

    //#endregion
}
