/// <summary>
/// Same values as IOSDialogResult plus CLOSED at 5; YES is the default 0.
/// </summary>
public enum MNDialogResult
{
	YES,
	NO,
	RATED,
	REMIND,
	DECLINED,
	CLOSED
}
