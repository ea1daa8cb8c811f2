/*
 * Dice is a protectable die with a level from 1 to 5 shown as the sprite Dice plus the level.
 * TryCollapse handles a player's attempt to move the die onto a neighbouring cell. It rejects the
 * move with a shake or a pulse, or runs a swap-and-return bump through Shift when the levels
 * differ. When the levels match, it merges through LevelUpCollision, which animates this die into
 * the target and then destroys this die. HaveAvailableMoves scans the four neighbours through
 * CheckMove to find a mergeable pair.
 */
using System;
using UnityEngine;
using Tween;

[AddComponentMenu("Double Dice/Objects/Dice")]
public class Dice : ProtectableObject
{
    /// <summary>
    /// Public flag that nothing in this class reads or writes.
    /// </summary>
    public bool PowerUsed;

    public override int Level
    {
        get { return base.Level; }
        // Clamps before storing: 0 or any negative value becomes 1, and 7 becomes 5, so the sprite
        // name always ends in 1 to 5.
        set
        {
            if (value <= 0)
                value = 1;
            else
            if (value > 5)
                value = 5;

            Sprite.SetSprite("Dice" + value);
            base.Level = value;
        }
    }

    /// <summary>
    /// Draws a level by subtracting the level rates from one uniform number in the range [0, 1),
    /// from level 5 down to level 2, and whatever probability is left goes to level 1.
    /// </summary>
    public void SetRandomLevel()
    {
        var rand = Help.Random.NextDouble();
        // With rates of 0.05 for five and 0.1 for four, a draw of 0.12 becomes 0.07, which is
        // still above zero, then -0.03, so the die gets level 4.
        if ((rand -= GameManager.Instance.Level.LvlFiveDicesRate) <= 0)
        {
            Level = 5;
        }
        else if ((rand -= GameManager.Instance.Level.LvlFourDicesRate) <= 0)
        {
            Level = 4;
        }
        else if ((rand -= GameManager.Instance.Level.LvlThreeDicesRate) <= 0)
        {
            Level = 3;
        }
        else if ((rand -= GameManager.Instance.Level.LvlTwoDicesRate) <= 0)
        {
            Level = 2;
        }
        else
        {
            Level = 1;
        }

        Sprite.SetSprite("Dice" + Level);
    }

    public override void TryCollapse(Cell cell, bool portal)
    {
        // While the board is falling, input is dropped silently, with no shake or sound.
        if (GameManager.Instance.Board.Falling)
            return;

        // A die under its own ice or moss cannot move; its protection pulses through scales of
        // 0.9, 1.1 and 1 instead.
        if (Protection != null)
        {
            Protection.RunTween(new Sequence(new EaseExponentialIn(new ScaleTo(new Vector3(0.9f, 0.9f, 0.9f), 0.1f, Axes.All)),
                                                  new EaseExponentialInOut(new ScaleTo(new Vector3(1.1f, 1.1f, 1.1f), ACTION_TIME, Axes.All)),
                                                  new EaseExponentialOut(new ScaleTo(new Vector3(1f, 1f, 1f), 0.1f, Axes.All))));

            SoundManager.Instance.PlaySfx(Audio.CantMoveIce);
            return;
        }

        // Rejected when the level is ending, when either die is not Idle, or when the target cell
        // is empty or holds something other than a die. It is also rejected when the board has a
        // forced move and this die is not on that cell.
        if (GameManager.Instance.LevelEnds ||
            State != State.Idle ||
            cell == null ||
            cell.Content == null ||
            cell.Content.State != State.Idle ||
            cell.Content.Type != Types.Dice ||
            GameManager.Instance.Board.ForcedMove != null && GameManager.Instance.Board.ForcedMove != Cell)
        {
            Shake();
            SoundManager.Instance.PlaySfx(Audio.CantMove);
            return;
        }

        if (cell.Content.Type == Types.Dice)
        {
            var target = cell.Content as Dice;
            // Unequal levels, or a target with double ice or double moss, cannot merge; a target
            // with any protection also rejects the bump.
            if (Level != target.Level ||
                target.Protection != null && (target.Protection.Type == Protection.Types.DoubleIce || target.Protection.Type == Protection.Types.DoubleMoss))
            {
                if (target.Protection != null)
                {
                    Shake();
                    SoundManager.Instance.PlaySfx(Audio.CantMove);
                    return;
                }

                // Both dice stay Busy for the whole bump. The callback sets ForCheck only if
                // nothing else has changed their state in the meantime.
                State = State.Busy;
                target.State = State.Busy;
                Shift(target, () =>
                {
                    if (target.State == State.Busy)
                        target.State = State.ForCheck;

                    if (State == State.Busy)
                        State = State.ForCheck;
                });
                SoundManager.Instance.PlaySfx(Audio.EmptyMove);
            }
            else
            {
                // Equal levels and at most single protection on the target lead to a merge, which
                // is marked as an active move.
                State = State.Busy;
                target.State = State.Busy;
                GameManager.Instance.Board.ActiveMove = true;
                LevelUpCollision(target, Cell, GameManager.Instance.Board, portal);
            }
        }
    }

