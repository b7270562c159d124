/// <summary>
/// Event values start at 1, so the default 0 names no event.
/// </summary>
public enum ISN_SoomlaEvent
{
	STARTED = 1,
	FINISHED,
	CANCELLED,
	FAILED
}
