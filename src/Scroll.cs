using UnityEngine;
using TouchScript.Gestures;

[RequireComponent(typeof(RectTransform))]
[RequireComponent(typeof(TransformGesture))]
public class Scroll : MonoBehaviour
{
    /// <summary>
    /// Bit mask: XY is X | Y, so each axis is tested with (ActiveAxis &amp; axis) == axis, and X or
    /// Y alone turns the other axis off.
    /// </summary>
    public enum Axis : byte
    {
        X = 0x01,
        Y = 0x02,
        XY = 0x03
    }

    /// <summary>
    /// Active axis mask.
    /// </summary>
    public Axis ActiveAxis = Axis.XY;

    /// <summary>
    /// Visible "out of bounds" zone.
    /// </summary>
    [Tooltip("Visible \"out of bounds\" zone.")]
    public float ElasticZone = 0f;

    /// <summary>
    /// Zone available for scrolling.
    /// </summary>
    [Tooltip("Zone available for scrolling.")]
    public Rect Borders = new Rect(0f,0f,0f,0f);

    
    /// <summary>
    /// Inertia time after gesture release.
    /// </summary>
    [Tooltip("Inertia time after gesture release.")]
    public float InertiaTime = .5f;

    /// <summary>
    /// Duration of edge bounce effect.
    /// </summary>
    [Tooltip("Duration of edge bounce effect.")]
    public float BounceTime = .5f;

    /// <summary>
    /// The power of "out of bound" drag resistance.
    /// </summary>
    [SerializeField]
    [Range(1f, 10f)]
    [Tooltip("The power of \"out of bound\" drag resistance.")]
    private float _elasticDrag = 3f;
    public float ElasticDrag
    {
        get { return _elasticDrag; }
        set 
        { 
            // Uses the same limits as the Range attribute, so values set from code obey the
            // inspector range.
            _elasticDrag = Help.Clamp(value, 1f, 10f);
        }
    }

    private RectTransform _transform;
    /// <summary>
    /// Gotta have a gesture component since it's a scrollable window.
    /// </summary>
    private TransformGesture _gesture;

    /// <summary>
    /// Object transform position where gesture was started.
    /// </summary>
    private Vector2 _startedPosition = Vector2.zero;
    /// <summary>
    /// Point under touch where gesture started.
    /// </summary>
    private Vector2 _offsetAbsolute = Vector2.zero;
    /// <summary>
    /// Touch drag speed.
    /// </summary>
    private Vector2 _offsetRelative = Vector2.zero;
    /// <summary>
    /// Gotta remember last position to achieve speed info.
    /// </summary>
    private Vector2 _prevPoint;
    /// <summary>
    /// Denotes if the object is under inertia speed or should it stay put.
    /// </summary>
    private bool _underInertia = false;

    /// <summary>
    /// During inertia, remembers how long the object is moving.
    /// </summary>
    private float _inertiaTime;
    /// <summary>
    /// When the object bounces off the edge, remembers how long it was bouncing off.
    /// </summary>
    private Vector2 _bounceTime;

    /// <summary>
    /// A point on a screen where gesture was started.
    /// </summary>
    private Vector2 _startedPoint;
    /// <summary>
    /// Current point under the gesture.
    /// </summary>
    private Vector2 _currentPoint;

    public event BorderReachedHandler OnBorderReached;

    /// <summary>
    /// Gets the screen dimentions.
    /// </summary>
    /// <value>The <see cref="UnityEngine.Vector2"/> screen size.</value>
    public Vector2 ScreenSize
    {
        // After Awake stretches the panel over its parent with zero offsets, this equals the
        // parent's rect size.
        get { return _transform.rect.size; }
    }

    protected virtual void Awake()
    {
        _gesture = GetComponent<TransformGesture>();
        // Translation only, so pinch or twist on the gesture never scales or rotates the panel.
        _gesture.Type = TouchScript.Gestures.Base.TransformGestureBase.TransformType.Translation;
        _transform = GetComponent<RectTransform>();

        // cosmetically correct scaling
        _transform.anchorMin = new Vector2(0f, 0f);
        // Full-stretch anchors with a centred pivot put localPosition 0 at the parent's centre,
        // which is what the border limits are measured from.
        _transform.anchorMax = new Vector2(1f, 1f);
        _transform.pivot = new Vector2(.5f, .5f);
        _transform.offsetMin = new Vector2(0f, 0f);
        _transform.offsetMax = new Vector2(0f, 0f);
    }

