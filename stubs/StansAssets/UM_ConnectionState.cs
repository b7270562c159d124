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
