/// <summary>
/// Defines a list of all possible GamePlay tutorials
/// </summary>
public enum TutorialItemType
{
    /// <summary>
    /// Values follow declared order; CloseDarkArea is 0 and the default.
    /// </summary>
    CloseDarkArea,
    CloseNebulaArea,
    ClosePlantearyArea,
    WinGame,
    UseEmissary,
    UpgradeTo2Tech,
    UpgradeTo3Tech
}
