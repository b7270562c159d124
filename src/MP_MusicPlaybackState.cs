/// <summary>
/// Six playback states, Stopped at 0 through SeekingBackward at 5.
/// </summary>
public enum MP_MusicPlaybackState
{
	Stopped,
	Playing,
	Paused,
	MPMInterrupted,
	SeekingForward,
	SeekingBackward
}
