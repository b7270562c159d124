/// <summary>
/// Defines generalized game screen positions
/// </summary>
public enum ScreenPosition
{
    /// <summary>
    /// Row by row: value is row times 3 plus column, so LowerRight is 8.
    /// </summary>
    UpperLeft,
    UpperMiddle,
    UpperRight,

    Left,
    Middle,
    Right,

    LowerLeft,
    LowerMiddle,
    LowerRight
}
