/*
 * A flying bonus ship that pays credits when tapped and changes colour with a multiplier from 1 to
 * 5. Each tap pays the multiplier's credit bonus, tripled with PigBought. At multipliers 1 to 3
 * the ship leaves after 5 taps. At 4 or 5 it stops after 3 taps and opens a boosters or gold
 * dialog, then leaves once the dialog closes. FlyAway sets _used, which makes Update speed the
 * flight controller up, and Update destroys the ship once it is 500 units past either screen edge.
 * A coroutine cycles one highlighted light, and players who haven't passed the tutorial get a
 * repeating "TAP!" hint once the ship comes near.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TouchScript.Gestures;
using UnityEngine;

using GameAnalyticsSDK;

public class Ufo : MonoBehaviour
{
    [Header("Objects")]
    public ParticleSystem Particle;
    public tk2dSprite Glass;
    public tk2dSprite GlassReflection;
    public List<tk2dSprite> Lights;
    public List<tk2dSprite> Rays;

    [Header("Interactions")]
    public TapGesture Tap;
    public FlightController FlightController;
    public Animator Animator;

    [Header("Colors")]
    [SerializeField]
    private Color _baseColor;
    [SerializeField]
    private Color _lightColor;

    AudioSource _audioSource;

    /// <summary>
    /// Starts at 1, so UFO_BONUSES[Multiplier - 1] is in range even before the setter runs.
    /// </summary>
    int _multiplier = 1;
    int _activeLight = 0;
    int _tapCount = 0;

    /// <summary>
    /// Set by FlyAway; it blocks further taps and starts the accelerating exit in Update.
    /// </summary>
    bool _used = false;

    bool _tutorialActive = false;

    public int Multiplier
    {
        get { return _multiplier; }
        set
        {
            // Clamped to 1..5, so 0 becomes 1 and 9 becomes 5. Emission is 1 + multiplier
            // particles per second (4 at multiplier 3), and the switch picks the matching colour
            // pair.
            _multiplier = Mathf.Clamp(value, 1, 5);
            var emitter = Particle.emission;
            emitter.rateOverTime = 1 + _multiplier;

            switch (_multiplier)
            {
                case 1:
                    BaseColor = Palette.Green;
                    LightColor = Palette.GreenLight;
                    break;
                case 2:
                    BaseColor = Palette.Blue;
                    LightColor = Palette.BlueLight;
                    break;
                case 3:
                    BaseColor = Palette.Red;
                    LightColor = Palette.RedLight;
                    break;
                case 4:
                    BaseColor = Palette.Purple;
                    LightColor = Palette.PurpleLight;
                    break;
                case 5:
                    BaseColor = Palette.Yellow;
                    LightColor = Palette.YellowLight;
                    break;
            }
        }
    }

    public Color BaseColor
    {
        get { return _baseColor; }
        set
        {
            _baseColor = value;
            Glass.color = _baseColor;
            if (Lights != null)
            {
                for (int i = 0; i < Lights.Count; i++)
                {
                    Lights[i].color = _baseColor;
                }
            }
            if (Rays != null)
            {
                // value is a struct copy, so lowering its alpha to 0.75 affects only the rays;
                // _baseColor and the lights keep full alpha.
                value.a = 0.75f;
                for (int i = 0; i < Rays.Count; i++)
                {
                    Rays[i].color = value;
                }
            }
        }
    }

    public Color LightColor
    {
        get { return _lightColor; }
        set
        {
            _lightColor = value;
            GlassReflection.color = _lightColor;
        }
    }

    private void Awake()
    {
        _audioSource = gameObject.GetComponent<AudioSource>();
    }

    void Start()
    {
        StartCoroutine(AnimateLights());
        Tap.Tapped += OnTap;
    }

    void Update()
    {
        if (_audioSource != null)
        {
            // Re-checked every frame so the ship's sound follows the SFX setting.
            _audioSource.mute = !Player.Instance.SfxEnabled;
        }

        if (_used)
        {
            // On the first used frame the speed is set to 60, negated unless FlightBack. After
            // that it is multiplied by 1 + 8·deltaTime each frame, about ×1.13 at 60 fps,
            // compounding until the ship leaves.
            if (FlightController.Speed == 0)
            {
                FlightController.Speed = 60f;
                if (!FlightController.FlightBack) FlightController.Speed *= -1;
            }
            FlightController.Speed *= 1 + Time.deltaTime * 8f;
        }

        if (GameManager.Instance == null)
        {
            return;
        }

        if (!Player.Instance.UfoTutorialPassed && !_tutorialActive)
        {
            // Once local x drops below 200, the tutorial stops the flight and shows "TAP!" every
            // second; _tutorialActive keeps this from starting twice, and FlyAway's StopAllTweens
            // ends it.
            if (transform.localPosition.x < 200 && !_tutorialActive)
            {
                _tutorialActive = true;
                FlightController.Stop();
                transform.RunTween(new Tween.RepeatForever(
                    new Tween.Sequence(new Tween.Delay(1f),
                    new Tween.InvokeAction(ShowTapHint)
                )));
            }
        }

        // Destroys the ship once its local x is more than 500 beyond half the screen width on
        // either side; with a width of 640 that is x ≥ 820 or x ≤ -820.
        if (transform.localPosition.x >= GameManager.Instance.ScreenRect.width * 0.5f + 500f ||
            transform.localPosition.x <= GameManager.Instance.ScreenRect.width * -0.5f - 500f)
        {
            Destroy(gameObject);
        }
    }

    private void OnTap(object sender, EventArgs e)
    {
        // Five taps is a hard cap, and taps after FlyAway are ignored.
        if (_tapCount >= 5 || _used) return;

        Animator.Play("Bounce");

        _tapCount++;

        // Multiplier 1 reads UFO_BONUSES[0]; PigBought triples the amount.
        var coinsReward = Const.UFO_BONUSES[Multiplier - 1];
        if (Player.Instance.PigBought) coinsReward *= 3;

        GetCredits(coinsReward);
        GameAnalytics.NewDesignEvent("CreditzEarned:UFO", coinsReward);

        // Multipliers 1 to 3 finish on the fifth tap, 4 and 5 on the third; the finishing tap
        // skips the tap sound.
        if (_tapCount >= (_multiplier <= 3 ? 5 : 3))
        {
            if (_multiplier <= 3)
            {
                FlyAway(true);
            }
            else if (_multiplier == 4)
            {
                FlightController.Stop();
                // Whatever result the dialog returns, the ship leaves afterwards; only "POSITIVE"
                // grants the booster bundle.
                Hive.DialogManager.Instance.OpenDialog(new Hive.DialogIntention<Hive.AnimationInTransition, Hive.AnimationOutTransition>(
                    "BoostersBonusDialog",
                    null,
                    (dialog, res) =>
                    {
                        if (res == "POSITIVE")
                        {
                            GetBoosters();
                        }

                        FlyAway(true);
                    },
                    "CANCELED"
                ));
            }
            else
            {
                FlightController.Stop();
                Hive.DialogManager.Instance.OpenDialog(new Hive.DialogIntention<Hive.AnimationInTransition, Hive.AnimationOutTransition>(
                    "GoldBonusDialog",
                    null,
                    (dialog, res) =>
                    {
                        if (res == "POSITIVE")
                        {
                            // A positive gold result pays UFO_VIDEO_REWARD instead of the tap
                            // bonus, also tripled with PigBought, and shows a floating label on
                            // the side facing the screen centre.
                            coinsReward = Const.UFO_VIDEO_REWARD;
                            if (Player.Instance.PigBought) coinsReward *= 3;
                            Help.FlyAway("+" + coinsReward, Fonts.Bold, 50, Palette.Yellow, Help.Translate(transform.position, transform.localPosition.x > 0 ? -130 : 130, -120f, -5f), 40f);
                            GetCredits(coinsReward);

                            GameAnalytics.NewDesignEvent("RewardedVideo:Creditz", 1f);
                            GameAnalytics.NewDesignEvent("CreditzEarned:RewardedVideo", coinsReward);
                        }

                        FlyAway(true);
                    },
                    "CANCELED"
                ));
            }
        }
        else
        {
            SoundManager.Instance.PlaySfx(Audio.UfoTap);
        }
    }

    public void FlyAway(bool inner = false)
    {
        // inner is true for the ship's own exits, which count toward UfoCollected; every call also
        // marks the tutorial passed and stops the hint tween.
        _used = true;
        SoundManager.Instance.PlaySfx(Audio.UfoGone);
        if (inner) Player.Instance.UfoCollected++;
        transform.StopAllTweens();
        Player.Instance.UfoTutorialPassed = true;
    }

    void GetCredits(int value)
    {
        // Credits are added only when the coin animation completes.
        GoodiesPuff.Invoke(
            gameObject == null ? new Vector3(320, 1100, -10) : transform.position,
            UiBar.Instance.CreditsCounter.transform,
            value,
            () => UiBar.Instance.CollectCreditEffect(),
            Materials.Coin,
            spriteSize: 64f,
            markerSize: new Vector2(250f, 20f),
            onComplete: () => Player.Instance.Credits += value,
            pullStrength: 40f);
    }

    void GetBoosters()
    {
        // Hands out UFO_BOOSTER_REWARD boosters one at a time to random types among the four; for
        // example, 5 could split as 2, 0, 3, 0.
        var count = Const.UFO_BOOSTER_REWARD;

        var boosters = new int[4];
        
        for (int i = 0; i < count; i++)
        {
            boosters[Help.Random.Next(boosters.Length)]++;
        }

        // Without a GameManager there are no booster views to fly to, so the counts are added
        // directly.
        if (GameManager.Instance == null)
        {
            for (int i = 0; i < boosters.Length; i++)
            {
                Booster.Add(boosters[i], (BoosterType)i);
            }
            return;
        }

        for (int i = 0; i < boosters.Length; i++)
        {
            // Copied per iteration so each closure reads its own booster count.
            int index = i;
            if (boosters[index] == 0) continue;

            BoosterView booster = null;
            BoosterType type = (BoosterType)index;
            // Any type other than the three named ones flies to the shuffle booster view.
            switch (type)
            {
                case BoosterType.DestroyObject:
                    booster = GameManager.Instance.BoosterDestroy;
                    break;
                case BoosterType.PlusLevel:
                    booster = GameManager.Instance.BoosterPlus;
                    break;
                case BoosterType.UpDiceToMaxLevel:
                    booster = GameManager.Instance.BoosterMax;
                    break;
                default:
                    booster = GameManager.Instance.BoosterShuffle;
                    break;
            }

            GoodiesPuff.Invoke(
                gameObject == null ? new Vector3(320, 1100, -10) : transform.position,
                booster.transform,
                boosters[index],
                () =>
                {
                    Help.BounceInner(booster.transform);
                    SoundManager.Instance.PlaySfx(Audio.BoosterFly);
                },
                Materials.Booster(type),
                80f,
                new Vector2(250f, 20f),
                () => Booster.Add(boosters[index], type),
                60f);

            GameAnalytics.NewDesignEvent(string.Format("Booster:{0}:Get:FromVideo", type), boosters[index]);
        }

        GameAnalytics.NewDesignEvent("RewardedVideo:Boosters", 1f);
    }

    private void OnValidate()
    {
        // Reassigning through the setters recolours the sprites when values are edited in the
        // inspector.
        BaseColor = _baseColor;
        LightColor = _lightColor;
    }

    IEnumerator AnimateLights()
    {
        // With Lights null the coroutine ends at once; otherwise it loops until the object is
        // destroyed, advancing the highlighted light every 0.5 seconds and wrapping to the first.
        if (Lights != null)
        {
            while (true)
            {
                for (var i = 0; i < Lights.Count; i++)
                {
                    // Only the active index gets the light colour, so each step repaints every
                    // light and overrides any colour BaseColor just set on them.
                    Lights[i].color = (i == _activeLight ? _lightColor : _baseColor);
                }

                _activeLight++;
                if (_activeLight >= Lights.Count) _activeLight = 0;
                yield return new WaitForSeconds(0.5f);
            }
        }
    }

    private void ShowTapHint()
    {
        // The hint appears at a random offset around the ship, from -150 up to 150 horizontally
        // and -150 up to 50 vertically.
        Help.FlyAway("TAP!", Fonts.Bold, 50, LightColor, Help.Translate(transform.position, Help.Random.Next(-150, 150), Help.Random.Next(-150, 50), -10f), 50f);
    }
}
