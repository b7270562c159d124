/// <summary>
/// Gender values with Unknown first, so the default value is Unknown.
/// </summary>
public enum GoogleGender
{
	Unknown,
	Male,
	Female
}
