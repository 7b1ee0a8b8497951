/*
 * Playback modes; Present is chosen whenever the time mode is not Past.
 */
namespace valtaZo.Sylar.Views
{
    public enum PlaybackStates
    {
        Paused,
        PlayingForward,
        PlayingReverse,
        Present
    }
}
