using UnityEngine;

/// <summary>
/// An on/off button: a press flips IsChecked and raises OnStateChanged; CheckMark shows the state.
/// </summary>
public class ToogleButton : Button
{
    public GameObject CheckMark;

    public event ToogleButtonHandler OnStateChanged;

    private bool _isChecked;

    public bool IsChecked
    {
        get { return _isChecked; }
        set
        {
            _isChecked = value;
            CheckMark.SetActive(value);
        }
    }

    protected override void OnPress()
    {
        IsChecked = !IsChecked;

        if (OnStateChanged != null)
            OnStateChanged(this, IsChecked);
    }
}
