/// <summary>
/// Defines a list of modal windows types
/// </summary>
public enum ModalWindowType
{
    /// <summary>
    /// Explicit values start at 1 and run unbroken to 35, so default(ModalWindowType) is 0 and
    /// matches no member.
    /// </summary>
    ModalColorPicker = 1,
    ModalAvatarIconPicker = 2,
    Confirmation = 3,
    TapAndHold=4,
    MissionBrief=5,
    Waiting=6,
    VisualTheme=7,
    Backgrounds=8,
    CustomGameMenu=9,
    CloseArea = 10,
    Actions=11,
    TradeOutpost=12,
    LoginRegister=13,
    Login=14,
    Register=15,
    PlayerDisconnect = 16,
    LaunchingGame = 17,
    CollectingMinerals = 18,
    Information = 19,
    Processing = 20,
    FacebookUsername=21,
    SaveAvailable=22,
    CampaignSaveAvailable=23,
    ModeNotAvailable=24,
    FriendsList = 25,
    Scoreboard = 26,
    PasswordRecovery=27,
    RefreshingBoard=28,
    LoggingIn=29,
    EditProfile=30,
    IngameMenu=31,
    EndgameDialog=32,
    CollectBigMinerals=33,
    MissionEnd=34,
    CampaignEnd=35,

    /// <summary>
    /// After 35 the values jump to blocks at 101 to 104, 121 to 122 and 201; integers in the gaps
    /// name no window.
    /// </summary>
    AddFriend=101,
    CreateChallenge=102,
    FriendPicker=103,
    CreateRandomChallenge = 104,
    SoundSettings = 121,
    Rulebooks=122,
    PurchaseDialog = 201,

    /// <summary>
    /// RevertMoves is 1001, the largest value.
    /// </summary>
    RevertMoves=1001
}
