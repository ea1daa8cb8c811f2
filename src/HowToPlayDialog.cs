/*
 * Runs three looping tutorial boards that show dice merging. Each board has its own timer and step
 * counter and advances one scripted step every PAUSE seconds. The Update methods subtract
 * Time.deltaTime, so they expect a call every frame. Matches go through Dice.LevelUpCollision.
 * While their spawner flag is set, the left and right boards keep their last row filled with
 * level-1 dice. They also animate out, clear, rebuild and animate back in to restart the demo.
 * Start timers of 0, 0.2 and 0.4 s stagger the three boards.
 */
using System;

using Hive;

using Object = UnityEngine.Object;

public class HowToPlayDialog : Dialog 
{
    //#region UI
    
    public Button CloseButton;
    
    //#endregion

    //#region Local

    private const float PAUSE = 1.2f;

    private float _topBoardTimer;
    /// <summary>
    /// Starting at -1 means the first timer expiry only moves to step 0, which adds one PAUSE
    /// before the first match.
    /// </summary>
    private int _topBoardStep = -1;

    private float _leftBoardTimer = 0.2f;
    private int _leftBoardStep = -1;
    /// <summary>
    /// While true, each update fills empty cells in the last row. It is cleared during the
    /// clear-and-rebuild so that nothing spawns into the emptied board.
    /// </summary>
    private bool _leftBoardSpawner = true;

    private float _rightBoardTimer = 0.4f;
    private int _rightBoardStep = -1;
    private bool _rightBoardSpawner = true;

    //#endregion

    //#region Overrides

    protected override void Start()
    {
        this.CloseButton.OnPressed += OnExitPressed;
        base.Start();
    }

    //#endregion

    //#region Boards

    public void TopBoardInit(TutorialBord board)
    {
        for (var i = 0; i < board.Width; i++)
        {
            // The level follows the column: columns 0 and 1 get level 1, columns 2–5 get their own
            // index, and any later column gets a level from Help.Random.Next(1, 4).
            Spawn(board, Object.Instantiate(Objects.Dice), i, 0, (i <= 0) ? 1 : (i > 5) ?  Help.Random.Next(1, 4) : i);
        }
    }

    private static void TopBoardRefill(TutorialBord board)
    {
        for (var i = 0; i < board.Width; i++)
        {
            // Only the empty cells of row 1 are refilled.
            if (board[i, 1].Content != null)
                continue;

            Spawn(board, Object.Instantiate(Objects.Dice), i, 1, (i <= 0) ? 1 :  (i > 5) ?  Help.Random.Next(1, 4) : i);
        }
    }

    public void TopBoardUpdate(TutorialBord board)
    {
        // When the timer runs out it is reset to PAUSE before the step runs, so each step is
        // followed by a full pause.
        if (_topBoardTimer <= 0)
        {
            _topBoardTimer = PAUSE;

            if (_topBoardStep >= 0)
            {
                if (_topBoardStep == 0)
                {
                    TopBoardRefill(board);
                }
                
                // After the step-4 match, the cycle restarts. The step goes back to 0, row 1 is
                // refilled, and 2 s is added to the pause. The early return skips the increment,
                // so the next expiry runs step 0 again.
                if (_topBoardStep >= 5)
                {
                    _topBoardStep = 0;
                    TopBoardRefill(board);
                    _topBoardTimer += 2;
                    return;
                }

                // If either cell of the pair is empty, the step is not advanced, so the same pair
                // is tried again after the next PAUSE.
                if (board[_topBoardStep, 0].Content == null || board[_topBoardStep + 1, 0].Content == null)
                {
                    return;
                }

                // Merges the die in column step into its right-hand neighbour on row 0.
                Match(board, board[_topBoardStep, 0], _topBoardStep + 1, 0);
            }
            
            _topBoardStep++;
        }
        
        _topBoardTimer -= UnityEngine.Time.deltaTime;
    }
    
    public void LeftBoardInit(TutorialBord board)
    {
        for (var i = 0; i < board.Width; i++)
        {
            for (var j = 0; j < board.Height; j++)
            {
                // Occupied cells are skipped, so on a partly filled board this only fills the
                // gaps.
                if (board[i, j].Content != null)
                    continue;

                // Layout: a crystal at (1,2), a level-3 die at (1,1), and level-1 dice everywhere
                // else.
                if (i == 1 && j == 2)
                {
                    Spawn(board, Object.Instantiate(Objects.Crystal), i, j);
                }
                else if (i == 1 && j == 1)
                {
                    Spawn(board, Object.Instantiate(Objects.Dice), i, j, 3);
                }
                else
                {
                    Spawn(board, Object.Instantiate(Objects.Dice), i, j, 1);
                }
            }
        }
    }

