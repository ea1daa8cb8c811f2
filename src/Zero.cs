/*
 * A protectable zero with its own sprite names. Falling off the active game board adds to the
 * session's ZerosDropped, and its destruction lowers the GameManager's zero count, which Spawner
 * raises.
 */
using UnityEngine;

[AddComponentMenu("Double Dice/Objects/Zero")]
public class Zero : ProtectableObject
{
    protected override string ClearSprite => nameof(Zero);
    
    protected override string IcedSprite => "ZeroIced";

    protected override void FallAndDestroy()
    {
        CanBeDestroyed = true;
        if (GameManager.Instance != null && GameManager.Instance.Board == Cell.Board)
            GameSession.Instance.ZerosDropped++;
        base.FallAndDestroy();
    }

    protected override void OnDestroy()
    {
        if (GameManager.Instance != null) GameManager.Instance.Zeros--;
        base.OnDestroy();
    }
}
