/*
 * Bobs an object forever: wait PauseBetwen seconds, ease down by ShiftBy over ShiftTime in local
 * space, then ease back up by the same amount, so each cycle ends where it began and the object
 * does not drift.
 */
using Tween;
using UnityEngine;

public class FloatingController : MonoBehaviour
{
    public float PauseBetwen;
    public float ShiftBy;
    public float ShiftTime;

    public void Awake()
    {
        this.RunTween(
            new RepeatForever(
                new Sequence(
                    new Delay(PauseBetwen),
                    new EaseExponentialIn(new EaseExponentialOut(new PositionBy(0, -ShiftBy, 0, ShiftTime, Space.Self))),
                    new EaseExponentialOut(new EaseExponentialIn(new PositionBy(0, ShiftBy, 0, ShiftTime, Space.Self)))
                )
            )
        );
    }
}
