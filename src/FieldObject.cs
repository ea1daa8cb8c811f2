/*
 * Moves a board piece through a grid of cells, chooses between a straight drop and a diagonal
 * slide, plays tween effects on its sprite, and reads or writes itself as binary data. Each frame,
 * UpdateRealPosition drives a small state machine. Idle and ForCheck pieces run CheckFalling,
 * which either starts a move through FallDown or settles the piece to Idle and asks the diagonal
 * cells below to re-check. A move is committed by assigning Cell. That records a start position
 * and relinks Content, and the Falling branch then slides the sprite toward the new cell over
 * FALLING_TIME. Deserialize reads a type byte, a level and a property count, and picks a prefab
 * that can depend on GameManager.Instance and Player.Instance.
 */
using System;
using System.Collections;
using System.IO;
using Tween;
using UnityEngine;

[AddComponentMenu("Double Dice/Objects/Standard")]
public class FieldObject : MonoBehaviour
{
    /// <summary>
    /// Pause before an idle piece starts to move, used by FallDelay, TeleportDelay and the delayed
    /// tweens in TeleportImmediate.
    /// </summary>
    protected const float FALLING_DELAY = 0.05f;
    protected const float ACTION_TIME = 0.2f;
    protected const float GLOWING_TIME = 0.3f;
    /// <summary>
    /// Seconds to slide one cell. It also resets the countdown in Awake, in the Cell setter and on
    /// landing, and is the duration of Move.
    /// </summary>
    protected const float FALLING_TIME = 0.11f;

    public enum Types : byte
    {
        Dice = 0,
        Zero = 1,
        ZeroBig = 2,
        Crystal = 3,
        CrystalBig = 4,
        CrystalHuge = 5,
        Skull = 6,
        SkullBig = 7,
        RandomObstacle = 8,
        RandomObstacleBig = 9,
        IcedZero = 10
    }

    public Types Type;
    /// <summary>
    /// True for every Crystal kind, including plain Crystal, and for the Big zero, skull and
    /// random-obstacle kinds. Dice, Zero, Skull, RandomObstacle and IcedZero give false.
    /// </summary>
    public bool IsBig { get { return (Type == Types.Crystal || Type == Types.CrystalBig || Type == Types.CrystalHuge || Type == Types.SkullBig || Type == Types.ZeroBig || Type == Types.RandomObstacleBig); } }

    [SerializeField]
    private int _level;
    public virtual int Level
    {
        get { return _level; }
        set { _level = value; }
    }

    /// <summary>
    /// Written by Serialize after Level. Deserialize reads it back as a count of extra Int32
    /// values, which the obstacle and default branches skip.
    /// </summary>
    public virtual int Properties { get { return 0; } }

    public bool CanBeDestroyed;
    public bool DestroyOnFall;
    public bool StopLasers;
    public virtual bool PreventFalling { get { return false; } }

    [HideInInspector]
    public tk2dSprite Sprite;
    [HideInInspector]
    public State State;
    /// <summary>
    /// Counts down from FALLING_TIME during a slide. 1 minus its ratio to FALLING_TIME is the
    /// interpolation progress.
    /// </summary>
    protected float _curFallingTime;
    /// <summary>
    /// World start point of the current slide, placed 10 units in front of its cell in z.
    /// </summary>
    private Vector3 _prevPosition;

