/*
 * An auto-closing dialog that shows the string passed on load. Null, non-string or empty data
 * keeps the label's existing text.
 */
using System;
using UnityEngine;
using Hive;

public class MessageDialog : AutocloseDialog 
{
    //#region UI
    
    [Header("UI")]
    public TextLabel Text;
    
    //#endregion
    
    //#region Overrides
    
    public override void OnLoaded(object data)
    {
        base.OnLoaded(data);

        var text = data as string;
        if (String.IsNullOrEmpty(text))
            return;
        
        Text.Text = text;
    }
    
    //#endregion
}