    /// <summary>
    /// Hook on Transform Gesture events here.
    /// </summary>
    protected virtual void Start()
    {
        _gesture.StateChanged += Scrolled;
    }

    /// <summary>
    /// Every frame checks if scroll is in inertia mode.
    /// </summary>
    protected virtual void Update()
    {
        if (!_underInertia) return;
        
        // if the object is still under inertia, or if it's bouncing off the borders
        // slow movement and lead it to zero to stop.
        if (_inertiaTime <= InertiaTime
            || (_bounceTime.y != 0f && _bounceTime.y <= BounceTime)
            || (_bounceTime.x != 0f && _bounceTime.x <= BounceTime))
        {
            if ((ActiveAxis & Axis.Y) == Axis.Y)
            {
                // before correction
                if (_bounceTime.y == 0f)
                {
                    _offsetAbsolute.y += _offsetRelative.y;
                    // upper border
                    if (_startedPosition.y + _offsetAbsolute.y > (Borders.height - ScreenSize.y) * 0.5f - Borders.y)
                    {
                        CorrectEdgeInertia(true, true);
                    }
                    // lower border
                    else if (_startedPosition.y + _offsetAbsolute.y < (Borders.height - ScreenSize.y) * -0.5f - Borders.y)
                    {
                        CorrectEdgeInertia(true, false);
                    }

                    // The lerp factor grows with elapsed inertia time, so the fling speed decays
                    // faster each frame; halfway through InertiaTime the speed halves that frame.
                    // Mathf.Lerp clamps the factor, so the speed reaches zero once InertiaTime has
                    // passed.
                    _offsetRelative.y = Mathf.Lerp(_offsetRelative.y, 0f, _inertiaTime/ InertiaTime);
                }
                // correcting
                if (_bounceTime.y != 0f)
                {
                    // While bouncing, _offsetRelative holds the overshoot stored by
                    // CorrectEdgeInertia, and the offset eases from it to zero. Example: overshoot
                    // 20 and BounceTime .5 give an offset of 10 at bounce time .25.
                    _offsetAbsolute.y = Mathf.Lerp(_offsetRelative.y, 0f, _bounceTime.y / BounceTime);
                    // Bounce time starts at a tiny nonzero value, so a nonzero value marks a
                    // bounce in progress on this axis.
                    _bounceTime.y += Time.smoothDeltaTime;
                }
            }

            if ((ActiveAxis & Axis.X) == Axis.X)
            {
                // before correction
                if (_bounceTime.x == 0f)
                {
                    _offsetAbsolute.x += _offsetRelative.x;
                    // right border
                    if (_startedPosition.x + _offsetAbsolute.x > (Borders.width - ScreenSize.x) * 0.5f - Borders.x)
                    {
                        CorrectEdgeInertia(false, true);
                    }
                    // left border
                    else if (_startedPosition.x + _offsetAbsolute.x < (Borders.width - ScreenSize.x) * -0.5f - Borders.x)
                    {
                        CorrectEdgeInertia(false, false);
                    }

                    _offsetRelative.x = Mathf.Lerp(_offsetRelative.x, 0f, _inertiaTime / InertiaTime);
                }
                // correcting
                if (_bounceTime.x != 0f)
                {
                    _offsetAbsolute.x = Mathf.Lerp(_offsetRelative.x, 0f, _bounceTime.x / BounceTime);
                    _bounceTime.x += Time.smoothDeltaTime;
                }
            }

            _transform.localPosition = _startedPosition + _offsetAbsolute;
            _inertiaTime += Time.smoothDeltaTime;
        }
        else
        {

            // reset settings at the end of inertia reset period
            _underInertia = false;
            // Cleared so the next release starts its decay and bounce checks from zero.
            _inertiaTime = 0f;
            _bounceTime = Vector2.zero;
        }
    }