    private Cell _cell;
    /// <summary>
    /// Assigning a cell moves the piece logically at once but not visually. The start point comes
    /// from the old cell, or from the new one on first assignment. The old cell's Content is
    /// cleared only if it still points here, and the new cell takes this piece. The transform is
    /// reparented only when it has no parent or its parent is a Cell, then snaps to the start point
    /// so UpdateRealPosition can slide it.
    /// </summary>
    public virtual Cell Cell
    {
        get { return _cell; }
        set
        {
            // value must not be null, because the else branch and the lines after it dereference
            // it.
            if (_cell != null)
                _prevPosition = new Vector3(_cell.transform.position.x, _cell.transform.position.y, _cell.transform.position.z - 10);
            else
                _prevPosition = new Vector3(value.transform.position.x, value.transform.position.y, value.transform.position.z - 10);

            if (_cell != null && _cell.Content == this)
                _cell.Content = null;

            _cell = value;
            _curFallingTime = FALLING_TIME;
            _cell.Content = this;

            if (transform.parent == null || transform.parent.GetComponent<Cell>() != null)
                transform.parent = value.transform;
            transform.localScale = new Vector3(1f, 1f, 1f);

            transform.position = _prevPosition;
            gameObject.layer = value.gameObject.layer;

            // The piece adopts the cell's alpha only when the cell is below 0.8. A cell at 0.5
            // makes the piece 0.5, while a cell at 0.9 leaves the piece's own alpha unchanged.
            var color = Color;
            if (_cell.Color.a < 0.8f)
                color.a = _cell.Color.a;
            Color = color;
        }
    }

    public void ResetPosition()
    {
        transform.position = _prevPosition;
    }

    protected virtual void Awake()
    {
        Sprite = GetComponent<tk2dSprite>();
        _curFallingTime = FALLING_TIME;
    }

    /// <summary>
    /// Returns whether the piece is still busy, meaning in any state other than Idle after this
    /// frame's step.
    /// </summary>
    public virtual bool UpdateRealPosition(BaseBoard board)
    {
        if (State == State.Idle || State == State.ForCheck)
        {
            CheckFalling(board);
        }
        else if (State == State.Falling)
        {
            _curFallingTime -= Time.deltaTime;
            // z is held at the start depth. Example: with FALLING_TIME 0.11, after 0.055 s the
            // countdown is 0.055 and the progress is 1 - 0.5 = 0.5, so the piece is halfway
            // between cells.
            transform.position = Vector3.Lerp(_prevPosition, new Vector3(_cell.transform.position.x, _cell.transform.position.y, _prevPosition.z), 1 - _curFallingTime / FALLING_TIME);

            // If CheckFalling finds another free cell, the Cell setter has already reset the
            // countdown and start point, so the slide chains on without snapping. Only on landing
            // is the position snapped to the cell.
            if (_curFallingTime <= 0.01f)
            {
                if (!CheckFalling(board))
                {
                    _curFallingTime = FALLING_TIME;
                    transform.position = new Vector3(_cell.transform.position.x, _cell.transform.position.y, _cell.transform.position.z - 10); //Cell z=-9.8f, so must be -10 or moving down through cell will go flickering                    
                }
            }
        }

        return State != State.Idle;
    }

    /// <summary>
    /// Returns true when FallDown started a fall or a destroy. Otherwise it wakes the diagonal
    /// cells below, plays the landing sound, and sets Idle.
    /// </summary>
    private bool CheckFalling(BaseBoard board)
    {
        if (FallDown(board))
            return true;

        InvokeFallingUnder(board);

        // This test must run before State becomes Idle, since the sound plays only for a piece
        // that was Falling and only on the active board.
        if (GameManager.Instance != null && GameManager.Instance.Board == Cell.Board && State == State.Falling)
            SoundManager.Instance.PlaySfx(Audio.DiceFall);

        State = State.Idle;

        return false;
    }

    /// <summary>
    /// Content is cleared at once so the cell is free while the sprite drops 600 units over 0.7 s.
    /// It then calls Destroy(), which removes the object only when CanBeDestroyed is set.
    /// </summary>
    protected virtual void FallAndDestroy()
    {
        State = State.Destroying;
        Cell.Content = null;

        var position = transform.position;
        position.z = -1.1f;                         //to be behind opaque cells
        transform.position = position;

        Sprite.RunTween(new Sequence(
            new PositionBy(new Vector3(0f, -600f), 0.7f, Space.Self),
            new InvokeAction(() => Destroy())
        ));
    }

