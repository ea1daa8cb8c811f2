/*
 * Moves an object along x at Speed units per second; with a negative Speed it travels left until
 * within 100 units of the screen's left edge, then eases Speed towards its opposite and flies
 * back.
 */
using UnityEngine;

public class FlightController : MonoBehaviour
{
    public float Speed;
    private bool _flightBack;
    private float _limSpeed;
    private bool _stopped;

    public bool FlightBack => _flightBack;

    void Start()
    {
        // E.g. a Speed of -300 gives a return speed of +300.
        _limSpeed = -Speed;
    }

    void Update()
    {
        this.transform.position += new Vector3(Speed * Time.deltaTime, 0, 0);

        if (!_flightBack)
        {
            if (GameManager.Instance != null)
            {
                if (this.transform.localPosition.x <= (GameManager.Instance.ScreenRect.width * -0.5f) + 100)
                    _flightBack = true;
            }
        }
        else
        {
            if (!_stopped && Speed < _limSpeed)
            {
                // Closes about a third of the remaining gap per tenth of a second, snapping once
                // within 1 unit.
                Speed += (_limSpeed - Speed) * 3.33333f * Time.deltaTime;

                if (_limSpeed - Speed < 1)
                    Speed = _limSpeed;
            }
        }
    }

    /// <summary>
    /// _stopped keeps the easing from restarting after a stop.
    /// </summary>
    public void Stop()
    {
        Speed = 0f;
        _stopped = true;
    }
}
