/// <summary>
/// Members are lower case; default(HistoryBtnState) is open.
/// </summary>
public enum HistoryBtnState
{
    open,
    close,
    slide,
    slideBack,
    idle,
    move
}
