/// <summary>
/// Two connection types: Bluetooth at 0, the default, and WiFi at 1.
/// </summary>
public enum MNT_ConnectionType
{
	Bluetooth,
	WiFi
}
