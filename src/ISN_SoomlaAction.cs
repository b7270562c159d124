/// <summary>
/// Five action kinds, UPDATE_STATUS through GET_FEED, numbered 0 to 4.
/// </summary>
public enum ISN_SoomlaAction
{
	UPDATE_STATUS,
	UPDATE_STORY,
	UPLOAD_IMAGE,
	GET_CONTACTS,
	GET_FEED
}
