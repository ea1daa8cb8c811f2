/*
 * Places large multi-cell objects (crystals, big zeros and big skulls) onto the board at the end
 * of each turn. Init must run first: it caches the board cells at the level's big-object spawner
 * coordinates, and those cells are the only places TryToSpawn can use. OnEndTurn tries crystals,
 * then big zeros, then big skulls, and returns after a crystal or zero spawns, so at most one
 * object appears per turn. TryToSpawn keeps the spawner cells where the prefab fits on the board
 * and overlaps no other big object, puts the prefab on one of them at random, and increments the
 * caller's counter by reference.
 */
using System.Collections.Generic;

using UnityEngine;

using Random = System.Random;

[AddComponentMenu( "Double Dice/Managers/Big Objects Manager" )]
public class BigObjectsManager : MonoBehaviour
{
    #region Private fields

    /// <summary>
    /// Spawner cells in spawner order; each is the lowest-W, lowest-H corner of the area a spawned
    /// object would cover.
    /// </summary>
    private List< Cell > _cells;

    #endregion

    #region Incapsulated methods

    public void Init()
    {
        // With no spawners the list is never created.
        if( GameManager.Instance.Level.BigObjectsSpawners == null )
        {
            return;
        }

        _cells = new List< Cell >( GameManager.Instance.Level.BigObjectsSpawners.Count );

        for( int i = 0; i < GameManager.Instance.Level.BigObjectsSpawners.Count; i++ )
        {
            _cells.Add( GameManager.Instance.Board[ GameManager.Instance.Level.BigObjectsSpawners[ i ].W, GameManager.Instance.Level.BigObjectsSpawners[ i ].H ] );
        }
    }

    public void OnEndTurn()
    {
        // One draw is shared by all three crystal tiers, so their rates act as consecutive bands.
        double rand = Help.Random.NextDouble();

        // Crystals are tried only when none is on the board. The condition reads (gap>2 and huge
        // roll) or (gap>1 and big roll) or (gap>0), where gap is Target minus Scores; each roll
        // subtracts its rate from rand. Example: rand 0.5, huge rate 0.2, big rate 0.4 gives 0.3
        // (no huge), then -0.1 (big spawns). A failed spawn falls through to the next tier, and a
        // plain crystal needs no roll.
        if( GameManager.Instance.Crystals < 1 )
        {
            //не позволяет генерировать кристалы каждый ход
            if( GameManager.Instance.Level.Target - GameSession.Instance.Scores > 2 &&
                ( 0 >= ( rand -= GameManager.Instance.Level.CrystalHugeRate ) && TryToSpawn( Objects.CrystalHuge, ref GameManager.Instance.Crystals ) ) ||
                GameManager.Instance.Level.Target - GameSession.Instance.Scores > 1 &&
                ( 0 >= ( rand -= GameManager.Instance.Level.CrystalBigRate ) && TryToSpawn( Objects.CrystalBig, ref GameManager.Instance.Crystals ) ) ||
                ( GameManager.Instance.Level.Target - GameSession.Instance.Scores > 0 &&
                  TryToSpawn( Objects.Crystal, ref GameManager.Instance.Crystals ) ) )
            {
                // Returning skips the zero and skull checks for this turn.
                SoundManager.Instance.PlaySfx( Audio.CrystalGenerated );

                return;
            }
        }

        // A fresh draw keeps the zero chance independent of the crystal roll.
        rand = Help.Random.NextDouble();

        // On one-obstacle levels, RandObstacles 1 allows zeros and 0 allows skulls; otherwise both
        // may spawn.
        if( ( !GameManager.Instance.Level.OneObstacle ||
             ( GameManager.Instance.Level.OneObstacle &&
               Player.Instance.RandObstacles == 1 ) ) && //спавн или нолей или черепов в зависимости от уровня или если только один противник, то тогда случайно
            GameManager.Instance.ZerosBig < GameManager.Instance.Level.ZeroBigLimit && GameSession.Instance.ZeroBigRest <= 0 && rand <= GameManager.Instance.Level.ZeroBigRate )
        {
            if( TryToSpawn( Objects.ZeroBig, ref GameManager.Instance.ZerosBig ) )
            {
                // Starts a cooldown; the next zero needs ZeroBigRest back at zero or below. It is
                // set only when a spawn succeeds.
                GameSession.Instance.ZeroBigRest = GameManager.Instance.Level.ZeroBigDeadZone;

                SoundManager.Instance.PlaySfx( Audio.ZeroGenerated );

                return;
            }
        }

        rand = Help.Random.NextDouble();

        if( !GameManager.Instance.Level.OneObstacle ||
            ( GameManager.Instance.Level.OneObstacle &&
              Player.Instance.RandObstacles == 0 ) )
        {
            // Requires the on-board count below the limit, an expired cooldown and a successful
            // roll.
            if( GameManager.Instance.SkullsBig < GameManager.Instance.Level.SkullBigLimit && GameSession.Instance.SkullBigRest <= 0 && rand <= GameManager.Instance.Level.SkullBigRate )
            {
                BigObject skull = null;

                switch( GameManager.Instance.Level.SkullsType )
                {
                    // Any skull type other than DoubleIce or Moss uses the plain big skull.
                    default:
                        skull = Objects.SkullBig;
                        break;
                    case Protection.Types.DoubleIce:
                        skull = Objects.IceSkullBig;
                        break;
                    case Protection.Types.Moss:
                        skull = Objects.MossSkullBig;
                        break;
                }

                //попытка сгенерировать большой череп
                if( TryToSpawn( skull, ref GameManager.Instance.SkullsBig ) )
                {
                    GameSession.Instance.SkullBigRest = GameManager.Instance.Level.SkullBigDeadZone;

                    SoundManager.Instance.PlaySfx( Audio.SkullGenerated );
                }
            }
        }
    }

