// Stand-in for the Evvinor host's video screen window, named by a plug-in only as an event argument.
namespace Evvinor.Interface.MainUI
{
    public interface IVideoPlayerUI
    {
    }
}
