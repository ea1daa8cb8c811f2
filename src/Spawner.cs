/*
 * Spawns a new board object into its own cell, trying every frame, once both that cell and the
 * target cell are empty. It first scans its column. If any scanned cell is occupied, it may roll
 * for a zero or a skull using the level's limits, dead zones and rates and the session's rest
 * counters; otherwise it spawns a plain dice. A special spawn raises the GameManager's live count
 * for that obstacle and resets its rest counter. On a OneObstacle level, only the obstacle kind
 * chosen by Player.Instance.RandObstacles can appear.
 */
using UnityEngine;

[AddComponentMenu("Double Dice/Board Tools/Spawner")]
public class Spawner : MonoBehaviour
{
    public Board Board;
    public Cell Cell;

    public Cell TargetCell;
    
    private void Awake()
    {
        // Cell is taken from the same GameObject, replacing any value set in the inspector.
        Cell = gameObject.GetComponent<Cell>();
    }

    private void Update()
    {
        TrySpawn();
    }

    public void TrySpawn()
    {
        // A spawn waits until this cell and the target cell are both empty, and Board must be
        // assigned.
        if (Board == null || TargetCell.Content != null || Cell.Content != null) return;

        FieldObject item = null;

        var cleanColumn = true;
        // Scans rows Height-2 down to 0 in this spawner's column; obstacles are rolled only when
        // at least one of those cells holds something, otherwise a plain dice comes out.
        for (int i = Board.Height - 2; i >= 0; i--)
        {
            if (Board[Cell.W, i].Content != null)
            {
                cleanColumn = false;
                break;
            }
        }

        if (!cleanColumn) item = SpawnSpecials();
        if (item == null) item = Objects.Dice;

        var clone = Instantiate(item);
        // The ForCheck state and the Cell assignment hand the clone to the board; a skull gets a
        // level one above the level's SkullValue.
        clone.State = State.ForCheck;
        if (clone.Type == FieldObject.Types.Dice) ((Dice) clone).SetRandomLevel();
        if (clone.Type == FieldObject.Types.Skull) clone.Level = GameManager.Instance.Level.SkullValue + 1;
        clone.Cell = Cell;
    }

    private FieldObject SpawnSpecials()
    {
        FieldObject prefab = null;

        // With OneObstacle on, RandObstacles 0 allows only zeros and 1 allows only skulls; with it
        // off, zeros are tried first and then skulls.
        if (!GameManager.Instance.Level.OneObstacle ||
            (GameManager.Instance.Level.OneObstacle && Player.Instance.RandObstacles == 0))
        {
            if (TrySpawnSpecial(
                Objects.Zero,
                GameManager.Instance.Level.ZeroLimit,
                GameManager.Instance.Level.ZeroDeadZone,
                GameManager.Instance.Level.ZeroRate,
                ref GameManager.Instance.Zeros,
                ref GameSession.Instance.ZeroRest,
                out prefab))
                return prefab;
        }

        if (!GameManager.Instance.Level.OneObstacle ||
            (GameManager.Instance.Level.OneObstacle && Player.Instance.RandObstacles == 1))
        {
            if (TrySpawnSpecial(
                Objects.Skull,
                GameManager.Instance.Level.SkullLimit,
                GameManager.Instance.Level.SkullDeadZone,
                GameManager.Instance.Level.SkullRate,
                ref GameManager.Instance.Skulls,
                ref GameSession.Instance.SkullRest,
                out prefab))
                return prefab;
        }

        return prefab;
    }

    private bool TrySpawnSpecial(FieldObject sourceObj, int limit, int deadZone, float rate, ref int counter, ref int rest, out FieldObject prefab)
    {
        // A special appears only when three things hold: its rest counter is used up, its live
        // count is below the limit (0 means no limit), and a random draw is at most rate. Example:
        // limit 3, counter 2, rest 0, rate 0.1 gives about a 10% chance. On success, counter
        // becomes 3 and rest becomes deadZone, so no more of that kind appear until rest is back
        // at 0 and the count falls below 3.
        if (rest <= 0)
        {
            if (limit == 0 || counter < limit)
            {
                if (Help.Random.NextDouble() <= rate)
                {
                    if (sourceObj == Objects.Skull)
                    {
                        // Skulls follow the level's SkullsType: DoubleIce gives an iced skull,
                        // Moss a moss skull, and any other type the plain skull.
                        switch (GameManager.Instance.Level.SkullsType)
                        {
                            case Protection.Types.DoubleIce:
                                prefab = Objects.IceSkull;
                                break;
                            case Protection.Types.Moss:
                                prefab = Objects.MossSkull;
                                break;
                            default:
                                prefab = Objects.Skull;
                                break;
                        }
                    }
                    else
                    {
                        prefab = sourceObj;
                    }

                    counter++;
                    rest = deadZone;
                    return true;
                }
            }
        }

        prefab = null;
        return false;
    }
}
