/*
 * Reads and adds the player's booster counts on Player.Instance and finds each booster's view on
 * GameManager.Instance's bar, covering the four BoosterType values; any other type gives 0,
 * changes nothing or gives null. UseEffect flies a particle from a view to a target and runs an
 * action when it lands. LevelUpFiveDice chooses the dice to level and sends one flight to each, so
 * every die is levelled only when its own effect arrives.
 */
using System;
using System.Collections.Generic;
using Tween;
using UnityEngine;

using Object = UnityEngine.Object;

/// <summary>
/// The player's boosters and their effects on the board.
/// </summary>
public static class Booster
{
    private const float EFFECT_TIME = 0.5f;
    /// <summary>
    /// Counts the chosen dice too, so at most four others are levelled.
    /// </summary>
    private const int PLUS_DICE = 5;

    public static int GetCount(BoosterType type)
    {
        switch (type)
        {
            case BoosterType.DestroyObject:
                return Player.Instance.BoosterDestroy;
            case BoosterType.UpDiceToMaxLevel:
                return Player.Instance.BoosterMax;
            case BoosterType.PlusLevel:
                return Player.Instance.BoosterPlus;
            case BoosterType.Shuffle:
                return Player.Instance.BoosterShuffle;
        }
        return 0;
    }

    public static void Add(int count, BoosterType type)
    {
        switch (type)
        {
            case BoosterType.DestroyObject:
                Player.Instance.BoosterDestroy += count;
                break;
            case BoosterType.UpDiceToMaxLevel:
                Player.Instance.BoosterMax += count;
                break;
            case BoosterType.PlusLevel:
                Player.Instance.BoosterPlus += count;
                break;
            case BoosterType.Shuffle:
                Player.Instance.BoosterShuffle += count;
                break;
        }
    }

    /// <summary>
    /// The booster's view on the game's bar; null outside gameplay.
    /// </summary>
    public static BoosterView GetIconByType(BoosterType type)
    {
        if (GameManager.Instance == null)
            return null;

        switch (type)
        {
            case BoosterType.DestroyObject:
                return GameManager.Instance.BoosterDestroy;
            case BoosterType.UpDiceToMaxLevel:
                return GameManager.Instance.BoosterMax;
            case BoosterType.PlusLevel:
                return GameManager.Instance.BoosterPlus;
            case BoosterType.Shuffle:
                return GameManager.Instance.BoosterShuffle;
        }
        return null;
    }

    /// <summary>
    /// The booster effect flies from the view to the target; the action runs when it lands, unless
    /// the target is gone by then.
    /// </summary>
    public static void UseEffect(BoosterView view, FieldObject target, Action action)
    {
        ParticleHelper effect = Object.Instantiate(Particles.BoosterEffect);
        // Both ends of the flight take the same -20 z shift, so the effect keeps one depth offset
        // from start to landing.
        effect.transform.position = Help.Translate(view.transform.position, 0f, 0f, -20f);

        effect.RunTween(new Sequence(
            new EaseExponentialIn(new PositionTo(Help.Translate(target.transform.position, 0f, 0f, -20f), EFFECT_TIME, Space.World, Axes.XYZ)),
            new InvokeAction(() =>
            {
                // Emission stops on landing, but the object lives on through the 1 s delay so the
                // particles already out can fade before DestroyObject removes it.
                effect.System.Stop();
                // A destroyed Unity object compares equal to null, so a target removed during the
                // flight gets no action.
                if (target != null)
                    action();
            }),
            new Delay(1f),
            new DestroyObject(effect.gameObject)));
    }

    /// <summary>
    /// Levels up the chosen dice and up to 4 others of the same value, picked at random
    /// below the spawners' row.
    /// </summary>
    public static void LevelUpFiveDice(Board board, Dice dice)
    {
        var others = new List<Dice>();
        board.Foreach(cell =>
        {
            var other = cell.Content as Dice;
            // The chosen die and dice already being destroyed are left out, so no die is counted
            // twice or levelled as it vanishes.
            if (other != null && other != dice && other.Level == dice.Level && other.State != State.Destroying)
                others.Add(other);

            return true;
        }, 1);

        var targets = new List<Dice> { dice };
        // With seven matching dice the loop stops at five targets; with two it ends when others
        // runs out, giving three.
        while (targets.Count < PLUS_DICE && others.Count > 0)
        {
            var other = others[Help.Random.Next(others.Count)];
            // Taking the pick out of others means no die is chosen twice.
            others.Remove(other);
            targets.Add(other);
        }

        foreach (var target in targets)
        {
            var levelUp = target;
            UseEffect(GameManager.Instance.BoosterPlus, levelUp, () =>
            {
                levelUp.LevelUp();
                // Only the chosen die's landing plays the sound, so five flights give one sound.
                if (levelUp == dice)
                    SoundManager.Instance.PlaySfx(Audio.BoosterUpgrade);

                // Each landing sets the flag again, so it is already set after the first flight
                // lands, before the others arrive.
                board.TurnEnded = true;
            });
        }
    }
}
