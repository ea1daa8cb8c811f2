using System;
using UnityEngine;

/// <summary>
/// The bar over every scene, kept in the boot scene: menu button, moves, score and credits
/// counters, and the energy bar shown while the player waits for energy.
/// </summary>
public class UiBar : MonoBehaviour
{
    public static UiBar Instance;

    public Button MenuButton;
    public CounterView MovesCounter;
    public CounterView ScoresCounter;
    public CounterView CreditsCounter;

    [Header("Energy")]
    public GameObject EnergyBar;
    public TextLabel EnergyLabel;
    public TextLabel EnergyTimer;

    private int _maxEnergy = Const.MAX_ENERGY;

    private void Awake()
    {
        Instance = this;
        Player.Instance.OnCreditsChanged += OnCreditsChanged;
    }

    private void OnDestroy()
    {
        Player.Instance.OnCreditsChanged -= OnCreditsChanged;
    }

    private void Update()
    {
        // The menu button, moves and score belong to a running game only.
        bool inGame = GameManager.Instance != null;
        if (MenuButton.gameObject.activeSelf != inGame)
        {
            MenuButton.gameObject.SetActive(inGame);
            MovesCounter.gameObject.SetActive(inGame);
            ScoresCounter.gameObject.SetActive(inGame);
        }

        if (EnergyBar.activeSelf)
        {
            EnergyLabel.Text = Player.Instance.Energy + "/" + _maxEnergy;
            EnergyTimer.Text = Player.Instance.EnergyTimer;
        }
    }

    /// <summary>
    /// Back to the launch state, once the player's data is loaded.
    /// </summary>
    public void Clear()
    {
        MovesCounter.Value = 0;
        ScoresCounter.Value = 0;
        CreditsCounter.Value = Player.Instance.Credits;
        _maxEnergy = Player.Instance.PigBought ? Const.EXTENDED_ENERGY : Const.MAX_ENERGY;
        HideEnergy();
    }

    public void ShowCredits()
    {
        CreditsCounter.gameObject.SetActive(true);
    }

    public void HideCredits()
    {
        CreditsCounter.gameObject.SetActive(false);
    }

    public void ShowEnergy()
    {
        EnergyBar.SetActive(true);
    }

    public void HideEnergy()
    {
        EnergyBar.SetActive(false);
    }

    /// <summary>
    /// The pig raises the energy cap from 5 to 7.
    /// </summary>
    public void UpgradeEnegryBar()
    {
        _maxEnergy = Const.EXTENDED_ENERGY;
        Help.BounceOuter(EnergyBar.transform);
    }

    /// <summary>
    /// A coin reached the credits counter.
    /// </summary>
    public void CollectCreditEffect()
    {
        CreditsCounter.transform.BounceInner();
        SoundManager.Instance.PlaySfx(Audio.CoinDrop);
    }

    private void OnCreditsChanged(int credits)
    {
        CreditsCounter.Value = credits;
    }
}
