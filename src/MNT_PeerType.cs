/// <summary>
/// Peer roles; NotDefined is 0, so an unset value means no role.
/// </summary>
public enum MNT_PeerType
{
	NotDefined,
	Client,
	Server
}
