/*
 * A button that also shows a separate effect sprite while pressed, toggling it before the base
 * press and release behaviour runs.
 */
using UnityEngine;

[AddComponentMenu("GUI/Buttons/BoosterButton")]
public class BoosterButton : Button
{
    public tk2dBaseSprite ButtonSprite;
    public tk2dBaseSprite PressedEffectSprite;

    protected override void PressEffect()
    {
        PressedEffectSprite.gameObject.SetActive(true);
        base.PressEffect();
    }

    protected override void ReleaseEffect()
    {
        PressedEffectSprite.gameObject.SetActive(false);
        base.ReleaseEffect();
    }
}
