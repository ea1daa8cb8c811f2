/*
 * SkullBig is the multi-cell form of the skull. It starts from the level's SkullBigValue and
 * counts down on each board stabilization, except on row Height - 1 or while being destroyed. At
 * zero, CollectAround runs from each cell of the skull, sorting nearby dice and Zero objects into
 * inner cells, orthogonal to some skull cell, and outer cells. Inner cells take the stronger
 * protection and outer cells take plain ice, or nothing in Moss levels. After that the skull plays
 * its effects and destroys itself. The skull counter and the event subscription are released in
 * OnDestroy.
 */
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("Double Dice/Objects/Skull Big")]
public class SkullBig : BigObject
{
    [SerializeField] private TextLabel _text;
    [SerializeField] private tk2dBaseSprite _leftEye;
    [SerializeField] private tk2dBaseSprite _leftEyeball;
    [SerializeField] private tk2dBaseSprite _rightEye;
    [SerializeField] private tk2dBaseSprite _rightEyeball;
    [SerializeField] private Animator _animator;

    public override int Level
    {
        get { return base.Level; }
        set
        {
            base.Level = value;
            _text.Text = value.ToString();
        }
    }

    /// <summary>
    /// The text and both eyes take the label's RGB, and both eyeballs take the left eyeball's RGB.
    /// All of them take the new alpha, so a fade reaches every part.
    /// </summary>
    public override Color Color
    {
        get { return base.Color; }
        set
        {
            base.Color = value;
            var color = _text.Color;
            color.a = value.a;
            _text.Color = _rightEye.color = _leftEye.color = color;
            color = _leftEyeball.color;
            color.a = value.a;
            _rightEyeball.color = _leftEyeball.color = color;
        }
    }

    protected override void Awake()
    {
        base.Awake();

        if (GameManager.Instance != null)
        {
            // Stores the level through the base, so the overridden setter's text write is skipped;
            // the label is filled below once _text is found among the children.
            base.Level = GameManager.Instance.Level.SkullBigValue;
            GameManager.Instance.OnBoardStabilized += OnEndMove;
        }

        _text = GetComponentInChildren<TextLabel>();
        _text.Text = Level.ToString();

        // Gives each skull a random blink pause between 1 and 2 so that skulls do not blink in
        // step.
        _animator.SetFloat("BlinkPause", (float)Help.Random.NextDouble() + 1);
    }

    private void OnEndMove()
    {
        // A skull on row Height - 1 does not count down, and one already being destroyed is left
        // alone.
        if(Cell.H == GameManager.Instance.Board.Height - 1 || State == State.Destroying)
            return;
        
        Level--;
        _text.Text = Level.ToString();

        if (Level <= 0)
        {
            var inner = new List<Cell>();
            var outer = new List<Cell>();
            
            // Cell is the skull's anchor and matches Cells[0, 0], which the loop below skips so
            // that it is not scanned twice.
            CollectAround(Cell, inner, outer);

            for (var j = 0; j < Cells.GetLength(1); ++j)
            {
                for (var i = 0; i < Cells.GetLength(0); ++i)
                {
                    if(i == 0 && j == 0)
                        continue;
                    
                    CollectAround(Cells[i, j], inner, outer);
                }
            }

            // DoubleIce levels give inner cells double ice and outer cells ice, and Moss levels
            // give inner cells moss and outer cells nothing. Any other type gives ice to both.
            Protection innerP = Objects.Ice;
            Protection outerP = Objects.Ice;

            if (GameManager.Instance.Level.SkullsType == Protection.Types.Moss)
            {
                outerP = null;
                innerP = Objects.Moss;
            } 
            else if (GameManager.Instance.Level.SkullsType == Protection.Types.DoubleIce)
            {
                innerP = Objects.DoubleIce;
            }

            if(innerP != null)
            {
                for (int i = 0; i < inner.Count; i++)
                {
                    // Cells in both lists keep only the inner protection, because they are removed
                    // from outer before the outer pass.
                    outer.RemoveAll(c => inner[i] == c);

                    var po = inner[i].Content as ProtectableObject;
                    // Clears the plain ice that a DoubleIce level is allowed to upgrade.
                    if (po.Protection != null)
                        po.SetProtection(null, false);

                    po.SetProtection(Instantiate<Protection>(innerP), true); 
                }
            }

            if (outerP != null)
            {
                for (int i = 0; i < outer.Count; i++)
                {
                    var po = outer[i].Content as ProtectableObject;

                    // No clearing is needed here, because CollectAround never adds an already
                    // protected cell to outer.
                    po.SetProtection(Instantiate<Protection>(outerP), true);

                }
            }

            ParticleSystem effect = null;
            if (GameManager.Instance.Level.SkullsType == Protection.Types.Moss)
            {
                effect = Instantiate<ParticleSystem>(Particles.LeafsParticleBig);
                SoundManager.Instance.PlaySfx(Audio.LeafsSkullExploded);
            }
            else
            {
                effect = Instantiate<ParticleSystem>(Particles.SnowParticleBig);
                SoundManager.Instance.PlaySfx(Audio.SkullExplode);
            }

            effect.transform.parent = transform.parent;
            effect.transform.localPosition = Center + new Vector3(0, 0, -20);
            effect.transform.localScale = Vector3.one;

            // Waves start from the skull's center, with the wider radius of 400, where the small
            // skull uses 200.
            WavesEffect.Invoke(transform.position + Center, 400, 0);
            Destroy(gameObject);
        }
    }

