using UnityEngine;

/// <summary>
/// A booster button on the game's boosters bar, with its count; Selection shows while the
/// booster is armed.
/// </summary>
public class BoosterView : MonoBehaviour
{
    public TextLabel Label;
    public Button Button;
    public GameObject Selection;

    public bool Active
    {
        set { Selection.SetActive(value); }
    }
}
