/// <summary>
/// The constants used for the possible statuses of participants in the match.
/// </summary>
public enum UM_TBM_ParticipantStatus {
    /// <summary>
    /// No member has 3; Active jumps to 4.
    /// </summary>
    Unknown = 0,
    Invited = 1,
    Declined = 2,
    Active = 4,
    Done = 5
}
