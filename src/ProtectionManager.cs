/*
 * After each board stabilization, spreads moss from mossy pieces to one random neighbouring dice.
 * SpreadStuff scans the board, and for each cell whose protection is Moss or DoubleMoss,
 * TryAddNeighboursTo collects adjacent candidates. CheckPossibitity accepts only unprotected dice.
 * The handler is attached to GameManager in Start and removed in OnDestroy. Setting SpreadMoss to
 * false skips one spread.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Taking care of Mosses
/// </summary>
[AddComponentMenu("Double Dice/Managers/Protection Manager")]
[RequireComponent(typeof(Board))]
public class ProtectionManager : MonoBehaviour
{
    /// <summary>
    /// Board
    /// </summary>
    public Board Board;

    /// <summary>
    /// Can Mosses spread
    /// </summary>
    [HideInInspector]
    public bool SpreadMoss;

	/// <summary>
	/// On start functions
	/// </summary>
	private void Start()
	{
        SpreadMoss = true;
        GameManager.Instance.OnBoardStabilized += SpreadStuff;
	}

	/// <summary>
	/// Spreading an object
	/// </summary>
	private void SpreadStuff()
	{
		// A false flag skips exactly one spread and is set back to true here, so the next
		// stabilization spreads again.
		if (!SpreadMoss)
		{
			SpreadMoss = true;
			return;
		}
		List<ProtectableObject> pool = new List<ProtectableObject>();

        // Rows run from 0 to Height-2. On a 9-row board, row 8 is never scanned.
        for (short h = 0; h < Board.Height - 1; h++)
        {
            for (short w = 0; w < Board.Width; w++)
            {
                if (Board[w, h] != null && Board[w, h].Content != null)
                {
                    if (!SpreadMoss)
                    {
                        return;
                    }
                    var content = Board[w, h].Content;
                    var protectableObject = content as ProtectableObject;
					if (protectableObject != null)
					{
						if (protectableObject.Protection != null)
						{
							if (protectableObject.Protection.Type == Protection.Types.Moss || protectableObject.Protection.Type == Protection.Types.DoubleMoss)
							{
								// A dice bordering two mossy cells enters the pool twice, which
								// doubles its chance of being picked.
								TryAddNeighboursTo(ref pool, w, h);
							}
						}
					}
                }
            }
        }
        if (pool.Count > 0)
        {
            // Only one dice is picked per stabilization, so at most one new moss appears per call,
            // using a fresh Moss instance.
            var target = pool[Help.Random.Next(pool.Count)];
            target.SetProtection(Instantiate<Protection>(Objects.Moss), true);
            SoundManager.Instance.PlaySfx(Audio.LeafsSpreads);
        }
	}

    /// <summary>
    /// Trying to add neighbours
    /// </summary>
    /// <param name="targets"></param>
    /// <param name="w"></param>
    /// <param name="h"></param>
    void TryAddNeighboursTo(ref List<ProtectableObject> targets, int w, int h)
    {
        var content = Board[w, h].Content;
        // Bounds are checked against the content's own Cell coordinates, while lookups use w and
        // h.
        if (content.Cell.W > 0 && Board[w - 1, h] != null)
        {
            var target = CheckPossibitity(Board[w - 1, h]);
            if (target != null)
            {
                targets.Add(target);
            }
        }
        if (content.Cell.W < Board.Width - 1 && Board[w + 1, h] != null)
        {
            var target = CheckPossibitity(Board[w + 1, h]);
            if (target != null)
            {
                targets.Add(target);
            }
        }
        if (content.Cell.H > 0 && Board[w, h - 1] != null)
        {
            var target = CheckPossibitity(Board[w, h - 1]);
            if (target != null)
            {
                targets.Add(target);
            }
        }
        // Upward neighbours stop at Height-2, matching the scan range. With Height 9, a cell in
        // row 7 never adds row 8.
        if (content.Cell.H < Board.Height - 2 && Board[w, h + 1] != null)
        {
            var target = CheckPossibitity(Board[w, h + 1]);
            if (target != null)
            {
                targets.Add(target);
            }
        }
    }

    /// <summary>
    /// Checking if spreading is possible for cell
    /// </summary>
    /// <param name="cell"></param>
    /// <returns></returns>
    ProtectableObject CheckPossibitity(Cell cell)
    {
        // Dice that already carry any protection, moss or otherwise, are never candidates.
        if (cell.Content != null && cell.Content.Type == FieldObject.Types.Dice)
        {
            if ((cell.Content as ProtectableObject).Protection == null)
            {
                return cell.Content as ProtectableObject;
            }
        }
        return null;
    }

	private void OnDestroy()
	{
        // Unsubscribing keeps GameManager's event from calling into a destroyed component.
        GameManager.Instance.OnBoardStabilized -= SpreadStuff;
	}
}