    #endregion

    #region Private methods

    private bool TryToSpawn( BigObject prefab, ref int counter )
    {
        List< Cell > free = new List< Cell >();

        for( int i = 0; i < _cells.Count; i++ )
        {
            // The object must fit: on a board 9 wide, a 2-wide object fits at W=7 (7+2=9) but not
            // at W=8.
            if( _cells[ i ].W + prefab.Width <= GameManager.Instance.Board.Width &&
                _cells[ i ].H + prefab.Height <= GameManager.Instance.Board.Height &&
                !IsBigObjectHere( prefab, i ) )
            {
                free.Add( _cells[ i ] );
            }
        }

        // On failure the counter is left unchanged, and the caller may try another option.
        if( free.Count == 0 )
        {
            return false;
        }

        BigObject spawned = UnityEngine.Object.Instantiate( prefab ).GetComponent< BigObject >();

        spawned.State = State.ForCheck;
        // Each free spawner cell is equally likely.
        spawned.Cell = free[ Help.Random.Next( 0, free.Count ) ];

        spawned.Puff( false );

        WavesEffect.Invoke( spawned.transform.position + spawned.Center, 400f, 0 );

        // Going through ref updates the GameManager count the caller passed, which later limit
        // checks read.
        counter++;

        //пока не будет общего интерфейса препятствий с методом SpawnEffect добавил неприглядное приведение к кристалу
        Crystal crystal = spawned as Crystal;

        // Only crystals get the extra spawn effect.
        if( crystal != null )
        {
            crystal.SpawnEffect();
        }

        return true;
    }

    private bool IsBigObjectHere( BigObject objectToCheck, int startIdx )
    {
        // Scans the whole Width by Height area and stops at the first BigObject; any other cell
        // content does not block the spawn.
        for( short w = 0; w < objectToCheck.Width; w++ )
        {
            for( short h = 0; h < objectToCheck.Height; h++ )
            {
                FieldObject content = GameManager.Instance.Board[ _cells[ startIdx ].W + w, _cells[ startIdx ].H + h ].Content;

                if( content != null && content as BigObject != null )
                {
                    return true;
                }
            }
        }

        return false;
    }

    #endregion
}
