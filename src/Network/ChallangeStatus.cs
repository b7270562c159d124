/// <summary>
/// The state of a challenge; its name is stored on the server and compared as text.
/// </summary>
public enum ChallangeStatus
{
    Pendding,
    Accepted,
    Declined
}
