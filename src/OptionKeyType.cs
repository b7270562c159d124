/// <summary>
/// Option keys numbered 0 to 12 with no gaps, covering background, Facebook token, account, audio
/// and unlock flags.
/// </summary>
public enum OptionKeyType
{
    ActiveBackground = 0,
    FBAccessToken = 1,
    FBAccessTokenExpirationDate = 2,
    PFUserAccount = 3,
    PFUserPassword = 4,
    ADSDisable = 5,
    CampaignFinished = 6,
    TimeStemp = 7,
    IsSoundMuted = 8,
    IsMusicMuted = 9,
    IsMatchmakingEnabled = 10,
    NumberActiveNetworkEvents = 11,
    IsFreemiumContentUnlocked=12
}
