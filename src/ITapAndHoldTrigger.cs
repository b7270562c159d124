/// <summary>
/// Defines a list if methdos for windows triggered as result of mouse button hold event
/// </summary>
public interface ITapAndHoldTrigger
{
    /// <summary>
    /// Open window with tooltip
    /// </summary>
	void ShowInformationWindow();

    /// <summary>
    /// Hide window with tooltip
    /// </summary>
	void HideInformationWindow();

    /// <summary>
    /// Set to initial state
    /// </summary>
	void ReturnWhenHide();
}
