/// <summary>
/// Describe standart windows's types
/// </summary>
public enum InformatonWindowType
{
    /// <summary>
    /// Confirmation is 0 and so the default type.
    /// </summary>
    Confirmation,
    YesNo
}