    /// <summary>
    /// The merge result: one level up, or straight to the given level (the V-modulator's five).
    /// A protected die loses one layer of its ice or moss. Sound and counters belong to the game's
    /// own board only.
    /// </summary>
    public void LevelUp(int level = 0)
    {
        // With the default argument 0 the level goes up by one, and any positive argument is used
        // as the new level; the Level setter still clamps it to 5.
        Level = level > 0 ? level : Level + 1;

        if (GameManager.Instance != null && GameManager.Instance.Board == Cell.Board)
        {
            SoundManager.Instance.PlaySfx(Audio.DiceMatched(Level));
            if (Level == 5)
                GameSession.Instance.FiveDiceCreated++;
            if (Protection != null)
                GameSession.Instance.IceBreaked++;
        }

        // While covered, Destroy only breaks one layer, and breaking moss stops it spreading.
        if (Protection != null)
            Destroy();
    }

    /// <summary>
    /// The target becomes ForCheck once the collide animation ends. OnMove fires only on the game's
    /// board, and only this die's GameObject is destroyed.
    /// </summary>
    public void LevelUpCollision(Dice target, Cell source, BaseBoard board, bool portal = false)
    {
        CollideTo(target, () =>
        {
            target.State = State.ForCheck;

            if (GameManager.Instance != null && GameManager.Instance.Board == board)
            {
                TryInvokeOnMove();
            }

            if (Level == 5)
            {
                // A merge at level 5 strikes lines from the target cell. The second argument is
                // true only when the move did not come through a portal and both dice share the
                // same H.
                board.LineStrike(target.Cell, !portal && Cell.H == target.Cell.H, 0);
            }

            Destroy(gameObject);
        });
    }

