// Stand-in part of Stan's Assets (Ultimate Mobile): the game services' connection state, moved here from src/
// with the plug-in's other code, which is not here.
public enum UM_ConnectionState
{
	/// <summary>
	/// CONNECTED is 2 here but 3 in GPConnectionState, so a plain cast mismatches.
	/// </summary>
	UNDEFINED = 0,
	CONNECTING = 1,
	CONNECTED = 2,
	DISCONNECTED = 3
}
