/*
 * Animates a row of dots that slide from left to right across Width. Each dot fades in and turns
 * during the first half of its curve value, then fades out and turns the rest of the way during
 * the second half. Start places every dot at the left edge, invisible and unrotated. Update then
 * releases one dot every Delay seconds, and each released dot loops on its own AnimationTime
 * timer.
 */
using UnityEngine;
using System.Collections.Generic;

public class ButtonWaiter : MonoBehaviour 
{
    public List<tk2dSprite> Dots;

    public AnimationCurve Curve;

    public float Delay;

    public float Width;

    public float AnimationTime;
    public float Rotation;
    float[] _timers;
    float _halfWidth;
    int _releasedCount;
    float _delay;

	void Start()
	{
	    _releasedCount = 0;
        _delay = 0;
        _halfWidth = Width * 0.5f;
        _timers = new float[Dots.Count];
        for (int i = 0; i < Dots.Count; i++)
        {
            Dots[i].transform.localPosition = new Vector3(-_halfWidth, 0, 0);
            Dots[i].transform.localRotation = Quaternion.identity;
            Dots[i].color = Help.SetOpacity(Dots[i].color, 0);
        }
	}

    public int Layer
    {
        get
        {
            return gameObject.layer;
        }
        set
        {
            gameObject.layer = value;
            for (int i = 0; i < Dots.Count; i++)
            {
                Dots[i].gameObject.layer = value;
            }
        }
    }

	void Update()
	{
	    if (_releasedCount < Dots.Count)
	    {
	        _delay -= Time.deltaTime;
	        // Because _delay starts at 0, the first dot is released on the first frame. Adding
	        // Delay, rather than resetting to it, keeps the spacing steady when a frame
	        // overshoots.
	        if (_delay <= 0)
	        {
	            _delay += Delay;
	            _releasedCount += 1;
	        }
	    }
        for (int i = 0; i < _releasedCount; i++)
	    {
	        _timers[i] += Time.deltaTime;
	        var pos = Curve.Evaluate(_timers[i] / AnimationTime);
            Dots[i].transform.localPosition = new Vector3(Mathf.Lerp(-_halfWidth, _halfWidth, pos), 0, 0);
            // A curve value of 0.25 gives opacity 0.5 and a quarter of Rotation. A value of 0.75
            // gives opacity 0.5 again, now fading out, at three quarters of Rotation.
            if (pos <= 0.5f)
            {
                if (Rotation != 0) Dots[i].transform.localRotation = Quaternion.Euler(0, 0, Mathf.Lerp(0, Rotation * 0.5f, pos * 2));
                Dots[i].color = Help.SetOpacity(Dots[i].color, Mathf.Lerp(0, 1, pos * 2));
            }
            else
            {
                if (Rotation != 0) Dots[i].transform.localRotation = Quaternion.Euler(0, 0, Mathf.Lerp(Rotation * 0.5f, Rotation, (pos - 0.5f) * 2));
                Dots[i].color = Help.SetOpacity(Dots[i].color, Mathf.Lerp(1, 0, (pos - 0.5f) * 2));
            }
            while (_timers[i] >= AnimationTime) _timers[i] -= AnimationTime;
	    }
	}
}
