/// <summary>
/// Describes UISoundManager registered sounds
/// </summary>
public enum SoundType
{
    //general sounds
    MainMusic1,
    /// <summary>
    /// Values are implicit from MainMusic1 at 0, so ElementPlaced is 14; inserting a sound shifts
    /// later ones.
    /// </summary>
    MainMusic2,
    ButtonClick1,
    Rotateclick1,
    WindowShow1,
    WindowShow2,
    WindowShow3,
    
    WindowHide1,
    WindowHide2,
    WindowHide3,
    
    ClickOnStack1,
    SwitchStack1,
    
    AreaClosedSound,
    TilePlaced,
    ElementPlaced
}
