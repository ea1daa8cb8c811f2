using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

using Hive;

/// <summary>
/// After a lost round: the player's level among the bots' scores, highest first. Replay closes
/// POSITIVE, Menu NEGATIVE.
/// </summary>
public class ResultDialog : Dialog
{
    //#region UI

    [Header("UI")]
    public Button ReplayButton;
    public Button MenuButton;
    public TextLabel[] Names;
    public TextLabel[] Scores;

    //#endregion

    //#region Overrides

    protected override void Start()
    {
        this.ReplayButton.OnPressed += OnButtonPressed;
        this.MenuButton.OnPressed += OnButtonPressed;

        var you = new KeyValuePair<string, int>("YOU", Player.Instance.LevelShown);
        var rows = new List<KeyValuePair<string, int>> { you };
        for (var i = 0; i < Const.BOT_NAMES.Length; i++)
        {
            rows.Add(new KeyValuePair<string, int>(Const.BOT_NAMES[i], Player.Instance.GetBotScore(i)));
        }

        // The sort is stable, so the player stays above a bot with the same score.
        var sorted = rows.OrderByDescending(x => x.Value).ToList();
        for (var i = 0; i < this.Names.Length; i++)
        {
            this.Names[i].Text = sorted[i].Key;
            this.Names[i].Color = sorted[i].Equals(you) ? Palette.Yellow : Color.white;
            this.Scores[i].Text = sorted[i].Value.ToString();
        }

        base.Start();
    }

    //#endregion

    //#region Local

    private void OnButtonPressed(object sender, EventArgs e)
    {
        this.Close(this.ReplayButton == (Button) sender ? DialogButtons.POSITIVE : DialogButtons.NEGATIVE);
    }

    //#endregion
}
