/// <summary>
/// Lists the booster kinds; None is -1, so DestroyObject is 0.
/// </summary>
public enum BoosterType
{
	None = -1,
	DestroyObject,
	UpDiceToMaxLevel,
	PlusLevel,
	Shuffle
}
