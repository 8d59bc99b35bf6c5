/*
 * Lists player states by position, so STATE_NONE is 0 and STATE_MAX is 11.
 */
namespace MDPLib
{
    public enum _MDPPlayerState
    {
        STATE_NONE,
        STATE_STANDBY,
        STATE_PLAY,
        STATE_PAUSING,
        STATE_PAUSE,
        STATE_STOPPING,
        STATE_STOP,
        STATE_PLAYERSTOPPED,
        STATE_PLAYSTARTING,
        STATE_PLAYCOMPLETED,
        STATE_ABORTING,
        STATE_MAX
    }
}
