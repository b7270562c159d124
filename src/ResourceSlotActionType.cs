/// <summary>
/// Slot actions; None is 0, so the default value means no action.
/// </summary>
public enum ResourceSlotActionType
{
    None,
    Upgrade,
    Return,
    NewEmissary,
    Teleport
}
