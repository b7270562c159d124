/// <summary>
/// Seven languages; English is 5, so the default value 0 is French.
/// </summary>
public enum Languages
{
    French,
    Italian,
    German,
    Spanish,
    Polish,
    English,
    Portuguese
}
