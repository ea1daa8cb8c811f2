/*
 * Lists every cup, showing earned ones and a shaded placeholder for the rest.
 */
using Hive;
using UnityEngine;

public class CupsDialog : Dialog
{
    public Button CloseButton;

    [Header("UI")]
    public Cup[] Cups;

    protected override void Start()
    {
        base.Start();
        CloseButton.OnPressed += OnClosePressed;

        var max = global::Cups.MaxEarned;

        for (int i = 0; i < Cups.Length; i++)
        {
            // Slot i holds cup type i + 1 and counts as earned when i < MaxEarned. For example,
            // with max 3, slots 0 to 2 are shown.
            if (i < (int)max)
                Cups[i].CupType = (Cup.Type)(i + 1);
            else
            {
                // Unearned slots pick a placeholder shade matching the cup's style, with the basic
                // shade as fallback.
                switch ((Cup.Type)(i + 1))
                {
                    case Cup.Type.Fire:
                    case Cup.Type.Cthulhu:
                        Cups[i].CupType = Cup.Type.ShadeFlames;
                        break;
                    case Cup.Type.White:
                        Cups[i].CupType = Cup.Type.ShadeCrystals1;
                        break;
                    case Cup.Type.Dark:
                        Cups[i].CupType = Cup.Type.ShadeCrystals2;
                        break;
                    case Cup.Type.Crystals:
                        Cups[i].CupType = Cup.Type.ShadeCrystals3;
                        break;
                    default:
                        Cups[i].CupType = Cup.Type.ShadeBasic;
                        break;
                }
            }
        }
    }

    void OnClosePressed(object sender, System.EventArgs e)
    {
        Close();
    }
}
