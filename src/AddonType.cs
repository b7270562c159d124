/// <summary>
/// The kinds of downloadable add-on items.
/// </summary>
public enum AddonType
{
    Avatar,
    Background
}
