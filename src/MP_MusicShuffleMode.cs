/// <summary>
/// Shuffle modes; Default is 0, distinct from Off at 1.
/// </summary>
public enum MP_MusicShuffleMode
{
	Default,
	Off,
	Songs,
	Albums
}
