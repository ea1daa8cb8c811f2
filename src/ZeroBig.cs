/*
 * A big zero that adds to ZerosDropped when it falls off the game's own board and lowers
 * GameManager.ZerosBig when destroyed.
 */
using UnityEngine;

[AddComponentMenu("Double Dice/Objects/Zero Big")]
public class ZeroBig : BigObject
{
    protected override void FallAndDestroy()
    {
        CanBeDestroyed = true;
        if (GameManager.Instance != null && GameManager.Instance.Board == Cell.Board)
            GameSession.Instance.ZerosDropped++;
        base.FallAndDestroy();
    }

    protected override void OnDestroy()
    {
        if (GameManager.Instance != null) GameManager.Instance.ZerosBig--;
        base.OnDestroy();
    }
}
