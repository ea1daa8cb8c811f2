/*
 * Auto-closing dialog that shows the single cup type passed as its load data.
 */
using Hive;
using UnityEngine;

public class CupDialog : AutocloseDialog
{
    [Header("UI")]
    public Cup Cup;

    public override void OnLoaded(object data)
    {
        base.OnLoaded(data);
        var type = (Cup.Type)data;
        Cup.CupType = type;
    }
}
