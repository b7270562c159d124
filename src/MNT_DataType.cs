/// <summary>
/// Data delivery modes; Reliable is 0 and therefore the default.
/// </summary>
public enum MNT_DataType
{
	Reliable,
	Unreliable
}
