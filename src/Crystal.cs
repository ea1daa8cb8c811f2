/*
 * Crystal is a multi-cell board object that spins by cycling three sprite frames and, once it
 * falls off the board, is collected into the score. SpawnEffect starts a one-second spin that
 * Update ends, with a glow during its last 0.4 s. FallAndDestroy frees the cell, updates the game
 * counters, drops the sprite and then calls Collect. Collect sends Width score shards to the UI
 * score counter one after another, and the last shard to land destroys the crystal.
 */
using UnityEngine;
using Tween;

[AddComponentMenu("Double Dice/Objects/Crystal")]
public class Crystal : BigObject
{
    /// <summary>
    /// Remaining spawn time at which the glow starts; Collect reuses the same value as the delay
    /// step between shards.
    /// </summary>
    private const float SPAWN_GLOW_TIMER = 0.4f;

    private bool _spinning;
    private bool _spawn;
    private bool _spawnGlow;
    /// <summary>
    /// Frame last shown, so that SetSprite runs only when the computed frame changes.
    /// </summary>
    private int _frame;
    private float _spawnSpinningTime = 1.0f;

    public void SpawnEffect()
    {
        _spawn = true;
        _spinning = true;
    }

    private void Update()
    {
        // Starting from 1.0 s, the glow begins after 0.6 s and both spin and glow stop after 1.0
        // s; _spawnGlow makes the glow start only once.
        if (_spawn)
        {
            _spawnSpinningTime -= Time.deltaTime;

            if (!_spawnGlow && _spawnSpinningTime < SPAWN_GLOW_TIMER)
            {
                // Calls the base directly because this class overrides StartGlowing to do nothing.
                base.StartGlowing();
                _spawnGlow = true;
            }

            if (_spawnSpinningTime < 0) 
            {
                _spawn = false;
                _spinning = false;
                StopGlowing();
            }
        }

        if (_spinning)
        {
            // The inherited falling timer serves as a looping spin clock, refilled to FALLING_TIME
            // whenever it nears zero.
            if (_curFallingTime <= 0.01f)
                _curFallingTime = FALLING_TIME;

            _curFallingTime -= Time.deltaTime;
        }

        // Maps the remaining time to frames 0..2 while spinning; at rest the frame is 0. At half of
        // FALLING_TIME, (int)1.5 gives frame 1. The full FALLING_TIME gives 3, which wraps to 0.
        int frame = _spinning ? (int)(_curFallingTime / FALLING_TIME * 3) : 0;
        if (frame < 0 || frame > 2)
            frame = 0;

        if (_frame == frame)
            return;

        _frame = frame;
        // Each crystal width has its own frame set; for example, width 2 at frame 1 loads
        // Crystal2-1.
        Sprite.SetSprite(string.Format("Crystal{0}-{1}", Width, _frame));
    }

    public override void StartGlowing()
    {

    }

    protected override void FallAndDestroy()
    {
        // The cell is freed at once, before the fall animation runs, and the counters change only
        // for a crystal on the game's own board.
        Cell.Content = null;
        if (GameManager.Instance != null && Cell.Board == GameManager.Instance.Board)
        {
            GameManager.Instance.Crystals--;
            GameSession.Instance.Scores += Width;
            GameManager.Instance.Board.ActiveMove = true;
        }

        // Spinning stays on from here, so Update keeps cycling frames until the object is gone.
        _spinning = true;
        base.StartGlowing();

        // Moves 200 units down and 1 along -z over 0.7 s, waits 0.5 s, then stops the glow, plays
        // waves at the crystal's center and collects it.
        Sprite.RunTween(new Sequence(new EaseExponentialOut(new PositionBy(new Vector3(0f, -200f, -1f), 0.7f, Space.Self)),
                                          new Delay(0.5f),
                                          new InvokeAction(() =>
                                          {
                                              StopGlowingImmediate();
                                              var size = Sprite.GetBounds().size;
                                              WavesEffect.Invoke(transform.position + Center, 400, gameObject.layer);
                                              Collect();
                                          })));
    }

    private void Collect()
    {
        Puff(true);
        // Only the renderer is hidden, because the GameObject must live until the last shard's
        // callback destroys it.
        GetComponent<MeshRenderer>().enabled = false;

        // Off the game's board no shards are sent and the object is removed at once.
        if (GameManager.Instance == null || Cell.Board != GameManager.Instance.Board)
        {
            Destroy(gameObject);
            return;
        }

        for (int i = 0; i < Width; ++i)
        {
           
            // Copies i so that each closure keeps its own shard index.
            var index = i;
            ParticleHelper eff = Instantiate(Particles.CrystalScore);
            eff.transform.position = transform.position + Center + new Vector3(0f, 0f, -20f);

            

            if (GameManager.Instance != null && GameManager.Instance.Board == Cell.Board)
            {
                SoundManager.Instance.PlaySfx(Audio.CrystalShard);
            }

            // Shards start 0.4 s apart: with Width 3 they leave at 0, 0.4 and 0.8 s, and each
            // raises the score counter by one on landing, matching the Width added to Scores.
            MoneyPuff.FlyTo(eff.Sprite, 
                            UiBar.Instance.ScoresCounter.transform.position + new Vector3(0f, -25f, -5f), 
                            SPAWN_GLOW_TIMER * i,
                            () => 
                            {
                                eff.Sprite.RunTween(new ColorTo(Palette.TransparentWhite, 0.3f, ColorChannels.All));
                                eff.Sprite.RunTween(new Sequence(new Delay(0.1f), new InvokeAction(() => 
                                    {              
                                        eff.System.Stop();
                                        Help.BounceInner(UiBar.Instance.ScoresCounter.transform);
                                        SoundManager.Instance.PlaySfx(Audio.CrystalDrop);
                                        UiBar.Instance.ScoresCounter.Value++;                                        
                                        // The shard with the largest index, which also has the
                                        // longest delay, destroys the crystal.
                                        if (index == Width - 1)
                                            Destroy(gameObject);
                                    })));
                            });
        }

        // Counts once per crystal collected on the game board outside the tutorial.
        if (!Player.Instance.IsTutorial)
            Achievements.GreatStart.Value++;
    }
}
