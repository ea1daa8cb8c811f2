/*
 * Holds a Width × Height grid of Cell objects, moves their contents every frame, and runs the
 * lightning line strike. Awake builds the cells and lays them out centred on the board. Update
 * advances each content's position and sets Falling while anything still moves. LineStrike
 * collects a row or column with RayStrike and passes it to CreateLightnig. CreateLightnig clears
 * the line on a timed tween and chains perpendicular strikes from unused level-5 dice. AnimateIn
 * and AnimateOut fade the cells in a diagonal wave and call back when the last cell finishes.
 */
using DigitalRuby.ThunderAndLightning;
using System;
using System.Collections.Generic;
using Tween;
using UnityEngine;

public abstract class BaseBoard : MonoBehaviour
{
    [Header("Size")]
    public short Width;
    public short Height;

    /// <summary>
    /// Indexed [w, h], with h = 0 as the bottom row (its cells get the lowest local y in Awake).
    /// </summary>
    protected Cell[,] _board;

    public Cell this[int w, int h]
    {
        get
        {
            return _board[w, h];
        }
    }


    [HideInInspector]
    public bool Falling;

    protected bool _prevFalling;

    protected virtual void Awake()
    {
        // The grid size is read once here. Width and Height are expected not to change after
        // Awake.
        _board = new Cell[Width, Height];

        for (short h = 0; h < Height; h++)
        {
            for (short w = 0; w < Width; w++)
            {
                var cell = Instantiate(Objects.Cell);
                cell.Board = this;
                cell.name = string.Format("Cell[{0}, {1}]", w, h);
                cell.W = w;
                cell.H = h;
                cell.transform.parent = transform;
                cell.gameObject.layer = gameObject.layer;
                cell.transform.localScale = new Vector3(1f, 1f, 1f);
                // Cells are centred on the board origin. For Width 8, w = 0 sits at -3.5 ×
                // Cell.SIZE and w = 7 at +3.5 × Cell.SIZE. Depth z grows by 0.2 per row.
                cell.transform.localPosition = new Vector3((w - Width * 0.5f + 0.5f) * Cell.SIZE, (h - Height * 0.5f + 0.5f) * Cell.SIZE, h * 0.2f);

                if (cell.Active)
                {
                    // Checkerboard: equal parity of w and h gives the light colour. So (0,0) and
                    // (1,1) are light, and (1,0) is dark. Inactive cells are always dark.
                    if ((w % 2 == 0 && h % 2 == 0) || (w % 2 != 0 && h % 2 != 0))
                    {
                        cell.Color = Palette.CellLight;
                    }
                    else
                    {
                        cell.Color = Palette.CellDark;
                    }
                }
                else
                {
                    cell.Color = Palette.CellDark;
                }

                _board[w, h] = cell;
            }
        }
    }

    protected virtual void Update()
    {
        bool falling = false;

        // Rows are scanned from the top down. Column order flips when GameManager reports
        // FallingSide false, giving that side priority.
        for (int h = Height - 1; h >= 0; h--)
        {
            for (short w = 0; w < Width; w++)
            {
                int x = (GameManager.Instance == null || GameManager.Instance.FallingSide) ? w : Width - w - 1;

                // Only the cell the content points back to updates it, so content spanning several
                // cells moves once per frame.
                if (_board[x, h].Content != null && _board[x, h].Content.Cell == _board[x, h])
                {
                    if (_board[x, h].Content.UpdateRealPosition(this))
                        falling = true;
                }
            }
        }

        // True while any content's UpdateRealPosition reported movement this frame.
        Falling = falling;
    }

    /// <summary>
    /// Visits rows from the bottom up, stopping as soon as action returns false. skipTopRows leaves
    /// out that many of the highest rows; with Height 9 and 2, rows 0–6 are visited.
    /// </summary>
    public void Foreach(Func<Cell, bool> action, int skipTopRows = 0)
    {
        for (short h = 0; h < Height - skipTopRows; h++)
        {
            for (short w = 0; w < Width; w++)
            {
                if (!action(_board[w, h]))
                    return;
            }
        }
    }

    /// <summary>
    /// Rows Foreach visits by name: All is every row, the top one included.
    /// </summary>
    public enum ForeachMode
    {
        All
    }

    public void Foreach(Func<Cell, bool> action, ForeachMode mode)
    {
        // Delegates with skipTopRows 0, so every row is visited.
        Foreach(action, 0);
    }

