/// <summary>
/// Google Analytics hit types, implicitly numbered from PAGEVIEW at 0 to SCREENVIEW at 8.
/// </summary>
public enum GoogleAnalyticsHitType
{
	PAGEVIEW,
	APPVIEW,
	EVENT,
	TRANSACTION,
	ITEM,
	SOCIAL,
	EXCEPTION,
	TIMING,
	SCREENVIEW
}
