/*
 * Shows one day on the daily bonus track and pays out that day's reward. Init marks the tile as
 * today, past or future by comparing its day index with Player.Instance.DailyBonus. GetReward then
 * animates credits and each booster kind toward their counters, adds each amount only when its
 * animation completes, and logs analytics. Finally it advances the player's bonus day and sets the
 * claimed flag, so later calls do nothing.
 */
using UnityEngine;

using GameAnalyticsSDK;

public class BonusView : MonoBehaviour
{
    public tk2dBaseSprite Back;
    public tk2dBaseSprite CheckMark;

    public tk2dBaseSprite DayLabelBack;
    public TextLabel DayLabel;
    
    /// <summary>
    /// Set by Init and read by GetReward, so Init must run first.
    /// </summary>
    private Reward _reward;
    
    public void Init(int bonusDay, Reward reward)
    {
        _reward = reward;

        // bonusDay is zero-based: with DailyBonus 2, the tile with bonusDay 2 reads "Today!" and
        // the tile with bonusDay 3 reads "Day 4".
        if (Player.Instance.DailyBonus == bonusDay)
        {
            DayLabelBack.color = Palette.DaylyBonusDayBack;
            DayLabel.Text = "Today!";
        }
        else
        {
            DayLabel.Text = "Day " + (bonusDay + 1);
        }

        // Future days lose their check mark; today and earlier days keep it and get the
        // highlighted back colour.
        if (Player.Instance.DailyBonus < bonusDay)
        {
            Destroy(CheckMark.gameObject);
        }
        else
        {
            Back.color = Palette.DaylyBonusBack;
        }
    }

    public void GetReward()
    {
        // The flag is set at the end of this method, so once a reward is taken further calls
        // return here.
        if (Player.Instance.DailyBonusTaken) return;

        if (_reward.Credits > 0)
        {
            // Credits reach the player only in onComplete, when the coin animation finishes, not
            // at this call.
            GoodiesPuff.Invoke(
                 Help.Translate(transform.position, 150f, 0f, 0f),
                 UiBar.Instance.CreditsCounter.transform,
                 _reward.Credits,
                 () => UiBar.Instance.CollectCreditEffect(),
                 Materials.Coin,
                 spriteSize: 64f,
                 markerSize: new Vector2(250f, 20f),
                 onComplete: () => Player.Instance.Credits += _reward.Credits,
                 pullStrength: 40f);

            GameAnalytics.NewDesignEvent("CreditzEarned:DailyBonus", _reward.Credits);
        }

        if (_reward.Boosters != null)
        {
            for (int i = 0; i < _reward.Boosters.Length; i++)
            {
                if (_reward.Boosters[i] > 0)
                {
                    // A per-iteration copy, so the onComplete closure reads this booster's count
                    // rather than the loop's final value of i.
                    int index = i;
                    // The array position doubles as the BoosterType value.
                    BoosterType type = (BoosterType)i;

                    GoodiesPuff.Invoke(
                         Help.Translate(transform.position, 150f, 0f, 0f),
                         AppDelegate.Instance.BackrgoundAnimator.ParallaxLayers[2].transform,
                         _reward.Boosters[index],
                         null,
                         Materials.Booster(type),
                         spriteSize: 80f,
                         markerSize: new Vector2(250f, 20f),
                         onComplete: () => Booster.Add(_reward.Boosters[index], type),
                         pullStrength: 60f);

                    GameAnalytics.NewDesignEvent(string.Format("Booster:{0}:Get:FromDaily", type), _reward.Boosters[index]);
                }
            }
        }

        // The day, time and taken flag update immediately, even though the rewards themselves land
        // later through the animation callbacks.
        Player.Instance.DailyBonus++;
        Player.Instance.DailyBonusLastTime = Player.Instance.SafeUtcNow;
        Player.Instance.DailyBonusTaken = true;
    }
}
