/// <summary>
/// Player connection states; Connecting is 0, the default value.
/// </summary>
public enum MNT_PlayerState
{
	Connecting,
	Connected,
	Disconnected
}