    /// <summary>
    /// Common handler for the transform gesture.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void Scrolled(object sender, GestureStateChangeEventArgs e)
    {

        switch (_gesture.State)
        {
            case Gesture.GestureState.Began:
                // Touch points are kept in world space, while positions are local; the drag offset
                // is their difference.
                _startedPoint = Game.Instance.WorldCamera.ScreenToWorldPoint(_gesture.ScreenPosition);
                _startedPosition = _transform.localPosition;

                // force single axis
                if ((ActiveAxis & Axis.X) != Axis.X)
                    _startedPoint.x = 0f;
                else if ((ActiveAxis & Axis.Y) != Axis.Y)
                    _startedPoint.y = 0f;
                // The first movement's speed is measured from the touch start.
                _currentPoint = _startedPoint;

                // A new touch stops any glide or bounce, so the drag continues from where the
                // panel is now.
                _underInertia = false;
                _inertiaTime = 0f;
                _bounceTime = Vector2.zero;
                break;
            case Gesture.GestureState.Changed:

                // The point from the previous frame is kept so that the last frame's movement can
                // become the fling speed on release.
                _prevPoint = _currentPoint;
                _currentPoint = Game.Instance.WorldCamera.ScreenToWorldPoint(_gesture.ScreenPosition);

                // force single axis
                if ((ActiveAxis & Axis.X) != Axis.X)
                    _currentPoint.x = 0f;
                else if ((ActiveAxis & Axis.Y) != Axis.Y)
                    _currentPoint.y = 0f;

                // Measured from the touch start rather than per frame, so the panel stays at the
                // same spot under the finger.
                _offsetAbsolute = _currentPoint - _startedPoint;
                CheckBorders();

                _transform.localPosition = _startedPosition + _offsetAbsolute;
                break;
            case Gesture.GestureState.Ended:
                // Speed is in units per frame, not per second, because Update adds it once per
                // frame.
                _offsetRelative = _currentPoint - _prevPoint;
                _startedPoint = Vector2.zero;
                _underInertia = true;
                break;
            case Gesture.GestureState.Cancelled:
            case Gesture.GestureState.Failed:
            // Cancelled and failed gestures leave the panel where it is, with no glide.
            default:

                break;
        }
    }

    /// <summary>
    /// Got to tell to the screen that the end is upon.
    /// </summary>
    private void CheckBorders()
    {

        // Allowed range per axis is ±(Borders size − panel size)/2 − Borders position. Example:
        // Borders.height 1000, Borders.y 0 and panel height 600 allow y from −200 to 200.
        if ((ActiveAxis & Axis.Y) == Axis.Y)
        {
            // upper border
            if (_startedPosition.y + _offsetAbsolute.y > (Borders.height - ScreenSize.y) * 0.5f - Borders.y)
            {
                CorrectEdgeManual(true, true);
            }
            // lower border
            else if (_startedPosition.y + _offsetAbsolute.y < (Borders.height - ScreenSize.y) * -0.5f - Borders.y)
            {
                CorrectEdgeManual(true, false);
            }
        }

        if ((ActiveAxis & Axis.X) == Axis.X)
        {
            // right border x > 0
            if (_startedPosition.x + _offsetAbsolute.x > (Borders.width - ScreenSize.x) * 0.5f - Borders.x)
            {
                CorrectEdgeManual(false, true);
            }
            // left border x < 0
            else if (_startedPosition.x + _offsetAbsolute.x < (Borders.width - ScreenSize.x) * -0.5f - Borders.x)
            {
                CorrectEdgeManual(false, false);
            }
        }
    }