    public void LineStrike(Cell source, bool row, int combo = 0)
    {
        // The source cell is expected to hold a Dice, since its result is used without a null
        // check.
        var dice = source.Content as Dice;

        dice.PlayElectricityOnce();

        List<Cell> line = new List<Cell>(Width);

        // The first ray runs toward index 0 and includes the source. The second runs forward with
        // secondRay set, so it skips the source rather than adding it twice. For a row strike from
        // W = 3 on a clear 6-wide row, the line is cells 0,1,2,3,4,5 in order.
        RayStrike(source, row, true, false, false, ref line);
        RayStrike(source, row, false, false, true, ref line);

        CreateLightnig(source, source.Content, line, row, combo);

        // Sound plays only for the board gameplay is using.
        if (GameManager.Instance != null && GameManager.Instance.Board == this)
        {
            SoundManager.Instance.PlaySfx(Audio.Lightning);
        }
    }

    void CreateLightnig(Cell source, FieldObject invoker, List<Cell> line, bool row, int combo)
    {
        if (invoker != null)
        {
            // The striking object is marked Destroying at once, before the tween resolves the
            // line.
            invoker.State = State.Destroying;
        }

        var eff = Instantiate(Objects.Lightning);

        // Takes its layer from the first collected cell, so the line must not be empty.
        eff.gameObject.layer = line[0].gameObject.layer;
        eff.transform.parent = source.transform;
        eff.transform.localScale = Vector3.one;
        eff.transform.localPosition += new Vector3(0, 0, -30);

        for (int i = 0; i < line.Count; i++)
        {
            eff.LightningPath.List.Add(line[i].gameObject);
        }

        // Timeline: after 0.3 s the bolt interval tightens. At 0.7 s the line is resolved, and
        // repeating stops at 0.9 s. The effect is destroyed at 1.4 s.
        source.RunTween(new Sequence(
            new Delay(0.3f),
            new InvokeAction(() => eff.IntervalRange.Maximum = 0.03f),
            new Delay(0.4f),
            new InvokeAction(() =>
            {
                int adjacentStorms = 0;

                for (int i = 0; i < line.Count; i++)
                {
                    var content = line[i].Content;

                    if (content == null)
                    {
                        continue;
                    }
                    else if (line[i] != source && content.Type == FieldObject.Types.Dice && content.Level == 5 && ((Dice)content).Protection == null && !((Dice)content).PowerUsed)
                    {
                        if (content.Type == FieldObject.Types.Dice)
                        {
                            ((Dice)content).PowerUsed = true;
                        }

                        LineStrike(line[i], !row, combo + 1);
                        adjacentStorms++;
                    }
                    else if (content != null && content.Type == FieldObject.Types.Dice)
                    {
                        var dice = ((Dice)content);

                        // Dice that already fired their own strike are left alone unless they sit
                        // at this strike's source.
                        if (dice.PowerUsed && content.Cell != source)
                        {
                            continue;
                        }

                        dice.AnimatedDestroy();
                    }
                    else
                    {
                        content.Destroy();
                    }
                }

                // Storm records how many chained strikes this line set off. It updates only on the
                // gameplay board and outside the tutorial.
                if (GameManager.Instance != null && GameManager.Instance.Board == this && !Player.Instance.IsTutorial)
                {
                    Achievements.Storm.Value = adjacentStorms;
                }
            }),
            new Delay(0.2f),
            new InvokeAction(() =>
            {
                eff.Repeat = false;
            }),
            new Delay(0.5f),
            new InvokeAction(() => Destroy(eff.gameObject))
        ));

        // Combo is recorded when the strike is created, before the timed resolution, with the
        // depth of the chain.
        if (GameManager.Instance != null && GameManager.Instance.Board == this && !Player.Instance.IsTutorial)
        {
            Achievements.Combo.Value = combo;
        }
    }

    void RayStrike(Cell source, bool row, bool back, bool skipSource, bool secondRay, ref List<Cell> line)
    {
        List<Cell> rayCells = new List<Cell>();

        // Both calls here pass skipSource false, so each ray starts at the source's own index.
        int index = (row ? source.W : source.H) + (skipSource ? 1 : 0);
        int limit = row ? Width : Height;

        while (index < limit && index >= 0)
        {
            var block = (row ? _board[index, source.H] : _board[source.W, index]);

            // Inactive cells are passed over without being collected, and they do not use up the
            // secondRay skip.
            if (!block.Active)
            {
                index += back ? -1 : 1;
                continue;
            }

            var item = block.Content;

            if (!secondRay)
            {
                rayCells.Add(block);
            }
            else
            {
                secondRay = false;
            }

            // A blocking object ends the ray after its own cell has been added, so the blocker
            // itself is still hit.
            if (item != null && item.StopLasers)
            {
                break;
            }

            index += back ? -1 : 1;
        }

        // Back-ray cells were collected walking away from the source. They are reversed so the
        // final line reads from low index to high.
        if (back)
        {
            for (int i = rayCells.Count - 1; i >= 0; --i)
            {
                line.Add(rayCells[i]);
            }
        }
        else
        {
            line.AddRange(rayCells);
        }
    }

