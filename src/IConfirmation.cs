/// <summary>
/// Defines a list of method for confirmtion windows
/// </summary>
public interface IConfirmation
{
    /// <summary>
    /// The two answers a confirmation window can report.
    /// </summary>
    void PlayerConfirmed();
    void PlayerCanceled();
}