    /// <summary>
    /// Corrects manual dragging edge.
    /// </summary>
    /// <param name="vertical"></param>
    /// <param name="maxEdge"></param>
    private void CorrectEdgeManual(bool vertical, bool maxEdge)
    {
        // measured segement of border-out of bound
        float segment = vertical 
            ? ((Borders.height - ScreenSize.y) * (maxEdge ? 0.5f : -0.5f) - Borders.y - _startedPosition.y) 
            : ((Borders.width - ScreenSize.x) * (maxEdge ? 0.5f : -0.5f) - Borders.x - _startedPosition.x);
        // Segment is the offset at which the crossed border is reached, so offset − segment is the
        // overshoot.
        float offset = vertical ? _offsetAbsolute.y : _offsetAbsolute.x;

        // backStarted moves the anchor for the rest of the drag; backOffset only bends this
        // frame's offset, which the next touch update recomputes.
        float backOffset = 0f, backStarted = 0f;
        // elastic zone is 0, just put it on the border
        if (ElasticZone == 0f)
        {
            // With no elastic zone the anchor shifts so the panel sits exactly on the border, and
            // dragging back moves it off at once.
            backStarted = segment - offset;
        }
        // elastic is out of max value, underline over-pull, and move default vector
        else if (((maxEdge && offset > segment + ElasticZone * _elasticDrag) ||
            (!maxEdge && offset < segment - ElasticZone * _elasticDrag)))
        {
            // Past a pull of ElasticZone × _elasticDrag the anchor is re-set and the offset
            // reduced, which holds the panel at border + ElasticZone; dragging back starts to move
            // it at once.
            backStarted = segment - offset + ElasticZone * (maxEdge ? _elasticDrag : -_elasticDrag);
            if (_elasticDrag > 1f)
            {
                backOffset = ElasticZone * (_elasticDrag - 1f) * (maxEdge ? -1 : 1);
            }
        }
        // upper or right - backwards
        else if (maxEdge)
        {
            // The pull past the border, as a 0..1 share of ElasticZone × _elasticDrag, is mapped
            // onto at most ElasticZone of visible travel. Example: zone 50 and drag 3 take 150
            // units of pull.
            backOffset = (segment + Help.LerpOut(0f, ElasticZone, (offset - segment) / (ElasticZone * _elasticDrag))) - offset;
        }
        // lower or left
        else
        {
            backOffset = (segment - Help.LerpOut(0f, ElasticZone, (segment - offset) / (ElasticZone * _elasticDrag))) - offset;
        }

        if (vertical)
        {
            _startedPosition.y += backStarted;
            _offsetAbsolute.y += backOffset;
        }
        else
        {
            _startedPosition.x += backStarted;
            _offsetAbsolute.x += backOffset;
        }
    }

    /// <summary>
    /// Corrects end-of-inertia scrolling positioning.
    /// </summary>
    /// <param name="vertical"></param>
    /// <param name="maxEdge"></param>
    private void CorrectEdgeInertia(bool vertical, bool maxEdge)
    {
        // measured segement of border-out of bound
        float segment = vertical ?
            ((Borders.height - ScreenSize.y) * (maxEdge ? 0.5f : -0.5f) - Borders.y - _startedPosition.y) :
            ((Borders.width - ScreenSize.x) * (maxEdge ? 0.5f : -0.5f) - Borders.x - _startedPosition.x);
        float offset = vertical ? _offsetAbsolute.y : _offsetAbsolute.x;
        // capping max overstep
        if (offset - segment > ElasticZone)
        {
            // Any offset beyond segment + ElasticZone is held at that value.
            offset = segment + ElasticZone;
        }
        else if (segment - offset > ElasticZone)
        {
            offset = segment - ElasticZone;
        }

        if (vertical)
        {
            // bouncing off the edge back
            if ((maxEdge && offset - segment > 0f) || (!maxEdge && offset -segment < 0f))
            {
                _startedPosition.y = _transform.localPosition.y + segment - offset;
                // The overshoot is stored here for the bounce lerp in Update to bring back to
                // zero.
                _offsetRelative.y = offset - segment;
                _bounceTime.y += .000001f; // so it won't set underInertia to false upon reaching the edge
                if (OnBorderReached != null)
                {
                    // The upper edge is reported as Top and the lower edge as Bottom.
                    OnBorderReached(this, (maxEdge ? Border.Top : Border.Bottom));
                }
            }
            // nothing overstepped
            else
            {
                _offsetAbsolute.y = offset;
            }
        }

        else
        {
            // bouncing off the edge back
            if ((maxEdge && offset - segment > 0f) || (!maxEdge && offset - segment < 0f))
            {
                _startedPosition.x = _transform.localPosition.x + segment - offset;
                _offsetRelative.x = offset - segment;
                _bounceTime.x += .000001f;  // so it won't set underInertia to false upon reaching the edge
                if (OnBorderReached != null)
                {
                    OnBorderReached(this, (maxEdge ? Border.Right : Border.Left));
                }
            }
            // nothing overstepped
            else
            {
                _offsetAbsolute.x = offset;
            }
        }
    }
}
