/*
 * Closes itself three seconds after Start, or at once when the full-screen button is tapped. The
 * tap also stops the pending timer coroutine.
 */
using System;
using System.Collections;
using Hive;
using UnityEngine;

public class AutocloseDialog : Dialog
{
    [Header("Autoclosing")]
    public Button FullscreenTap;

    Coroutine _autoclose;

    protected override void Start()
    {
        FullscreenTap.OnPressed += FullscreenTapPress;
        _autoclose = StartCoroutine(Autoclose());

        base.Start();
    }

    IEnumerator Autoclose()
    {
        yield return new WaitForSeconds(3f);
        Close();
    }

    void FullscreenTapPress(object sender, EventArgs e)
    {
        StopCoroutine(_autoclose);
        Close();
    }
}
