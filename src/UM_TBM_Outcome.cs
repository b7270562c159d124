/// <summary>
/// Match outcomes; None is 0 and the default, Disconnected is 4.
/// </summary>
public enum UM_TBM_Outcome {
    None = 0,
    Won = 1,
    Lost = 2,
    Tied = 3,
    Disconnected = 4
}
