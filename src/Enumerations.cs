/// <summary>
/// Holds the value for the time ranges that can be used with queries on the leaderboard.
/// </summary>
public enum GPBoardTimeSpan
{
	/// <summary>
	/// Values are explicit and match UM_TimeSpan member for member, so casting between the two
	/// keeps the same meaning.
	/// </summary>
	TODAY = 0,     /**< The past day. */
	WEEK = 1,      /**< The past week. */
	ALL_TIME = 2     /**< All time. */
}

public enum GPCollectionType
{
    /// <summary>
    /// FRIENDS is 1 and GLOBAL is 0 here, the reverse of UM_CollectionType, so convert between them
    /// by name rather than by integer cast.
    /// </summary>
    FRIENDS = 1 ,      /**< Collection of the player's friends' scores. */
    GLOBAL = 0        /**< Collection of scores from all players. */
}

public enum GPConnectionState
{
    /// <summary>
    /// STATE_UNCONFIGURED is 0, so an unset or default value reads as unconfigured.
    /// </summary>
    STATE_UNCONFIGURED = 0 ,
    STATE_DISCONNECTED = 1 ,
    STATE_CONNECTING = 2 ,
    STATE_CONNECTED = 3
}

public enum GPGameRequestType
{
	/// <summary>
	/// No member is 0, so default(GPGameRequestType) matches no named value.
	/// </summary>
	TYPE_GIFT = 1 ,
	TYPE_WISH = 2
}

/// <summary>
/// Device log level. Helps to coordinate plugin and native device logs
/// </summary>
public enum GPLogLevel
{
    /// <summary>
    /// Implicit values run from 0 for VERBOSE to 3 for ERROR, so a greater value means a more
    /// severe level.
    /// </summary>
    VERBOSE, 
    INFO,
    WARNING,
    ERROR
}
public enum GP_AppStateStatusCodes
{
    /// <summary>
    /// Numbering has gaps (8 to 13, 16 to 1999), so casting those integers yields values with no
    /// name.
    /// </summary>
    STATUS_OK = 0,
    STATUS_INTERNAL_ERROR = 1,
    STATUS_CLIENT_RECONNECT_REQUIRED = 2,
    STATUS_NETWORK_ERROR_STALE_DATA = 3,
    STATUS_NETWORK_ERROR_NO_DATA = 4 ,
    STATUS_NETWORK_ERROR_OPERATION_DEFERRED = 5 ,
    STATUS_NETWORK_ERROR_OPERATION_FAILED = 6 ,
    STATUS_DEVELOPER_ERROR = 7 ,
    STATUS_INTERRUPTED = 14 ,
    STATUS_TIMEOUT = 15 ,
    STATUS_WRITE_OUT_OF_DATE_VERSION = 2000 ,
    STATUS_WRITE_SIZE_EXCEEDED = 2001 ,
    STATUS_STATE_KEY_NOT_FOUND = 2002 ,
    STATUS_STATE_KEY_LIMIT_EXCEEDED = 2003
}
public enum GP_GamesActivityResultCodes {
    /// <summary>
    /// RESULT_OK is -1, so a zero or default value reads as RESULT_CANCELED, not as success.
    /// </summary>
    RESULT_OK = -1 ,
    RESULT_CANCELED = 0 ,
    RESULT_FIRST_USER = 1 ,
    RESULT_RECONNECT_REQUIRED = 10001 ,
    RESULT_SIGN_IN_FAILED = 10002 ,
    RESULT_LICENSE_FAILED = 10003 ,
    RESULT_APP_MISCONFIGURED = 10004 ,
    RESULT_LEFT_ROOM = 10005 ,
    RESULT_NETWORK_FAILURE = 10006 ,
    RESULT_SEND_REQUEST_FAILED = 10007 ,
    RESULT_INVALID_ROOM = 10008
}
public enum GP_InvitationType
{
    INVITATION_TYPE_REAL_TIME = 0 ,
    INVITATION_TYPE_TURN_BASED = 1
}

