/// <summary>
/// Holds scene names as constants; each value matches its field name.
/// </summary>
public static class Scenes
{
	public const string MainMenu = "MainMenu";
	public const string Gameplay = "Gameplay";
	public const string Editor = "Editor";
}
