using System;
using UnityEngine;

/// <summary>
/// A button that costs credits: a press spends Cost and raises OnPressed with its args; with too
/// few credits the credits counter bounces instead.
/// </summary>
public class CreditsButton : Button
{
    public TextLabel CostLabel;

    private int _cost;
    private CreditsButtonArgs _args = new CreditsButtonArgs(false);

    public int Cost
    {
        get { return _cost; }
        set
        {
            _cost = value;
            CostLabel.Text = value.ToString();
        }
    }

    public void SetArgs(CreditsButtonArgs args)
    {
        _args = args;
    }

    protected override void OnPress()
    {
        if (Player.Instance.Credits < Cost)
        {
            UiBar.Instance.ShowCredits();
            Help.BounceOuter(UiBar.Instance.CreditsCounter.transform);
            return;
        }

        Player.Instance.Credits -= Cost;
        RaisePressed(_args);
    }
}

public class CreditsButtonArgs : EventArgs
{
    /// <summary>
    /// The purchase closes its dialog, so the dialog finishes it once shown again.
    /// </summary>
    public bool AutoClose;

    public CreditsButtonArgs(bool autoClose)
    {
        AutoClose = autoClose;
    }
}
