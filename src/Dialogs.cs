/// <summary>
/// Holds dialog names as string constants, so callers open or look up each dialog by one shared
/// name instead of repeating a literal. Each value is the field name with a "Dialog" suffix, except
/// for a few.
/// </summary>
public static class Dialogs
{
	public const string GoldBonus			= "GoldBonusDialog";
	public const string BoostersBonus		= "BoostersBonusDialog";
	public const string TurnsOut			= "TurnsOutDialog";
	public const string Boosters			= "BoostersDialog";
	public const string Pig					= "PigDialog";
	public const string Message				= "MessageDialog";
	public const string GameOver			= "GameOverDialog";
	public const string Result				= "ResultDialog";
	public const string Options				= "OptionsDialog";
	public const string Store				= "StoreDialog";
    public const string Cup                 = "CupDialog";
    public const string Cups                = "CupsDialog";
    public const string HowToPlay           = "HowToPlayDialog";
	public const string Energy				= "EnergyDialog";

    /// <summary>
    /// SuperBundle's value is "BundleDialog", not "SuperBundleDialog".
    /// </summary>
    public const string SuperBundle = "BundleDialog";
    public const string MegaBundle = "MegaBundleDialog";

    public const string Credits				= "CreditsDialog";

    public const string DailyBonus			= "DailyBonusDialog";

    /// <summary>
    /// Quit's value is "ExitConfirmationDialog".
    /// </summary>
    public const string Quit                = "ExitConfirmationDialog";
}
