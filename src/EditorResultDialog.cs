/*
 * Shows an end-of-level result with restart and recreate buttons. The dialog closes with
 * "POSITIVE" when recreate is pressed and "NEGATIVE" when restart is pressed. A bool passed on
 * load sets the title and removes the close button.
 */
using System;

using UnityEngine;

using Hive;

using Object = UnityEngine.Object;
using Type = System.Type;

public class EditorResultDialog : Dialog 
{
    //#region Fields
    
    [Header("UI")]
    public TextLabel Title;
    public Button RestartButton;
    public Button RecreateButton;
    public Button CloseButton;
    
    //#endregion

    //#region Overrides

    public override void OnLoaded(object data)
    {
        base.OnLoaded(data);

        // Only a boxed bool sets up the dialog; null or any other type keeps the default title and
        // the close button.
        if (data == null || data.GetType() != typeof (bool))
        {
            return;
        }

        this.Title.Text = (bool) data ? "VICTORY" : "TURNS OUT";

        Object.Destroy(CloseButton.gameObject);
        // Start skips subscribing when this field is null, so the destroyed button gets no
        // handler.
        this.CloseButton = null;
    }

    protected override void Start()
    {
        this.RestartButton.OnPressed += OnRestartPressed;
        this.RecreateButton.OnPressed += OnRestartPressed;

        if (this.CloseButton != null)
        {
            this.CloseButton.OnPressed += OnCloseButtonPressed;
        }

        base.Start();
    }
    
    //#endregion

    //#region Local

    private void OnCloseButtonPressed(object sender, EventArgs args)
    {
        base.Close();
    }

    private void OnRestartPressed(object sender, EventArgs e)
    {
        // Both buttons share this handler, and the sender picks the result.
        base.Close(this.RecreateButton == (Button) sender ? "POSITIVE" : "NEGATIVE");
    }

    //#endregion
}