    /// <summary>
    /// Tries in order: bottom-row handling, a straight drop, waiting while the piece directly below
    /// is still falling, and then a diagonal slide.
    /// </summary>
    protected virtual bool FallDown(BaseBoard board)
    {
        if (Cell.IsBottom)
        {
            if (DestroyOnFall)
            {
                FallAndDestroy();
                return true;
            }

            return false;
        }

        if (TryFall(board, Cell))
            return true;

        // The piece below is still moving and will open this column, so a diagonal slide is not
        // attempted yet.
        if (board[Cell.W, Cell.H - 1].Content != null && board[Cell.W, Cell.H - 1].Content.State == State.Falling)
            return false;

        bool changed = false;
        // Each cell's FallingSide picks which diagonal is tried first. A slide on that preferred
        // side flips the flag so the next piece from this cell prefers the other side, while the
        // fallback attempt leaves the flag unchanged.
        if (Cell.FallingSide)
        {
            if (Cell.W < board.Width - 1 && board[Cell.W + 1, Cell.H - 1].Content == null && board[Cell.W + 1, Cell.H - 1].CanKeepObject(board))
                changed = DiagonalFall(board, 1, true);
            if (!changed && Cell.W > 0 && board[Cell.W - 1, Cell.H - 1].Content == null && board[Cell.W - 1, Cell.H - 1].CanKeepObject(board))
                changed = DiagonalFall(board, -1, false);
        }
        else
        {
            if (Cell.W > 0 && board[Cell.W - 1, Cell.H - 1].Content == null && board[Cell.W - 1, Cell.H - 1].CanKeepObject(board))
                changed = DiagonalFall(board, -1, true);
            if (!changed && Cell.W < board.Width - 1 && board[Cell.W + 1, Cell.H - 1].Content == null && board[Cell.W + 1, Cell.H - 1].CanKeepObject(board))
                changed = DiagonalFall(board, 1, false);
        }

        return changed;
    }

    /// <summary>
    /// Scans the neighbouring column from this row upward, and the first occupied cell decides.
    /// Idle content, or no content at all, allows the slide. Any other state refuses it, so pieces
    /// already moving in that column fill the gap first.
    /// </summary>
    private bool DiagonalFall(BaseBoard board, int shift, bool switchSide)
    {
        for (int i = Cell.H; i < board.Height; i++)
        {
            if (board[Cell.W + shift, i].Content == null)
                continue;

            if (board[Cell.W + shift, i].Content.State == State.Idle)
                break;

            return false;
        }

        if (switchSide)
            Cell.FallingSide = !Cell.FallingSide;

        // The neighbour at this row is passed as source, so the target is the neighbour's cell one
        // row down.
        return TryFall(board, board[Cell.W + shift, Cell.H]);
    }

