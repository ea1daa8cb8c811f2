using System;
using UnityEngine;

/// <summary>
/// The time left of the sale on a button that calls the offer dialog.
/// </summary>
public class DialogCallTimer : MonoBehaviour
{
    public Button Button;
    public TextLabel Label;

    private void Update()
    {
        var left = Player.Instance.SaleTime - Player.Instance.SafeUtcNow;
        if (left.Ticks < 0)
            left = TimeSpan.Zero;

        Label.Text = string.Format("{0:00}:{1:00}:{2:00}", (int)left.TotalHours, left.Minutes, left.Seconds);
    }
}
