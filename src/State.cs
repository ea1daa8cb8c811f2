/// <summary>
/// Byte-backed enum of six states; ForCheck is 0.
/// </summary>
public enum State : byte
{
	ForCheck,
	Busy,
	Falling,
	Idle,
	Rest,
	Destroying
}
