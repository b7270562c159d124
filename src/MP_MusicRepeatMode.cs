/// <summary>
/// Repeat modes; Default is 0, distinct from None at 1.
/// </summary>
public enum MP_MusicRepeatMode
{
	Default,
	None,
	One,
	All
}
