/*
 * Skull is a single-cell countdown object whose Level is shown on a text label. It subscribes to
 * OnBoardStabilized in Awake and unsubscribes in OnDestroy. Each time the board stabilizes, it
 * counts down by one unless it sits on row Height - 1 or is being destroyed. At zero it covers
 * nearby dice and Zero objects with ice, double ice or moss according to the level's SkullsType,
 * plays particles, sound and waves, and destroys itself.
 */
using UnityEngine;

[AddComponentMenu("Double Dice/Objects/Skull")]
public class Skull : FieldObject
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

        _text.Text = Level.ToString();

        if (GameManager.Instance != null)
        {
            GameManager.Instance.OnBoardStabilized += OnEndMove;
        }        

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
            var board = GameManager.Instance.Board;
            // Scans the 5x5 square around the skull. The filter below keeps cells in the same row
            // or column up to 2 away plus the 4 diagonal neighbours, which makes 12 cells.
            for (var i = Cell.W - 2; i < Cell.W + 3; ++i)
            {
                for (var j = Cell.H - 2; j < Cell.H + 3; ++j)
                {
                    // Skips cells outside the board and cells on row Height - 1.
                    if(i < 0 || j < 0 || i >= board.Width || j >= board.Height - 1)
                        continue;

                    if(i != Cell.W && j != Cell.H &&
                      (Mathf.Abs(Cell.W - i) != Mathf.Abs(Cell.H - j) || Mathf.Abs(Cell.W - i) != 1))
                        continue;

                    // Only live dice and Zero objects are covered, so the skull's own cell is
                    // never chosen.
                    if(board[i, j].Content == null || board[i, j].Content.State == State.Destroying ||
                      (board[i, j].Content.Type != Types.Dice && board[i, j].Content.Type != Types.Zero))
                        continue;

                    var po = board[i, j].Content as ProtectableObject;

                    // An already protected cell is skipped, with one exception in DoubleIce
                    // levels: plain ice on an orthogonal neighbour is upgraded.
                    if(po.Protection != null && 
                        (GameManager.Instance.Level.SkullsType != Protection.Types.DoubleIce ||
                         po.Protection.Type != Protection.Types.Ice ||
                        (i != Cell.W || (j != Cell.H - 1 && j != Cell.H + 1)) && (j != Cell.H || (i != Cell.W - 1 && i != Cell.W + 1))))
                        continue;

                    Protection protection = null;
                    // In Moss levels only the 4 orthogonal neighbours get moss. In DoubleIce
                    // levels they get double ice and the rest get ice, and any other type gives
                    // every chosen cell ice.
                    if(GameManager.Instance.Level.SkullsType == Protection.Types.Moss)
                    {
                        if((i == Cell.W && (j == Cell.H - 1 || j == Cell.H + 1)) || (j == Cell.H && (i == Cell.W - 1 || i == Cell.W + 1)))
                            protection = Objects.Moss;
                         else
                            continue;
                    }
                    else
                    {
                        if (GameManager.Instance.Level.SkullsType == Protection.Types.DoubleIce &&
                            ((i == Cell.W && (j == Cell.H - 1 || j == Cell.H + 1)) || (j == Cell.H && (i == Cell.W - 1 || i == Cell.W + 1))))
                            protection = Objects.DoubleIce;
                        else
                            protection = Objects.Ice;
                    }
                      
                    // Removes the ice being upgraded so that the new double ice replaces it.
                    if(po.Protection != null)
                        po.SetProtection(null, false);
                    
                    po.SetProtection(Instantiate<Protection>(protection), true);
                }
            }

            ParticleSystem effect = null;
            if (GameManager.Instance.Level.SkullsType == Protection.Types.Moss)
            {
                effect = Instantiate<ParticleSystem>(Particles.LeafsParticle);
                SoundManager.Instance.PlaySfx(Audio.LeafsSkullExploded);
            }
            else
            {
                effect = Instantiate<ParticleSystem>(Particles.SnowParticle);
                SoundManager.Instance.PlaySfx(Audio.SkullExplode);
            }

            // Attached to the skull's parent so that the effect survives the Destroy below.
            effect.transform.parent = transform.parent;
            effect.transform.localPosition = new Vector3(0, 0, -20);
            effect.transform.localScale = Vector3.one;

            WavesEffect.Invoke(transform.position, 200, 0);
            Destroy(gameObject);
        }
    }

    protected override void FallAndDestroy()
    {
        // Set before the base fall logic runs so that the base code sees it; the drop is counted
        // only on the game's board.
        CanBeDestroyed = true;
        if (GameManager.Instance != null && GameManager.Instance.Board == Cell.Board)
            GameSession.Instance.SkullsDropped++;
        base.FallAndDestroy();
    }

    protected override void OnDestroy()
    {
        if (GameManager.Instance != null)
        {
            // The skull counter falls on every destruction, whether the skull exploded or dropped
            // off.
            GameManager.Instance.Skulls--;
            GameManager.Instance.OnBoardStabilized -= OnEndMove;
        }

        base.OnDestroy();
    }
}
