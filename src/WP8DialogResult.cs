/// <summary>
/// Dialog results with the same five members and order as IOSDialogResult.
/// </summary>
public enum WP8DialogResult
{
	YES,
	NO,
	RATED,
	REMIND,
	DECLINED
}
