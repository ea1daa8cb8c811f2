/*
 * Offers a booster reward for watching a video. The label shows the reward range, with a minimum
 * of 3 under the Booster5Off ad placement. Booster sprites pop in from zero scale, staggered 0.05
 * s apart after 0.3 s. The video button closes with POSITIVE and the close button with the default
 * result.
 */
using System;
using Hive;
using Tween;
using UnityEngine;

public class BoostersBonusDialog : Dialog
{
    public Button CloseButton;

    [Header("UI")]
    public VideoButton PlayVideoButton;
    public TextLabel CounterLabel;
    public tk2dSprite[] Boosters;

    protected override void Start()
    {
        CloseButton.OnPressed += OnClosePressed;
        PlayVideoButton.OnPressed += OnPlayVideoPressed;
        CounterLabel.Text = string.Format("{0}–{1} BOOSTERS",AppDelegate.Instance.UnityAdsPlacement == AdsType.Booster5Off ? 3 : Const.UFO_BOOSTER_REWARD_MIN, Const.UFO_BOOSTER_REWARD_MAX);

        base.Start();

        for (int i = 0; i < Boosters.Length; i++)
        {
            var oldScale = Boosters[i].transform.localScale;
            Boosters[i].transform.localScale = Vector3.zero;

            Boosters[i].RunTween(new Sequence(
                                 new Delay(0.3f + 0.05f * i),
                                 new EaseElasticOut(
                                 new ScaleTo(oldScale))));
        }
    }

    void OnClosePressed(object sender, EventArgs e)
    {
        Close();
    }

    void OnPlayVideoPressed(object sender, EventArgs e)
    {
        Close(DialogButtons.POSITIVE);
    }
}
