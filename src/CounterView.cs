using System;
using UnityEngine;

/// <summary>
/// A number shown in a label. ValueChanged fires when the number changes, so a caller can wait
/// for the shown value to catch up.
/// </summary>
public class CounterView : MonoBehaviour
{
    public TextLabel Label;

    public event Action<int> ValueChanged;

    private int _value;

    public int Value
    {
        get { return _value; }
        set
        {
            bool changed = _value != value;
            _value = value;
            Label.Text = value.ToString();

            if (changed && ValueChanged != null)
                ValueChanged(value);
        }
    }
}
