/// <summary>
/// Room states, from EMPTY at 0 to CLOSED at 4.
/// </summary>
public enum MNT_RoomState
{
	EMPTY,
	CREATED,
	CONNECTED,
	GAME_STARTED,
	CLOSED
}
