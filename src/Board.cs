/*
 * Runs the board's turn loop on top of BaseBoard. GameManager move and stabilization events drive
 * it. When no unprotected dice can move, it runs a lose check in the tutorial and shuffles the
 * dice otherwise. After an idle delay it highlights an available move. Top-row cells act as
 * spawners, board state round-trips through a column-major binary format, and Glow highlights
 * chosen field objects.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GameAnalyticsSDK;
using Tween;
using UnityEngine;

[AddComponentMenu("Double Dice/Board")]
public class Board : BaseBoard, IBinarySerializable
{
    /// <summary>
    /// Written first by Serialize. Deserialize reads it back over its own version parameter.
    /// </summary>
    public const int VERSION = 2;

    public ProtectionManager ProtectionManager;
    public TextLabel LevelLabel;

    [Header("Properties")]
    public bool EditorMode;
    public Cell ForcedMove;

    /// <summary>
    /// Shuffles since the player's last move. OnPlayerMove resets it, each finished non-safe
    /// shuffle raises it, and at 3 Shuffle runs a lose check instead.
    /// </summary>
    int _shuffleInRow;
    /// <summary>
    /// Set from the start of a shuffle until its last swap finishes. It blocks nested shuffles and
    /// the no-moves check.
    /// </summary>
    bool _shuffling;

    [HideInInspector]
    public bool ActiveMove;
    [HideInInspector]
    public bool TurnEnded;

    public bool Locked;

    Dice[] _availableMove;

    /// <summary>
    /// Seconds left before the hint glows. It becomes null once the glow starts, and subtracting
    /// from null keeps it null until HaveAvailableMoves resets it.
    /// </summary>
    float? _timeToShine = 0f;

    protected override void Awake()
    {
        base.Awake();

        // In play mode, top-row cells get a Spawner and are hidden. In editor mode they are only
        // tinted half transparent.
        Foreach(cell => 
        {
            if (cell.H != Height-1)
                return true;

            if (!EditorMode)
            {
                cell.gameObject.AddComponent<Spawner>().Board = this;
                cell.renderer.enabled = false;
            }
            else cell.Color = Palette.CellDark.SetOpacity(0.5f);

            return true;
        });

        if (!EditorMode)
        {
            GameManager.Instance.OnMove += OnPlayerMove;
            GameManager.Instance.OnBoardStabilized += OnEndTurn;
        }
    }

    void OnPlayerMove()
    {
        _shuffleInRow = 0;
    }

    void OnEndTurn()
    {
        ActiveMove = false;
        TurnEnded = true;
    }

    protected override void Update()
    {
        if (EditorMode || GameManager.Instance.Paused)
            return;

        // A finished turn gets a frame of its own, and base.Update and the hint timer are skipped
        // on that frame.
        if (TurnEnded)
        {
            TurnEnded = false;

            // A running shuffle sets TurnEnded when it completes, so the move check repeats after
            // the dice settle.
            if (!_shuffling && !HaveAvailableMoves())
            {
                if (Player.Instance.IsTutorial)
                {
                    GameManager.Instance.CheckLoseCondition();
                }
                else Shuffle();
            }

            return;
        }

        // Acts only on the frame Falling changes. When falling stops during an active move, the
        // event reaches OnEndTurn, which sets TurnEnded for the next frame.
        if (Falling != _prevFalling)
        {
            _prevFalling = Falling;

            if (!Falling && ActiveMove && GameManager.Instance.OnBoardStabilized != null)
            {
                GameManager.Instance.OnBoardStabilized();
                return;
            }
        }

        base.Update();
        _timeToShine -= Time.deltaTime;

        // Each call also restarts the hint timer.
        if (_availableMove == null)
            HaveAvailableMoves();

        if (_availableMove != null && _timeToShine != null && _timeToShine <= 0 && ForcedMove == null)
        {
            _timeToShine = null;

            for (int i = 0; i < _availableMove.Length; i++)
            {
                _availableMove[i].StartGlowing();
            }
        }
    }

    /// <summary>
    /// Marks the lowest active cell of each column as bottom, scanning up from h = 0. For example,
    /// if h 0 and 1 are inactive, h 2 is marked.
    /// </summary>
    public void MarkBottom()
    {
        for (short w = 0; w < Width; w++)
        {
            for (short h = 0; h < Height; h++)
            {
                if (_board[w, h].Active)
                {
                    _board[w, h].IsBottom = true;
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Aims each active top-row cell's Spawner at the cell below it and removes the Spawner from
    /// inactive ones. Relies on the Spawners that Awake adds in play mode.
    /// </summary>
    public void SetSpawners()
    {
        var topLevel = Height - 1;

        for (short w = 0; w < Width; w++)
        {
            if (_board[w, topLevel].Active)
            {
                _board[w, topLevel].renderer.enabled = false;
                _board[w, topLevel].GetComponent<Spawner>().TargetCell = _board[w, topLevel - 1];
            }
            else
            {
                Destroy(_board[w, topLevel].GetComponent<Spawner>());
            }
        }
    }

    /// <summary>
    /// First stops the old hint glow and restarts the timer. It then scans every row except the
    /// top, and the first unprotected dice reporting a move ends the scan with true.
    /// </summary>
    bool HaveAvailableMoves()
    {
        _timeToShine = Const.SECONDS_TO_HIGHLIGHT_MOVE;

        if (_availableMove != null)
        {
            for (int i = 0; i < _availableMove.Length; i++)
            {
                _availableMove[i].StopGlowingImmediate();
            }
        }

        for (short h = 0; h < Height - 1; h++)
        {
            for (short w = 0; w < Width; w++)
            {
                if (_board[w, h].Content != null &&
                    _board[w, h].Content.Type == FieldObject.Types.Dice &&
                    (_board[w, h].Content as Dice).Protection == null &&
                    (_board[w, h].Content as Dice).HaveAvailableMoves(out _availableMove))
                {
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Mirrors Serialize's order: version, then for each cell its Active flag and a content flag,
    /// followed by the content itself. Restored content is linked to its cell and marked ForCheck,
    /// and a null result is skipped.
    /// </summary>
    public void Deserialize(BinaryReader reader, int version = -1)
    {
        version = reader.ReadInt32();

        for (short w = 0; w < Width; w++)
        {
            for (short h = 0; h < Height; h++)
            {
                var cell = _board[w, h];
                cell.Active = reader.ReadBoolean();

                if (reader.ReadBoolean())
                {
                    var content = FieldObject.Deserialize(reader, version);
                    if (content != null)
                    {
                        content.State = State.ForCheck;
                        content.Cell = cell;
                    }
                }
            }
        }
    }

    public void Serialize(BinaryWriter writer)
    {
        writer.Write(VERSION);

        for (short w = 0; w < Width; w++)
        {
            for (short h = 0; h < Height; h++)
            {
                var cell = _board[w, h];
                writer.Write(cell.Active);

                // A cell whose Content belongs to another cell writes false, so each object is
                // stored only from its own cell.
                if (cell.Content != null && cell.Content.Cell == cell)
                {
                    writer.Write(true);
                    cell.Content.Serialize(writer);
                }
                else  writer.Write(false);
            }
        }
    }

    void OnDestroy()
    {
        if (GameManager.Instance == null)
            return;

        GameManager.Instance.OnMove -= OnPlayerMove;
        GameManager.Instance.OnBoardStabilized -= OnEndTurn;
    }

    /// <summary>
    /// Returns false if a shuffle is already running. It also returns false after three non-safe
    /// shuffles since the last move, or when no dice can be shuffled; those two cases run the lose
    /// check with skipTurnsOut. A safe shuffle ignores the in-row count and does not raise it.
    /// </summary>
    public bool Shuffle(bool safe = false)
    {
        if (_shuffling)
            return false;

        if (_shuffleInRow >= 3 && !safe)
        {
            GameManager.Instance.CheckLoseCondition(skipTurnsOut: true);
            return false;
        }

        _shuffling = true;

        var toShuffle = new List<Dice>();
        // The second argument leaves out the top row (the spawners).
        Foreach(cell =>
        {
            if (cell.Content != null && 
                cell.Content.Type == FieldObject.Types.Dice && 
                (cell.Content as Dice).Protection == null)
                toShuffle.Add(cell.Content as Dice);

            return true;
        }, 1);

        var delay = 0f;

        if (toShuffle.Count == 0)
        {
            GameManager.Instance.CheckLoseCondition(skipTurnsOut: true);
            return false;
        }
        
        // Holds the first dice seen of each level, indexed by Level - 1, and the neighbour pass
        // skips these dice.
        Dice[] found = new Dice[5];

        for(int i = 0; i < toShuffle.Count; i++)
        {
            if (found[toShuffle[i].Level - 1] == null)
            {
                found[toShuffle[i].Level - 1] = toShuffle[i];
            }
        }

        // Swaps one unprotected dice with a same-level neighbour, checked left, right, below and
        // above. The callback returns false once such a pair is swapped, and the pair leaves the
        // random pool.
        GameManager.Instance.Board.Foreach(cell =>
        {
            if (cell.Content == null ||
                cell.Content.Type != FieldObject.Types.Dice ||
                cell.Content == found[cell.Content.Level - 1])
                return true;

            if (cell.W > 0 &&
                CheckNeighbour(cell, GameManager.Instance.Board[cell.W - 1, cell.H], ref delay, toShuffle))
                return false;

            if (cell.W < Width - 1 &&
                CheckNeighbour(cell, GameManager.Instance.Board[cell.W + 1, cell.H], ref delay, toShuffle))
                return false;

            if (cell.H > 0 &&
                CheckNeighbour(cell, GameManager.Instance.Board[cell.W, cell.H - 1], ref delay, toShuffle))
                return false;

            if (cell.H < Height - 1 &&
                CheckNeighbour(cell, GameManager.Instance.Board[cell.W, cell.H + 1], ref delay, toShuffle))
                return false;

            return true;
        });

        var paired = toShuffle.Count > 1;
        while (toShuffle.Count > 1)
        {
            // With 2 or 3 dice left this is the final draw, so its swap carries the completion
            // callback. With 5 dice, the first draw leaves 3 and the second leaves 1 unpaired.
            var isLast = toShuffle.Count < 4;

            var one = toShuffle[0];
            toShuffle.Remove(one);
            var another = toShuffle[Help.Random.Next(toShuffle.Count)];
            toShuffle.Remove(another);

            if (!isLast)
                Switch(one, another, ref delay, null);
            else
            {
                Switch(one, another, ref delay, () =>
                {
                    _shuffling = false;

                    if (!safe)
                        _shuffleInRow++;

                    TurnEnded = true;
                });
            }
        }

        // With fewer than two dice left to pair, no swap carries that callback, so the shuffle ends here.
        if (!paired)
        {
            _shuffling = false;

            if (!safe)
                _shuffleInRow++;

            TurnEnded = true;
        }

        SoundManager.Instance.PlaySfx(Audio.BoardShuffle, false);
        return true;
    }

    /// <summary>
    /// Swaps the two dice and removes both from the pool only when they are unprotected dice of
    /// equal level. Otherwise it returns false and changes nothing.
    /// </summary>
    bool CheckNeighbour(Cell cell, Cell pair, ref float delay, List<Dice> toShuffle)
    {
        if (pair.Content == null || 
            pair.Content.Type != FieldObject.Types.Dice || 
            pair.Content.Level != cell.Content.Level ||
            (cell.Content as Dice).Protection != null ||
            (pair.Content as Dice).Protection != null)
            return false;

        var one = cell.Content as Dice;
        var another = pair.Content as Dice;

        Switch(one, another, ref delay, null);

        toShuffle.Remove(one);
        toShuffle.Remove(another);

        return true;
    }

    /// <summary>
    /// Exchanges the Cell links first, so each tween targets the other dice's old cell. b moves
    /// after delay and a 0.04 s later, and delay advances so that successive swaps stagger: 0 and
    /// 0.04, then 0.04 and 0.08. Both dice stay Busy until a's tween ends.
    /// </summary>
    void Switch(Dice a, Dice b, ref float delay, Action callback)
    {
        var aCell = a.Cell;
        var bCell = b.Cell;

        b.Cell = aCell;
        a.Cell = bCell;

        b.State = State.Busy;
        a.State = State.Busy;

        b.RunTween(new Sequence(
                  new Delay(delay),
                  new EaseExponentialOut(
                  new PositionTo(b.Cell.transform.position + new Vector3(0, 0, Cell.OBJECTS_OFFSET), .5f, Space.Self, Axes.XYZ)))
                  );

        a.RunTween(new Sequence(
                  new Delay(delay += 0.04f),
                  new EaseExponentialOut(
                  new PositionTo(a.Cell.transform.position + new Vector3(0, 0, Cell.OBJECTS_OFFSET), .5f, Space.Self, Axes.XYZ))
                 ,
                 new InvokeAction(() =>
                 {
                     b.State = State.Idle;
                     a.State = State.Idle;

                     if (callback != null)
                         callback();
                 }))
        );
    }

    /// <summary>
    /// With no types given, every glow stops. Otherwise content of a listed type that passes filter
    /// (any, if filter is null) glows, and all other content stops glowing.
    /// </summary>
    public void Glow(Func<FieldObject, bool> filter, params FieldObject.Types[] types)
    {
        if(types == null || types.Length == 0)
        {
            Foreach(cell =>
            {
                if (cell.Content != null)
                    cell.Content.StopGlowing();

                return true;
            });

            return;
        }

        Foreach(cell =>
        {
            if (cell.Content == null)
                return true;

            bool shouldGlow = false;

            for(int i = 0; i < types.Length; i++)
            {
                if(types[i] == cell.Content.Type)
                {
                    shouldGlow = true;
                    break;
                }
            }

            if(shouldGlow && (filter == null || filter(cell.Content)))
                cell.Content.StartGlowing();
            else cell.Content.StopGlowing();

            return true;
        });
    }

    public override void AnimateIn(Action callback = null)
    {
        base.AnimateIn(callback);
        SoundManager.Instance.PlaySfx(Audio.BoardCreated, false);
    }

    public override void AnimateOut(Action callback = null)
    {
        base.AnimateOut(callback);

        Glow(null);
        
        if (LevelLabel != null)
            LevelLabel.RunTween(new OpacityTo(0, 0.5f));

        SoundManager.Instance.PlaySfx(Audio.BoardDestroyed, false);
    }
}
