/// <summary>
/// Phone is 0 and Pad 1; Undefined is -1, so the default is Phone, not Undefined.
/// </summary>
public enum ISN_InterfaceIdiom
{
	Phone,
	Pad,
	Undefined = -1
}
