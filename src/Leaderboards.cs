/// <summary>
/// Leaderboard identifiers used when posting scores.
/// </summary>
public static class Leaderboards
{
	public const string Best	//Лучший результат всех пользователей
		= "YOUR_LEADERBOARD_ID";
}
