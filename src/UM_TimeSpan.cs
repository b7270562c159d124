public enum UM_TimeSpan
{
	/// <summary>
	/// Same numbers as GPBoardTimeSpan, so a cast keeps the meaning.
	/// </summary>
	TODAY = 0,     /**< The past day. */
	WEEK = 1,      /**< The past week. */
	ALL_TIME = 2     /**< All time. */
}