    /// <summary>
    /// If the cell below source is active, the piece falls into it only when it is empty. If it is
    /// inactive, the scan walks down through inactive cells. An occupied inactive cell sets Idle
    /// and stops. The first active cell, if empty, sends the piece into the inactive cell directly
    /// below source, one row per move. When every cell down to row 0 is inactive and empty, the
    /// method returns false.
    /// </summary>
    private bool TryFall(BaseBoard board, Cell source)
    {
        if (board[source.W, source.H - 1].Active)
        {
            if (board[source.W, source.H - 1].Content == null)
            {
                Fall(board[source.W, source.H - 1]);
                return true;
            }
        }
        else
        {
            for (int i = source.H - 1; i >= 0; i--)
            {
                if (board[source.W, i].Active)
                {
                    if (board[source.W, i].Content == null)
                    {
                        Fall(board[source.W, source.H - 1]);
                        return true;
                    }

                    break;
                }

                if (board[source.W, i].Content != null)
                {
                    State = State.Idle;
                    break;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// An idle piece waits FALLING_DELAY in the Rest state before moving. A piece already in motion
    /// moves on at once, so a multi-row fall stays continuous.
    /// </summary>
    private void Fall(Cell cell)
    {
        if (State == State.Idle)
            StartCoroutine(FallDelay(cell, FALLING_DELAY));
        else
        {
            Cell = cell;
            State = State.Falling;
            ResetPosition();
        }
    }

    private IEnumerator FallDelay(Cell cell, float delay)
    {
        State = State.Rest;
        yield return new WaitForSeconds(delay);

        // Another piece may have taken the cell during the delay. In that case the piece returns
        // to Idle and retries on a later check.
        if (cell.Content == null)
        {
            Cell = cell;
            State = State.Falling;
            ResetPosition();
        }
        else
            State = State.Idle;
    }

    /// <summary>
    /// Uses the same delay rule as Fall: idle pieces wait FALLING_DELAY, others teleport at once.
    /// </summary>
    private void Teleport(Cell cell)
    {
        if (State == State.Idle)
            StartCoroutine(TeleportDelay(cell, FALLING_DELAY));
        else
            TeleportImmediate(cell);
    }

    private IEnumerator TeleportDelay(Cell cell, float delay)
    {
        State = State.Rest;
        yield return new WaitForSeconds(delay);

        TeleportImmediate(cell);
    }

    /// <summary>
    /// A copy of this object is placed in the target cell, starting one Cell.SIZE above it with z
    /// 9.8 in front of the cell. The original is unlinked from its cell, tweened down and
    /// destroyed. Which branch runs depends on the copy's State.
    /// </summary>
    private void TeleportImmediate(Cell cell)
    {
        var clone = Instantiate(gameObject).GetComponent<FieldObject>();
        clone.name = name;
        clone.Cell = cell;
        Vector3 startPosition = cell.transform.position + new Vector3(0, Cell.SIZE, -9.8f);
        clone.transform.position = startPosition;
        clone._prevPosition = startPosition;

        // Cell still refers to the original's cell here, since only the copy was assigned the new
        // one.
        Cell.Content = null;

        if (clone.State == State.Idle)
        {
            clone.State = State.Rest;
            clone.RunTween(new Sequence(
                new Delay(FALLING_DELAY),
                new InvokeAction(() => clone.State = State.Falling)
            ));
            Sprite.RunTween(new Sequence(
                new Delay(FALLING_DELAY),
                new PositionBy(new Vector3(0f, -168f), 0.16499999f, Space.Self),
                new InvokeAction(() => Destroy(gameObject))
            ));
        }
        else
        {
            clone.State = State.Falling;
            Sprite.RunTween(new Sequence(
                new InvokeAction(() => transform.position = Cell.transform.position + new Vector3(0f, 0f, -10)),
                new PositionBy(new Vector3(0f, -168f), 0.16499999f, Space.Self),
                new InvokeAction(() => Destroy(gameObject))
            ));
        }
    }

    /// <summary>
    /// First raises the target's level if this piece's Level is below 5. It then eases toward the
    /// target, kept 0.01 in front in z, while fading to transparent, and finally runs callback.
    /// </summary>
    protected void CollideTo(Dice target, System.Action callback)
    {
        Sprite.RunTween(new Sequence(
            new InvokeAction(() => { if (Level < 5) target.LevelUp(); }),
            new EaseExponentialOut(new Union(
                new PositionTo(target.transform.position + new Vector3(0f, 0f, -0.01f), ACTION_TIME, Space.World, Axes.XYZ),
                new ColorTo(Palette.TransparentWhite, ACTION_TIME)
            )),
            new InvokeAction(callback)
        ));
    }

    protected void Move(Vector3 position, System.Action callback)
    {
        Sprite.RunTween(new Sequence(
            new PositionTo(position, FALLING_TIME, Space.Self, Axes.XYZ),
            new InvokeAction(callback)
        ));
    }

    /// <summary>
    /// Duplicates this object as a child drawn with the additive material and pulses its alpha
    /// between 0 and 0.7, one full cycle every 0.6 s, forever. The _glow guard keeps a second glow
    /// from being created.
    /// </summary>
    public virtual void StartGlowing()
    {
        if (_glow != null || gameObject == null)
            return;

        _glow = Instantiate(gameObject).GetComponent<FieldObject>();
        _glow.transform.parent = transform;
        _glow.transform.localPosition = new Vector3(0f, 0f, -0.1f);
        _glow.transform.localScale = Vector3.one;
        _glow.GetComponent<Renderer>().material = Materials.GameAdditive;
        _glow.Color = Palette.TransparentWhite;

        _glow.Sprite.RunTween(new RepeatForever(
            new Sequence(
                new ColorTo(new Color(1f, 1f, 1f, 0.7f), GLOWING_TIME),
                new ColorTo(Palette.TransparentWhite, GLOWING_TIME)
            )
        ));
    }

    /// <summary>
    /// Fades the glow out over 0.15 s, then destroys it.
    /// </summary>
    public void StopGlowing()
    {
        if (_glow == null)
            return;

        _glow.StopAllTweens();
        // A local copy is needed because _glow is set to null below, before the tween's destroy
        // action runs.
        var go = _glow.gameObject;
        _glow.Sprite.RunTween(new Sequence(
            new ColorTo(Palette.TransparentWhite, 0.15f),
            new InvokeAction(() => Destroy(go))
        ));

        _glow = null;
    }

    public void StopGlowingImmediate()
    {
        if (_glow == null)
            return;

        Destroy(_glow.gameObject);
        _glow = null;
    }

    public virtual void TryCollapse(Cell cell, bool portal = false)
    {
    }

    protected void Shake()
    {
        Sprite.RunTween(new Sequence(
            new EaseExponentialIn(new RotationTo(new Vector3(0f, 0f, 8f), 0.1f, RotationDirection.Quickest, Space.Self, Axes.XYZ)),
            new EaseExponentialInOut(new RotationTo(new Vector3(0f, 0f, -8f), ACTION_TIME, RotationDirection.Quickest, Space.Self, Axes.XYZ)),
            new EaseExponentialOut(new RotationTo(new Vector3(0f, 0f, 0f), 0.1f, RotationDirection.Quickest, Space.Self, Axes.XYZ))
        ));
    }

    /// <summary>
    /// After this piece settles, the cells diagonally below on each side are asked to re-check with
    /// CheckForFalling(false). Row 0 is skipped, and edge columns skip the missing side.
    /// </summary>
    protected virtual void InvokeFallingUnder(BaseBoard board)
    {
        if (Cell == null || Cell.H <= 0)
            return;

        if (Cell.W > 0)
            board[Cell.W - 1, Cell.H - 1].CheckForFalling(false);

        if (Cell.W < board.Width - 1)
            board[Cell.W + 1, Cell.H - 1].CheckForFalling(false);
    }

    public virtual Color Color
    {
        get { return Sprite.color; }
        set { Sprite.color = value; }
    }

    protected FieldObject _glow;

    /// <summary>
    /// Returns true only when CanBeDestroyed is set. Otherwise the object stays.
    /// </summary>
    public virtual bool Destroy()
    {
        if (CanBeDestroyed)
        {
            Destroy(gameObject);
            return true;
        }

        return false;
    }

    /// <summary>
    /// The cell link is cleared only when the cell still points here, so a cell that a newer piece
    /// already occupies keeps that piece.
    /// </summary>
    protected virtual void OnDestroy()
    {
        if (_cell != null && _cell.Content == this)
            _cell.Content = null;
    }

    /// <summary>
    /// The sparkle is parented to the cell, not the piece, so it survives the piece's removal. It
    /// sits 15 units in front with a start size between 20 and 30. The sparkle plays even when
    /// Destroy() refuses to remove the piece.
    /// </summary>
    public void AnimatedDestroy()
    {
        var sparkle = Instantiate(Particles.Sparkle);
        sparkle.gameObject.layer = gameObject.layer;
        sparkle.transform.parent = Cell.transform;
        sparkle.transform.localPosition = new Vector3(0f, 0f, -15f);
        var main = sparkle.main;
        main.startSize = new ParticleSystem.MinMaxCurve(20f, 30f);

        Destroy();
    }

    /// <summary>
    /// Layout: one type byte, then Level and Properties as Int32. Deserialize reads these three
    /// values first.
    /// </summary>
    public virtual void Serialize(BinaryWriter writer)
    {
        writer.Write((byte)Type);
        writer.Write(Level);
        writer.Write(Properties);
    }

    /// <summary>
    /// Dice and Zero then read one Int32 protection value instead of skipping properties. Every
    /// other type skips propertyCount Int32 values. For version below 2, Zero returns before
    /// reading a protection value.
    /// </summary>
    public static FieldObject Deserialize(BinaryReader reader, int version)
    {
        var type = (Types)reader.ReadByte();
        var level = reader.ReadInt32();
        var propertyCount = reader.ReadInt32();
        switch (type)
        {
            case Types.Dice:
            case Types.Zero:
                ProtectableObject protectable;

                if (type == Types.Dice)
                {
                    var dice = Instantiate(Objects.Dice);
                    if (GameManager.Instance != null)
                    {
                        // Level 0 gives a random level. A negative level indexes
                        // Player.Instance.RandDice: -1 gives index 0, -2 gives 1, and -3 or
                        // anything lower is clamped to index 2.
                        if (level == 0)
                            dice.SetRandomLevel();
                        else if (level < 0)
                        {
                            if (level < -3)
                                level = -3;
                            dice.Level = Player.Instance.RandDice[-level - 1];
                        }
                        else
                            dice.Level = level;
                    }
                    else
                        dice.Level = level;

                    protectable = dice;
                }
                else
                {
                    if (version < 2)
                        return Create(Types.Zero);

                    protectable = (ProtectableObject)Instantiate(GetPrefab(Types.Zero));
                }

                var protection = (Protection.Types)reader.ReadInt32();
                // A negative value means no protection. Values outside the four cases leave the
                // object unprotected.
                if (protection >= 0)
                {
                    switch (protection)
                    {
                        case Protection.Types.Ice:
                            protectable.SetProtection(Instantiate(Objects.Ice));
                            break;
                        case Protection.Types.DoubleIce:
                            protectable.SetProtection(Instantiate(Objects.DoubleIce));
                            break;
                        case Protection.Types.Moss:
                            protectable.SetProtection(Instantiate(Objects.Moss));
                            break;
                        case Protection.Types.DoubleMoss:
                            protectable.SetProtection(Instantiate(Objects.DoubleMoss));
                            break;
                    }
                }

                return protectable;
            case Types.RandomObstacle:
                FieldObject obstacle = null;
                for (int i = 0; i < propertyCount; i++)
                    reader.ReadInt32();
                if (GameManager.Instance != null)
                {
                    // A level equal to Player.Instance.RandObstacles yields a Zero. Any other
                    // level yields a skull matching the level's SkullsType, with level SkullValue.
                    // With RandObstacles 1, a stored level 1 gives a Zero and level 0 gives a
                    // skull.
                    if (level - Player.Instance.RandObstacles == 0)
                        obstacle = Instantiate(Objects.Zero);
                    else
                    {
                        switch (GameManager.Instance.Level.SkullsType)
                        {
                            case Protection.Types.DoubleIce:
                                obstacle = Instantiate(Objects.IceSkull);
                                break;
                            case Protection.Types.Moss:
                                obstacle = Instantiate(Objects.MossSkull);
                                break;
                            default:
                                obstacle = Instantiate(Objects.Skull);
                                break;
                        }
                        obstacle.Level = GameManager.Instance.Level.SkullValue;
                    }
                }
                else
                {
                    // Without a GameManager, the placeholder keeps its stored level and shows the
                    // alternate sprite for levels above 0.
                    obstacle = Instantiate(Objects.RandomObstacle);
                    obstacle.Level = level;
                    if (level > 0)
                        obstacle.Sprite.SetSprite("RandObstacle2");
                }
                return obstacle;

            // Same rules as RandomObstacle, using the big prefabs and SkullBigValue.
            case Types.RandomObstacleBig:
                FieldObject bigObstacle = null;
                for (int i = 0; i < propertyCount; i++)
                    reader.ReadInt32();
                if (GameManager.Instance != null)
                {
                    if (level - Player.Instance.RandObstacles == 0)
                        bigObstacle = Instantiate(Objects.ZeroBig);
                    else
                    {
                        switch (GameManager.Instance.Level.SkullsType)
                        {
                            case Protection.Types.DoubleIce:
                                bigObstacle = Instantiate(Objects.IceSkullBig);
                                break;
                            case Protection.Types.Moss:
                                bigObstacle = Instantiate(Objects.MossSkullBig);
                                break;
                            default:
                                bigObstacle = Instantiate(Objects.SkullBig);
                                break;
                        }
                        bigObstacle.Level = GameManager.Instance.Level.SkullBigValue;
                    }
                }
                else
                {
                    bigObstacle = Instantiate(Objects.RandomObstacleBig);
                    bigObstacle.Level = level;
                    if (level > 0)
                        bigObstacle.Sprite.SetSprite("RandObstacleBig2");
                }
                return bigObstacle;

            // Types that GetPrefab does not map, such as IcedZero, log an error and return null.
            default:
                for (int i = 0; i < propertyCount; i++)
                    reader.ReadInt32();

                return Create(type, level);
        }
    }

    /// <summary>
    /// Instantiates the mapped prefab and sets its Level. It returns null when no prefab exists.
    /// </summary>
    private static FieldObject Create(Types type, int level = 0)
    {
        var result = GetPrefab(type);
        if (result == null)
        {
            Debug.LogErrorFormat("Trying to deserialize {0}, but have no instructions how to do it!", type);
            return null;
        }

        result = Instantiate(result);

        result.Level = level;
        return result;
    }

    /// <summary>
    /// Skull kinds follow the level's SkullsType: DoubleIce gives the ice variants, Moss gives the
    /// moss variants, and anything else, including Ice, gives the plain skull. Dice, IcedZero and
    /// both random-obstacle kinds return null.
    /// </summary>
    private static FieldObject GetPrefab(Types type)
    {
        switch (type)
        {
            case Types.Zero:
                return Objects.Zero;
            case Types.ZeroBig:
                return Objects.ZeroBig;
            case Types.Crystal:
                return Objects.Crystal;
            case Types.CrystalBig:
                return Objects.CrystalBig;
            case Types.CrystalHuge:
                return Objects.CrystalHuge;
            case Types.Skull:
                if (GameManager.Instance == null)
                    return Objects.Skull;
                switch (GameManager.Instance.Level.SkullsType)
                {
                    case Protection.Types.DoubleIce:
                        return Objects.IceSkull;
                    case Protection.Types.Moss:
                        return Objects.MossSkull;
                    default:
                        return Objects.Skull;
                }
            case Types.SkullBig:
                if (GameManager.Instance == null)
                    return Objects.SkullBig;
                switch (GameManager.Instance.Level.SkullsType)
                {
                    case Protection.Types.DoubleIce:
                        return Objects.IceSkullBig;
                    case Protection.Types.Moss:
                        return Objects.MossSkullBig;
                    default:
                        return Objects.SkullBig;
                }
        }

        return null;
    }
}