    /// <summary>
    /// Destroys every content object and reactivates every cell, the top rows included.
    /// </summary>
    public void Clear()
    {
        Foreach((cell) =>
        {
            if (cell.Content != null)
            {
                Destroy(cell.Content.gameObject);
                cell.Content = null;
            }

            cell.Active = true;
            return true;
        });
    }

    /// <summary>
    /// Removes only contents whose type is listed and leaves cell activity unchanged. With no
    /// types, nothing is removed.
    /// </summary>
    public void Clear(params FieldObject.Types[] types)
    {
        for (short w = 0; w < Width; w++)
        {
            for (short h = 0; h < Height; h++)
            {
                if (_board[w, h].Content != null)
                {
                    var item = _board[w, h].Content;

                    for (int i = 0; i < types.Length; i++)
                    {
                        if (item.Type == types[i])
                        {
                            Destroy(_board[w, h].Content.gameObject);
                            _board[w, h].Content = null;
                            break;
                        }
                    }
                }
            }
        }
    }

    public virtual void AnimateIn(Action callback = null)
    {
        for (int h = 0; h < Height; h++)
        {
            for (int w = 0; w < Width; w++)
            {
                // Copies of w and h are used in the tween closures below.
                int x = w, y = h;
                // Cells start fully transparent. The fade target is the same colour at full
                // opacity.
                _board[x, y].Color = Help.SetOpacity(_board[x, y].Color, 0);

                _board[x, y].RunTween(new Sequence
                (
                    new Delay((x + y) * 0.04f),
                    new ColorTo(Help.SetOpacity(_board[x, y].Color, 1f), 0.5f, Tween.ColorChannels.All),
                    new InvokeAction(() =>
                    {
                        // The far corner has the largest delay, (Width-1 + Height-1) × 0.04 s, so
                        // it finishes last and runs the end steps. On an 8×8 board that is 0.56 s
                        // plus the 0.5 s fade.
                        if (x == Width - 1 && y == Height - 1)
                        {
                            // This acts on GameManager's board rather than on this instance.
                            // End-of-turn runs only if that board has settled and no crystals are
                            // counted.
                            if (GameManager.Instance != null && !GameManager.Instance.Board.Falling && GameManager.Instance.Crystals == 0)
                            {
                                GameManager.Instance.BigObjectsManager.OnEndTurn();
                            }

                            if (GameManager.Instance != null)
                            {
                                // Crystal spawn effects run in every row except the top two.
                                GameManager.Instance.Board.Foreach((cell) =>
                                {
                                    if (cell.Content != null)
                                    {
                                        if (cell.Content.Type == FieldObject.Types.Crystal || cell.Content.Type == FieldObject.Types.CrystalBig || cell.Content.Type == FieldObject.Types.CrystalHuge)
                                        {
                                            ((Crystal)cell.Content).SpawnEffect();
                                        }
                                    }

                                    return true;
                                }, 2);
                            }

                            if (callback != null)
                                callback();
                        }
                    })
                ));
            }
        }
    }

    /// <summary>
    /// Uses the same diagonal wave as AnimateIn, fading to transparent. The callback fires when the
    /// far-corner cell finishes.
    /// </summary>
    public virtual void AnimateOut(Action callback = null)
    {
        for (int h = 0; h < Height; h++)
        {
            for (int w = 0; w < Width; w++)
            {
                int x = w, y = h;

                _board[x, y].RunTween(new Sequence
                (
                    new Delay((x + y) * 0.04f),
                    new ColorTo(Help.SetOpacity(_board[x, y].Color, 0), 0.5f, Tween.ColorChannels.All),
                    new InvokeAction(() =>
                    {
                        if (callback != null && x == Width - 1 && y == Height - 1)
                        {
                            callback();
                        }
                    })
                ));
            }
        }
    }
}
