/*
 * Makes background stars twinkle. A coroutine moves one random idle star per second into
 * AnimatedStars; Update raises its alpha to 1 at BlinkSpeed per second, lowers it back to
 * BaseTransparent and returns it to IdleStars. _animateForward runs parallel to AnimatedStars with
 * one direction flag per star, so both lists are added to and removed from together.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SkyController : MonoBehaviour
{
    public List<tk2dSprite> IdleStars;
    public List<tk2dSprite> AnimatedStars;
    public float BaseTransparent = 0.3f;
    public float BlinkSpeed = 0.1f;
    private List<bool> _animateForward;
    private Coroutine _starsInvoker;

    public bool IsAnimated => _starsInvoker != null;

    void Start()
    {
        _animateForward = new List<bool>();
        RunAnimation();
    }

    void Update()
    {
        // While stopped, twinkling stars freeze at their current alpha.
        if (_starsInvoker == null)
            return;

        for (int i = 0; i < AnimatedStars.Count; i++)
        {
            if (_animateForward[i])
            {
                var alpha = AnimatedStars[i].color.a;
                if (alpha >= 1f)
                    _animateForward[i] = false;
                else
                {
                    var col = AnimatedStars[i].color;
                    // E.g. BlinkSpeed 0.1 raises alpha by 0.1 per second, so going from 0.3 to 1
                    // takes 7 seconds.
                    col.a = (alpha += (BlinkSpeed * Time.deltaTime));
                    AnimatedStars[i].color = col;
                }
            }
            else
            {
                var alpha = AnimatedStars[i].color.a;
                var col = AnimatedStars[i].color;
                col.a = (alpha -= (BlinkSpeed * Time.deltaTime));

                // Clamped so the star rests exactly at the base alpha.
                var reachedBase = alpha <= BaseTransparent;
                if (reachedBase)
                    col.a = BaseTransparent;

                AnimatedStars[i].color = col;

                if (reachedBase)
                {
                    var star = AnimatedStars[i];
                    AnimatedStars.RemoveAt(i);
                    _animateForward.RemoveAt(i);
                    IdleStars.Add(star);
                    // Steps back so the star that moved into slot i is not skipped.
                    i--;
                }
            }
        }
    }

    public void RunAnimation()
    {
        // Keeps a second coroutine from starting.
        if (_starsInvoker == null)
            _starsInvoker = StartCoroutine(StarsAnimator());
    }

    public void StopAnimation()
    {
        if (_starsInvoker != null)
        {
            StopCoroutine(_starsInvoker);
            _starsInvoker = null;
        }
    }

    private IEnumerator StarsAnimator()
    {
        while (true)
        {
            yield return new WaitForSeconds(1.0f);

            // With no idle stars it just waits another second.
            if (IdleStars.Count == 0)
                continue;

            int idx = Help.Random.Next(IdleStars.Count);
            var star = IdleStars[idx];
            // Move from idle to animated stars
            IdleStars.RemoveAt(idx);
            AnimatedStars.Add(star);
            _animateForward.Add(true);
        }
    }

    /// <summary>
    /// Used in editor to fill IdleStars list from child sprites.
    /// </summary>
    [ContextMenu("Fill Stars from childs")]
    private void FillFromChilds()
    {
        // Every child sprite is set to the base alpha so it starts dim.
        IdleStars.Clear();
        IdleStars = new List<tk2dSprite>(GetComponentsInChildren<tk2dSprite>());

        for (int i = 0; i < IdleStars.Count; i++)
        {
            var col = IdleStars[i].color;
            col.a = BaseTransparent;
            IdleStars[i].color = col;
        }
    }
}