    /// <summary>
    /// Bump animation: each die travels to the other's position and back, so both end where they
    /// started. Both dice are first put on the same z, and one is shifted 0.01 each way so that one
    /// draws in front. Midway the shifts are reversed, so the other die passes in front on the way
    /// back.
    /// </summary>
    private void Shift(Dice target, Action callback)
    {
        var offset = new Vector3(0f, 0f, 0.01f);
        Vector3 cache;
        var targetCached = false;
        // Only the die with the lower y has its z changed, and its original position is cached so
        // that the last step can restore it.
        if (target.transform.position.y < transform.position.y)
        {
            cache = target.transform.position;
            target.transform.position = new Vector3(cache.x, cache.y, transform.position.z);
            targetCached = true;
        }
        else
        {
            cache = transform.position;
            transform.position = new Vector3(cache.x, cache.y, target.transform.position.z);
        }

        transform.Translate(-offset);
        target.transform.Translate(offset);

        target.RunTween(new Sequence(new ScaleTo(0.8f, 0.1f, Axes.All),
                                          new ScaleTo(1.2f, ACTION_TIME, Axes.All),
                                          new ScaleTo(1, 0.1f, Axes.All)));

        // The PositionTo targets are read now, after the translates, so the target goes to this
        // die's original spot and back to its own.
        target.RunTween(new Sequence(new PositionTo(transform.position + offset, ACTION_TIME, Space.World, Axes.All),
                                          new PositionTo(target.transform.position - offset, ACTION_TIME, Space.World, Axes.All)));
        // This die scales in the opposite phase to the target (1.2 then 0.8), so one swells while
        // the other shrinks.
        this.RunTween(new Sequence(new ScaleTo(1.2f, 0.1f, Axes.All),
                                          new ScaleTo(0.8f, ACTION_TIME, Axes.All),
                                          new ScaleTo(1, 0.1f, Axes.All)));

        this.RunTween(new Sequence(new PositionTo(target.transform.position - offset, ACTION_TIME, Space.World, Axes.All),
                                   new InvokeAction(() =>
                                   {
                                       transform.Translate(offset);
                                       target.transform.Translate(-offset);
                                   }),
                                   new PositionTo(transform.position + offset, ACTION_TIME, Space.World, Axes.All),
                                   new InvokeAction(() =>
                                   {
                                       if (targetCached)
                                           target.transform.position = cache;
                                       else
                                           transform.position = cache;

                                       if (callback != null)
                                           callback();
                                   })));
    }

    public void PlayElectricityOnce()
    {
        // Builds a child animator at a fixed local offset just in front of the die, on the die's
        // layer, playing Electricity from the shared animation library.
        var anim = new GameObject("Animator").AddComponent<tk2dSprite>().gameObject.AddComponent<tk2dSpriteAnimator>();
        anim.transform.parent = this.transform;
        anim.gameObject.layer = gameObject.layer;
        anim.transform.localPosition = new Vector3(2f, -7, -0.1f);
        anim.transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
        anim.Library = Objects.Animations;
        anim.Play("Electricity");
    }

    private void TryInvokeOnMove()
    {
        if (GameManager.Instance.OnMove != null)
        {
            GameManager.Instance.OnMove();
        }
    }

    /// <summary>
    /// A pair is found only for a die of the same level that lacks double ice or double moss, the
    /// same rule TryCollapse uses for a merge.
    /// </summary>
    void CheckMove(FieldObject neighbour, out Dice[] pair)
    {
        pair = null;
        if (neighbour.Type == Types.Dice && neighbour.Level == Level)
        {
            var dice = neighbour as Dice;
            if (dice.Protection == null || (dice.Protection.Type != Protection.Types.DoubleIce && dice.Protection.Type != Protection.Types.DoubleMoss))
            {
                pair = new Dice[2] { this, dice };
            }
        }
    }

    /// <summary>
    /// Checks the neighbours at W-1, W+1, H-1 and H+1 in that order and returns the first pair
    /// found.
    /// </summary>
    public bool HaveAvailableMoves(out Dice[] pair)
    {
        var board = GameManager.Instance.Board;

        if (Cell.W > 0 && board[Cell.W - 1, Cell.H].Content != null)
        {
            CheckMove(board[Cell.W - 1, Cell.H].Content, out pair);
            if (pair != null)
                return true;
        }

        if (Cell.W < board.Width - 1 && board[Cell.W + 1, Cell.H].Content != null)
        {
            CheckMove(board[Cell.W + 1, Cell.H].Content, out pair);
            if (pair != null)
                return true;
        }

        if (Cell.H > 0 && board[Cell.W, Cell.H - 1].Content != null)
        {
            CheckMove(board[Cell.W, Cell.H - 1].Content, out pair);
            if (pair != null)
                return true;
        }

        // The H+1 neighbour is checked only while H is below Height - 2, so the row Height - 1 is
        // never examined. The skull code also leaves that row out.
        if (Cell.H < board.Height - 2 && board[Cell.W, Cell.H + 1].Content != null)
        {
            CheckMove(board[Cell.W, Cell.H + 1].Content, out pair);
            if (pair != null)
                return true;
        }

        pair = null;
        return false;
    }
}
