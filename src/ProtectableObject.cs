/*
 * A board object that can carry an ice or moss protection layer, which stops it falling and
 * absorbs one destruction. SetProtection attaches or removes the layer, swaps the object's sprite
 * between its clear and iced names, and plays particles and sound. When a double layer is removed,
 * it is replaced by a single one. Destroy on a protected object strips a layer and returns false
 * instead of destroying the object. Serialize appends the protection type, or -1 when there is
 * none.
 */
using System.IO;
using UnityEngine;

[AddComponentMenu("Double Dice/Objects/Standard Protectable")]
public class ProtectableObject : FieldObject
{
    protected Protection _protection;

    public override int Properties => 1;

    /// <summary>
    /// A protected object stays in place; FallDown below refuses too while protected.
    /// </summary>
    public override bool PreventFalling => Protection != null;

    public virtual Protection Protection => _protection;

    protected virtual string ClearSprite => "Dice" + Level;

    protected virtual string IcedSprite => string.Format("Dice{0}Iced", Level);

    public void SetProtection(Protection value, bool animate = true)
    {
        // Passing null to an object with no protection does nothing.
        if (value == null)
        {
            if (_protection != null)
            {
                if (animate)
                {
                    var particles = Instantiate(Particles.BreakTheIce);
                    // The particles are placed at the object but not parented to it, so they
                    // outlive the protection destroyed below.
                    particles.transform.position = transform.position + new Vector3(0f, 10f, -10f);
                    particles.transform.localScale = Vector3.one;

                    // Moss recolours the break particles with the moss palette and plays a leaf
                    // sound; other types play the ice-breaking sound.
                    if (_protection.Type == Protection.Types.Moss || _protection.Type == Protection.Types.DoubleMoss)
                    {
                        // Particle system modules and colour ranges are structs, so the colour is
                        // read, changed and assigned back to take effect.
                        var main = particles.main;
                        var color = main.startColor;
                        color.colorMin = Palette.MossColor1;
                        color.colorMax = Palette.MossColor2;
                        main.startColor = color;

                        SoundManager.Instance.PlaySfx(Audio.LeafsDestroy);
                    }
                    else
                    {
                        SoundManager.Instance.PlaySfx(Audio.BreakIce);
                    }
                }

                // The type is captured before the protection is destroyed, so the downgrade below
                // can still be decided.
                var doubleIce = _protection.Type == Protection.Types.DoubleIce;
                var doubleMoss = _protection.Type == Protection.Types.DoubleMoss;
                Destroy(_protection.gameObject);
                _protection = null;

                Sprite.SetSprite(ClearSprite);
                State = State.Falling;

                // Double layers come off in steps: DoubleIce becomes a new Ice and DoubleMoss a
                // new Moss, added without animation, so a double layer takes two Destroy calls to
                // clear.
                if (doubleIce)
                {
                    SetProtection(Instantiate(Objects.Ice), false);
                }
                else if (doubleMoss)
                {
                    SetProtection(Instantiate(Objects.Moss), false);
                }
            }
        }
        else
        {
            if (_protection != null) Destroy(_protection);

            _protection = value;

            Sprite.SetSprite(IcedSprite);
            // The new layer is parented to the object, scaled to one and placed slightly in front
            // on z, so it draws over the object's sprite.
            _protection.transform.parent = transform;
            _protection.transform.localScale = Vector3.one; 
            _protection.transform.localPosition = new Vector3(0, 0, -0.01f);

            if (animate)
            {
                // The fade-in runs only when a GameManager exists; the particles below play either
                // way.
                if (GameManager.Instance != null)
                {
                    _protection.Sprite.color = Palette.TransparentWhite;
                    _protection.Sprite.RunTween(new Tween.ColorTo(Color.white, 1.2f, Tween.ColorChannels.Alpha));
                }

                var particles = Instantiate(Particles.ShatteredIce);
                particles.transform.parent = _protection.transform;
                particles.transform.localPosition = new Vector3(0f, 10f, -10f);
                particles.transform.localScale = Vector3.one;

                // Moss gets the same moss palette recolouring on its arrival particles as on its
                // break particles.
                if (_protection.Type == Protection.Types.Moss || _protection.Type == Protection.Types.DoubleMoss)
                {
                    var main = particles.main;
                    var color = main.startColor;
                    color.colorMin = Palette.MossColor1;
                    color.colorMax = Palette.MossColor2; 
                    main.startColor = color;
                }

            }
        }
    }

    public override Color Color
    {
        get => base.Color;
        set
        {
            base.Color = value;
            // Tinting the object also tints its protection, so the two stay matched.
            if (Protection != null) Protection.Sprite.color = value;
        }
    }

    protected override bool FallDown(BaseBoard board)
    {
        // Short-circuiting keeps the base fall logic from running at all while the object is
        // protected.
        return Protection == null && base.FallDown(board);
    }

    public override bool Destroy()
    {
        // Unprotected objects use the base destruction and return its result.
        if (Protection == null) return base.Destroy();

        StopGlowing();

        if (GameManager.Instance != null && Protection != null)
        {
            if (Protection.Type == Protection.Types.Moss || Protection.Type == Protection.Types.DoubleMoss)
            {
                // Breaking moss clears SpreadMoss on the active board's ProtectionManager.
                GameManager.Instance.Board.ProtectionManager.SpreadMoss = false;
            }
        }
        
        SetProtection(null);

        // False tells the caller that the object survived and only a layer was removed.
        return false;
    }

    public override void Serialize(BinaryWriter writer)
    {
        base.Serialize(writer);

        // -1 means no protection; otherwise the Types enum value is stored, so reordering Types
        // changes what saved values mean.
        if (_protection == null) writer.Write(-1);
        else writer.Write((int)Protection.Type);
    }
}