public enum GP_PlayServicesStatus
{
    SUCCESS = 0 , 
    SERVICE_MISSING = 1 ,
    /// <summary>
    /// Members are not in numeric order: SERVICE_UPDATING (18) sits before
    /// SERVICE_VERSION_UPDATE_REQUIRED (2).
    /// </summary>
    SERVICE_UPDATING = 18 ,
    SERVICE_VERSION_UPDATE_REQUIRED = 2 ,
    SERVICE_DISABLED = 3 ,
    SERVICE_INVALID = 9
}

public enum GP_QuestSortOrder
{
    SORT_ORDER_RECENTLY_UPDATED_FIRST = 0 ,
    SORT_ORDER_ENDING_SOON_FIRST = 1
}
public enum GP_QuestState
{
    /// <summary>
    /// No member is 0, so default(GP_QuestState) matches no named state.
    /// </summary>
    STATE_UPCOMING = 1 ,
    STATE_OPEN = 2 ,
    STATE_ACCEPTED = 3 ,
    STATE_COMPLETED = 4 ,
    STATE_EXPIRED = 5 ,
    STATE_FAILED = 6
}
public enum GP_RTM_MessageType
{
    /// <summary>
    /// Same values as GP_RTM_PackageType, so casting between the two keeps Reliable and Unreliable
    /// aligned.
    /// </summary>
    Reliable = 0,
    Unreliable = 1
}
public enum GP_RTM_PackageType
{
    RELIABLE = 0 ,
    UNRELIABLE = 1
}
public enum GP_RTM_ParticipantStatus
{
    STATUS_NOT_INVITED_YET = 0 ,
    STATUS_INVITED = 1 ,
    STATUS_JOINED = 2 ,
    STATUS_DECLINED = 3 ,
    STATUS_LEFT = 4 ,
    STATUS_FINISHED = 5 ,
    STATUS_UNRESPONSIVE = 6
}
public enum GP_RTM_RoomStatus
{
    /// <summary>
    /// ROOM_VARIANT_DEFAULT is -1, while the statuses proper run from 0 to 3.
    /// </summary>
    ROOM_VARIANT_DEFAULT = -1 ,
    ROOM_STATUS_INVITING = 0 ,
    ROOM_STATUS_AUTO_MATCHING = 1 ,
    ROOM_STATUS_CONNECTING = 2 ,
    ROOM_STATUS_ACTIVE = 3
}
public enum GP_TBM_MatchStatus
{
    MATCH_STATUS_AUTO_MATCHING = 0 ,
    MATCH_STATUS_ACTIVE = 1 ,
    MATCH_STATUS_COMPLETE = 2 ,
    MATCH_STATUS_EXPIRED = 3 ,
    MATCH_STATUS_CANCELED = 4
}
public enum GP_TBM_MatchTurnStatus
{
    MATCH_TURN_STATUS_INVITED = 0 ,
    MATCH_TURN_STATUS_MY_TURN = 1 ,
    MATCH_TURN_STATUS_THEIR_TURN = 2 ,
    MATCH_TURN_STATUS_COMPLETE = 3
}
public enum GP_TBM_MatchesSortOrder
{
    SORT_ORDER_MOST_RECENT_FIRST = 0 ,
    SORT_ORDER_SOCIAL_AGGREGATION = 1
}
public enum GP_TBM_ParticipantResult
{
    /// <summary>
    /// MATCH_RESULT_WIN is 0, so an unset field or default value reads as a win, not as
    /// MATCH_RESULT_UNINITIALIZED.
    /// </summary>
    MATCH_RESULT_UNINITIALIZED = -1 ,
    MATCH_RESULT_WIN = 0 ,
    MATCH_RESULT_LOSS = 1 ,
    MATCH_RESULT_TIE = 2 ,
    MATCH_RESULT_NONE = 3 ,
    MATCH_RESULT_DISCONNECT = 4 ,
    MATCH_RESULT_DISAGREED = 5
}
