/*
 * Offers a coin reward for watching a video. The play button closes with "POSITIVE" and the close
 * button closes with no result. On start, the coin sprites fade in and drop into place one after
 * another.
 */
using System;

using UnityEngine;

using Tween;

using Hive;
using GameAnalyticsSDK;

using Object = UnityEngine.Object;

public class GoldBonusDialog : Dialog 
{
    //#region UI
    
    public Button CloseButton;
    
    [Header("UI")]
    public VideoButton PlayVideoButton;
    public TextLabel CounterLabel;
    public tk2dSprite[] Coins;

    //#endregion
    
    //#region Overrides
    
    protected override void Start()
    {
        this.CloseButton.OnPressed += OnClosePressed;
        this.PlayVideoButton.OnPressed += OnPlayVideoPressed;

        // The shown range is tripled for pig owners; for example, a min of 10 and a max of 20
        // would show "30–60".
        this.CounterLabel.Text = string.Format("{0}–{1}", Const.UFO_VIDEO_REWARD_MIN * (Player.Instance.PigBought ? 3 : 1), Const.UFO_VIDEO_REWARD_MAX * (Player.Instance.PigBought ? 3 : 1));

        base.Start();
        
        for (var i = 0; i < this.Coins.Length; i++)
        {
            // Each coin starts transparent and raised 50 units along its local y, then fades in
            // and moves 50 units down in world space over 0.5 s. Coin i waits 0.3 + 0.02·i s, so
            // coin 3 starts at 0.36 s.
            this.Coins[i].color = Palette.TransparentWhite;
            this.Coins[i].transform.Translate(0, 50, 0);
            
            this.Coins[i].RunTween(new Sequence
                                 {
                                     new Delay {Time = 0.3f + 0.02f * i},
                                     new EaseExponentialOut(new Union {new OpacityTo {Opacity = 1.0f, Time = 0.5f}, new PositionBy { Position = new Vector3(0, -50 , 0), Time = 0.5f, Space = Space.World}}) 
                                 });

        }
    }
    
    //#endregion
    
    //#region Local
    
    private void OnClosePressed(object sender, EventArgs e)
    {
        base.Close();
    }
    
    private void OnPlayVideoPressed(object sender, EventArgs e)
    {
        this.Close("POSITIVE");
    }

    //#endregion
}
