using System.Collections;
using UnityEngine;

/// <summary>
/// A piece covering Width x Height cells, its own Cell being the bottom-left one; every covered
/// cell holds it as Content. It falls straight down as one piece when the whole row under it is
/// empty, and once its row reaches the floor it drops off the board if DestroyOnFall is set.
/// </summary>
[AddComponentMenu("Double Dice/Objects/Big Object")]
public class BigObject : FieldObject
{
    public int Width = 1;
    public int Height = 1;

    /// <summary>
    /// The covered cells, [w, h] from the own cell, so Cells[0, 0] is Cell.
    /// </summary>
    public Cell[,] Cells { get; private set; }

    /// <summary>
    /// Offset from the own cell to the middle of the covered area.
    /// </summary>
    public Vector3 Center
    {
        get { return new Vector3((Width - 1) * Cell.SIZE * 0.5f, (Height - 1) * Cell.SIZE * 0.5f, 0f); }
    }

    public override Cell Cell
    {
        get { return base.Cell; }
        set
        {
            Release();
            base.Cell = value;

            // Whatever small piece is in the way is replaced; the spawn puff covers it.
            Cells = new Cell[Width, Height];
            for (int w = 0; w < Width; w++)
            {
                for (int h = 0; h < Height; h++)
                {
                    var cell = value.Board[value.W + w, value.H + h];
                    if (cell.Content != null && cell.Content != this)
                        Destroy(cell.Content.gameObject);

                    cell.Content = this;
                    Cells[w, h] = cell;
                }
            }
        }
    }

    /// <summary>
    /// The cells under it are kept for it, as those under iced dice are, so nothing slides into
    /// them from the side and it can fall once they are all empty.
    /// </summary>
    public override bool PreventFalling
    {
        get { return true; }
    }

    /// <summary>
    /// The spawn puff (BigObjectPuff), or the crystal's shatter when it is collected (CrystalPuff).
    /// </summary>
    public void Puff(bool crystal)
    {
        var puff = Instantiate(crystal ? Particles.CrystalPuff : Particles.BigObjectPuff);
        puff.gameObject.layer = gameObject.layer;
        puff.transform.position = transform.position + Center + new Vector3(0f, 0f, -20f);
    }

    protected override bool FallDown(BaseBoard board)
    {
        for (int w = Cell.W; w < Cell.W + Width; w++)
        {
            if (!board[w, Cell.H].IsBottom)
                continue;

            if (!DestroyOnFall)
                return false;

            // The cells are freed at once so that pieces above can fall in while it drops.
            Release();
            FallAndDestroy();
            return true;
        }

        if (Cell.H == 0)
            return false;

        for (int w = Cell.W; w < Cell.W + Width; w++)
        {
            if (board[w, Cell.H - 1].Content != null)
                return false;
        }

        // As for small pieces: an idle piece starts after a short rest, a falling one goes on.
        if (State == State.Idle)
            StartCoroutine(FallDelay(board));
        else
            FallOneRow(board);

        return true;
    }

    private IEnumerator FallDelay(BaseBoard board)
    {
        State = State.Rest;
        yield return new WaitForSeconds(FALLING_DELAY);

        for (int w = Cell.W; w < Cell.W + Width; w++)
        {
            if (board[w, Cell.H - 1].Content != null)
            {
                State = State.Idle;
                yield break;
            }
        }

        FallOneRow(board);
    }

    private void FallOneRow(BaseBoard board)
    {
        State = State.Falling;
        Cell = board[Cell.W, Cell.H - 1];
        ResetPosition();
    }

    protected override void InvokeFallingUnder(BaseBoard board)
    {
        if (Cell == null || Cell.H <= 0)
            return;

        if (Cell.W > 0)
            board[Cell.W - 1, Cell.H - 1].CheckForFalling(false);

        if (Cell.W + Width < board.Width)
            board[Cell.W + Width, Cell.H - 1].CheckForFalling(false);
    }

    /// <summary>
    /// Empties every covered cell that still holds this piece.
    /// </summary>
    private void Release()
    {
        if (Cells == null)
            return;

        foreach (var cell in Cells)
        {
            if (cell != null && cell.Content == this)
                cell.Content = null;
        }
    }

    protected override void OnDestroy()
    {
        Release();
        base.OnDestroy();
    }
}