    public void LeftBoardUpdate(TutorialBord board)
    {
        if (_leftBoardSpawner)
        {
            DummySpawner(board);
        }

        if (_leftBoardTimer <= 0)
        {
            _leftBoardTimer = PAUSE;

            if (_leftBoardStep >= 0)
            {
                // Step 4 has no case and works as a pause. Step 5 clears the board. Step 6
                // rebuilds it and sets the step to -1, which the increment below turns into 0, so
                // the next expiry plays the first match again.
                switch (_leftBoardStep)
                {
                    case 0: Match(board, board[1, 0], 2, 0); break;
                    case 1: Match(board, board[2, 2], 2, 1); break;
                    case 2: Match(board, board[2, 1], 2, 0); break;
                    case 3: Match(board, board[1, 0], 2, 0); break;
                    case 5:
                        // Spawning stops before the animate-out so the last row is not refilled
                        // while the board empties. Clear runs as the animation callback.
                        _leftBoardSpawner = false;
                        board.AnimateOut(() => board.Clear());
                        break;
                    case 6:
                        LeftBoardInit(board);
                        _leftBoardSpawner = true;
                        board.AnimateIn();
                        _leftBoardStep = -1;
                        break;
                }
            }

            _leftBoardStep++;
        }

        _leftBoardTimer -= UnityEngine.Time.deltaTime;
    }

    public void RightBoardInit(TutorialBord board)
    {
        for (var i = 0; i < board.Width; i++)
        {
            for (var j = 0; j < board.Height; j++)
            {
                if (board[i, j].Content != null)
                    continue;

                if (i == 2 && j == 2)
                {
                    Spawn(board, Object.Instantiate(Objects.Crystal), i, j);
                }
                else if ((i == 0 && j != 1 && j != 4) || (i == 2 && j == 0))
                {
                    Spawn(board, Object.Instantiate(Objects.Dice), i, j, 5);
                }
                else 
                {
                    Spawn(board, Object.Instantiate(Objects.Dice), i, j, 1);
                }
            }
        }
    }

    public void RightBoardUpdate(TutorialBord board)
    {
        if (_rightBoardSpawner)
        {
            DummySpawner(board);
        }
        
        if (_rightBoardTimer <= 0)
        {
            _rightBoardTimer = PAUSE;
            
            if (_rightBoardStep >= 0)
            {
                // Only step 0 makes a match. Steps 1–3 are idle, step 4 clears the board, and step
                // 5 rebuilds it and restarts the script.
                switch (_rightBoardStep)
                {
                    case 0: Match(board, board[0, 3], 0, 2); break;
                    case 4:
                        _rightBoardSpawner = false;
                        board.AnimateOut(() => board.Clear());
                        break;
                    case 5:
                        RightBoardInit(board);
                        _rightBoardSpawner = true;
                        board.AnimateIn();
                        _rightBoardStep = -1;
                        break;
                }
            }

            _rightBoardStep++;
        }

        _rightBoardTimer -= UnityEngine.Time.deltaTime;
    }

    //#endregion

    //#region Helpers
    
    private static void Spawn(BaseBoard board, FieldObject obj, int w, int h, int level = -1)
    {
        // A negative level leaves the object's own level unchanged, which is how crystals are
        // spawned.
        if (level >= 0)
        {
            obj.Level = level;
        }
        
        obj.Cell = board[w, h];
    }
    
    private static void Match(BaseBoard board, Cell source, int w, int h)
    {
        var dice = (Dice) source.Content;
        // Both contents are cast to Dice, so both cells must hold dice. The top board checks for
        // empty cells first; the left and right steps depend on their fixed layouts.
        dice.LevelUpCollision((Dice) board[w, h].Content, source, board, false);
    }
    
    private static void DummySpawner(BaseBoard board)
    {
        for (var i = 0; i < board.Width; i++)
        {
            // Each empty cell in the last row gets a new level-1 die.
            if (board[i, board.Height - 1].Content == null)
            {
                Spawn(board, Object.Instantiate(Objects.Dice), i, board.Height - 1, 1);
            }
        }
    }
    
    //#endregion
    
    //#region Local
    
    private void OnExitPressed(object sender, EventArgs e)
    {
        base.Close();
    }
    
    //#endregion
}
