using System;

/// <summary>
/// A press plays a rewarded video; OnPressed is raised only when it was watched to the end.
/// </summary>
public class VideoButton : Button
{
    protected override void OnPress()
    {
        AdHelper.ShowRewaredVideo(watched =>
        {
            if (watched)
                RaisePressed(EventArgs.Empty);
        });
    }
}