    protected override void FallAndDestroy()
    {
        CanBeDestroyed = true;
        if (GameManager.Instance != null && GameManager.Instance.Board == Cell.Board)
            GameSession.Instance.SkullsDropped++;
        base.FallAndDestroy();
    }

    /// <summary>
    /// Uses the same 12-cell pattern and filters as the small skull. The 4 orthogonal neighbours of
    /// the given cell go to inner and the other kept cells go to outer. Overlapping scans can add
    /// the same cell more than once.
    /// </summary>
    void CollectAround(Cell cell, List<Cell> inner, List<Cell> outer)
    {
        Board board = GameManager.Instance.Board;

        for (var i = cell.W - 2; i < cell.W + 3; ++i)
        {
            for (var j = cell.H - 2; j < cell.H + 3; ++j)
            {
                if(i < 0 || j < 0 || i >= board.Width || j >= board.Height - 1)
                    continue;

                if(i != cell.W && j != cell.H &&
                   (Mathf.Abs(cell.W - i) != Mathf.Abs(cell.H - j) || Mathf.Abs(cell.W - i) != 1))
                    continue;

                if(board[i, j].Content == null || board[i, j].Content.State == State.Destroying ||
                  (board[i, j].Content.Type != Types.Dice && board[i, j].Content.Type != Types.Zero))
                    continue;

                var po = board[i, j].Content as ProtectableObject;
                // An already protected cell passes only when the level is DoubleIce, its
                // protection is Ice and it is an orthogonal neighbour, so such cells always land
                // in inner.
                if(po.Protection != null && 
                    (GameManager.Instance.Level.SkullsType != Protection.Types.DoubleIce ||
                     po.Protection.Type != Protection.Types.Ice ||
                    (i != cell.W || (j != cell.H - 1 && j != cell.H + 1)) && (j != cell.H || (i != cell.W - 1 && i != cell.W + 1))))
                    continue;

                if((i == cell.W && (j == cell.H - 1 || j == cell.H + 1)) || (j == cell.H && (i == cell.W - 1 || i == cell.W + 1)))
                    inner.Add(board[i, j]);
                else 
                    outer.Add(board[i, j]);                
            }
        }
    }

    protected override void OnDestroy()
    {
        if (GameManager.Instance != null)
        {
            // The big skull counter falls on every destruction, whether the skull exploded or
            // dropped off.
            GameManager.Instance.SkullsBig--;
            GameManager.Instance.OnBoardStabilized -= OnEndMove;
        }

        base.OnDestroy();
    }
}
