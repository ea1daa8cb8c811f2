/*
 * Displays how many of one booster the player owns, next to a credits buy button whose args carry
 * the booster type.
 */
using Hive;
using UnityEngine;

public class BoosterUpgradeView : MonoBehaviour
{
    public tk2dBaseSprite Icon;
    public TextLabel CounterLabel;

    public CreditsButton BuyButton;

    private int _counter;

    public void Init(BoosterType type, int cost, int counter)
    {
        BuyButton.SetArgs(new BoosterArgs(type));
        BuyButton.Cost = cost;
        UpdateView(counter, true);
    }

    public void UpdateView(int counter, bool init = false)
    {
        // Init passes true, so the first display sets the count silently; later calls bounce the
        // icon only when the count goes up.
        if (!init)
        {
            if (counter > _counter)
            {
                Help.BounceOuter(Icon.transform);
            }
        }

        _counter = counter;
        CounterLabel.Text = counter.ToString();
    }
}

public class BoosterArgs : CreditsButtonArgs
{
    public BoosterType Booster;

    public BoosterArgs(BoosterType type) : base(false)
    {
        Booster = type;
    }
}
