/*
 * Fills seven day slots with fixed rewards, either credits or per-index booster counts. Day 5
 * grants three of booster 0. Closing requests notification permission.
 */
using Hive;
using UnityEngine;

public class DailyBonusDialog : Dialog
{
    public Button CloseButton;
    public BonusView[] Bonuses;

    protected override void Start()
    {
        CloseButton.OnPressed += OnClosePressed;

        Bonuses[0].Init(0, new Reward { Credits = 25 });
        Bonuses[1].Init(1, new Reward { Boosters = new[] { 0, 1, 0, 0 } });
        Bonuses[2].Init(2, new Reward { Credits = 50 });
        Bonuses[3].Init(3, new Reward { Boosters = new[] { 0, 0, 1, 1 } });
        Bonuses[4].Init(4, new Reward { Credits = 75 });
        Bonuses[5].Init(5, new Reward { Boosters = new[] { 3, 0, 0, 0 } });
        Bonuses[6].Init(6, new Reward { Credits = 150 });

        base.Start();
        UiBar.Instance.ShowCredits();
    }

    void OnClosePressed(object sender, System.EventArgs e)
    {
        LocalNotifications.RequestPermissions();
        Close();
    }
}
