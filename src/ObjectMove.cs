/// <summary>
/// Lists four move directions; Down comes first, with value 0.
/// </summary>
public enum ObjectMove
{
	Down,
	Up,
	Left,
	Right
}
