/*
 * Asks whether to leave. All three buttons share one handler, which closes with "POSITIVE" only
 * for the exit button and with "NEGATIVE" for play or close.
 */
using System;

using UnityEngine;

using Hive;

public class ExitConfirmationDialog : Dialog
{
    //#region UI
    
    [Header("UI")]
    public Button ExitButton;
    public Button PlayButton;
    public Button CloseButton;
    
    //#endregion

    //#region Overrides

    protected override void Start()
    {
        this.ExitButton.OnPressed += OnExitPressed;
        this.PlayButton.OnPressed += OnExitPressed;
        this.CloseButton.OnPressed += OnExitPressed;
            
        base.Start();
    }
    
    //#endregion

    //#region Local
    
    private void OnExitPressed(object sender, EventArgs e)
    {
        this.Close(this.ExitButton == (Button) sender ? "POSITIVE" : "NEGATIVE");
    }
    
    //#endregion
}
