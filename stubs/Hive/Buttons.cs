// Stand-in for the maker's framework (Hive: Button, SpriteButton, LabelButton, RestorePurchasesButton, InAppButton): UI buttons pressed by the host.
using System;
using Hive.InAppPurchases;
using UnityEngine;

public class Button : MonoBehaviour
{
    public event EventHandler OnPressed;

    /// <summary>A press (the host's tap): ignored while touch is off; plays the default click.</summary>
    public virtual void Press()
    {
        if (!Game.Instance.ActiveTouch)
            return;
        PressEffect();
        SoundManager.Instance.PlaySfx(Game.Pick(Game.DefaultButtonSfxs));
        OnPress();
        ReleaseEffect();
    }

    protected virtual void OnPress()
    {
        RaisePressed(EventArgs.Empty);
    }

    protected void RaisePressed(EventArgs args)
    {
        if (OnPressed != null)
            OnPressed(this, args);
    }

    /// <summary>Visual hook while held down (nothing is drawn here).</summary>
    protected virtual void PressEffect()
    {
    }

    protected virtual void ReleaseEffect()
    {
    }
}

public class SpriteButton : Button
{
}

public class LabelButton : Button
{
}

/// <summary>Restores the store's purchases, then raises OnPressed.</summary>
public class RestorePurchasesButton : Button
{
    protected override void OnPress()
    {
        InAppPurchases.RestorePurchases((sender, args) => RaisePressed(args));
    }
}

public class InAppArgs : EventArgs
{
    public InAppProduct Product;
}

/// <summary>Buys its product; OnPressed (with InAppArgs) only when the purchase succeeded.</summary>
public class InAppButton : Button
{
    private InAppProduct _product;

    public void Init(InAppProduct product)
    {
        _product = product;
    }

    protected override void OnPress()
    {
        if (_product == null)
            return;
        InAppPurchases.Purchase(_product, (sender, args) =>
        {
            if (args.Succeeded)
                RaisePressed(new InAppArgs { Product = _product });
        });
    }
}
