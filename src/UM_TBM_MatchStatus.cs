/// <summary>
/// Match statuses; Unknown is 0, so an unset value reads as Unknown.
/// </summary>
public enum UM_TBM_MatchStatus {
    Unknown = 0,
    Active = 1,
    Ended = 2,
    Matching = 3
}
