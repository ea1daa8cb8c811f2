/*
 * Drives the menu and game backdrop: crossfades between two background sprites when the colour
 * scheme changes, recolours the rock meshes from BackgroundColors.Lib, shifts parallax layers with
 * smoothed device tilt, and plays Animator states for the sky, cave and in/out transitions.
 * SetColorsTo either applies everything at once or fades the backdrop and plays an out animation,
 * after which SyncColors recolours the rocks and plays the matching in animation. _activeFirstBack
 * records which of the two sprites the next switch loads into.
 */
using UnityEngine;
using Tween;

public class BackgroundController : MonoBehaviour
{
    public enum SwitchType
    {
        Immediate, MainMenu, InGame
    }

    public enum Type
    {
        Outer, Inner
    }

    /// <summary>
    /// Scheme indices for SetColorsTo: 0 SNOW (the mint-blue row), 1 JUNGLE, 2 DESERT.
    /// </summary>
    public static class Colors
    {
        public const int Mint = 0;
    }

    public SkyController Sky;
    public tk2dSprite Background1;
    public tk2dSprite Background2;
    public Animator Animator;
    public Transform[] ParallaxLayers;
    public PolygonMesh[] Rocks;

    /// <summary>
    /// Row index into BackgroundColors.Lib; column i is the colour of Rocks[i].
    /// </summary>
    private int _activeColorsScheme;
    private float _prevAccel;
    private bool _activeFirstBack = true;
    private SwitchType _activeViewType = SwitchType.MainMenu;

    /// <summary>
    /// True while the sky's star coroutine is running.
    /// </summary>
    public bool IsSkyView => Sky.IsAnimated;

    void Start()
    {
        // Starts on scheme 2 with no animation; since _activeFirstBack begins true, Back2 goes
        // into Background2 and Background1 is made transparent.
        SetColorsTo(2, SwitchType.Immediate);
    }

    void Update()
    {
        // Low-pass filter on tilt, 10% new reading and 90% previous; e.g. previous 0 and tilt 0.5
        // give 0.05, so the layers sit at x = 5.
        float currentAccel = Input.acceleration.x * 0.1f + _prevAccel * 0.9f;
        _prevAccel = currentAccel;

        for (int i = 0; i < ParallaxLayers.Length; i++)
        {
            var localPos = ParallaxLayers[i].transform.localPosition;
            localPos.x = Mathf.Lerp(currentAccel, _prevAccel, 0.5f) * 100;
            ParallaxLayers[i].transform.localPosition = localPos;
        }
    }

    public void SetColorsTo(int idx, SwitchType switchType)
    {
        // Sprites are named "Back" plus the scheme index, e.g. "Back1".
        _activeColorsScheme = Help.Clamp(idx, 0, BackgroundColors.Lib.GetLength(0));

        var prevType = _activeViewType;
        _activeViewType = switchType;

        // Only Background1's opacity ever changes; Background2 shows through whenever Background1
        // is transparent.
        if (switchType == SwitchType.Immediate)
        {
            if (_activeFirstBack)
            {
                Background2.SetSprite("Back" + _activeColorsScheme);
                Background1.color = Palette.TransparentWhite;
                _activeFirstBack = false;
            }
            else
            {
                Background1.SetSprite("Back" + _activeColorsScheme);
                Background1.color = Color.white;
                _activeFirstBack = true;
            }

            ApplyMountainsColors();
        }
        else
        {
            // Same alternation as above but with a half-second fade; the rock colours are left for
            // SyncColors.
            if (_activeFirstBack)
            {
                Background2.SetSprite("Back" + _activeColorsScheme);
                Background1.RunTween(new OpacityTo(0, 0.5f));
                _activeFirstBack = false;
            }
            else
            {
                Background1.SetSprite("Back" + _activeColorsScheme);
                Background1.RunTween(new OpacityTo(1, 0.5f));
                _activeFirstBack = true;
            }

            // Leaving the game view plays the cave exit, any other view the normal exit.
            if (prevType == SwitchType.InGame)
                AnimateCaveOut();
            else
                AnimateOut();
        }
    }

    /// <summary>
    /// Pairs with the animated branch of SetColorsTo and applies the rock colours it deferred; an
    /// Immediate switch leads here to AnimateIn.
    /// </summary>
    public void SyncColors()
    {
        ApplyMountainsColors();

        if (_activeViewType == SwitchType.InGame)
            AnimateCaveIn();
        else
            AnimateIn();
    }

    private void ApplyMountainsColors()
    {
        for (int i = 0; i < Rocks.Length; i++)
            Rocks[i].Color = BackgroundColors.Lib[_activeColorsScheme, i];
    }

    /// <summary>
    /// These editor helpers recolour only the rocks; the background sprites stay as they are.
    /// </summary>
    [ContextMenu("Switch colors to SNOW")]
    public void SwitchColorsToSnow()
    {
        _activeColorsScheme = Colors.Mint;
        ApplyMountainsColors();
    }

    [ContextMenu("Switch colors to JUNGLE")]
    public void SwitchColorsToJungle()
    {
        _activeColorsScheme = 1;
        ApplyMountainsColors();
    }

    [ContextMenu("Switch colors to DESERT")]
    public void SwitchColorsToDesert()
    {
        _activeColorsScheme = 2;
        ApplyMountainsColors();
    }

    /// <summary>
    /// The sky view hides the credits counter, while both cave views show it.
    /// </summary>
    [ContextMenu("Switch to SKY view")]
    public void SwitchToSkyView()
    {
        UiBar.Instance.HideCredits();
        Animator.Play("ToTheSky");
    }

    [ContextMenu("Switch to CAVE view")]
    public void SwitchToCaveView()
    {
        UiBar.Instance.ShowCredits();
        Animator.Play("ToTheCave");
    }

    public void AnimateCaveIn()
    {
        UiBar.Instance.ShowCredits();
        Animator.Play("AnimationCaveIn");
    }

    public void AnimateCaveOut()
    {
        Animator.Play("AnimationCaveOut");
    }

    public void AnimateIn()
    {
        Animator.Play("AnimationIn");
    }

    public void AnimateOut()
    {
        Animator.Play("AnimationOut");
    }
}
