/// <summary>
/// Dialog results; YES is 0, so an unset value reads as YES.
/// </summary>
public enum IOSDialogResult
{
	YES,
	NO,
	RATED,
	REMIND,
	DECLINED
}
