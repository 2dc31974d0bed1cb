// Stand-in for the Evvinor host's player states.
namespace Evvinor.Interface.Multimedia
{
    public enum PlayStates
    {
        Stopped,
        Playing,
        Paused
    }
}
