// Stand-in for the Evvinor host's mark of a plug-in that offers the host's player.
using Evvinor.Interface.MainUI;

namespace Evvinor.Interface.Framework
{
    public interface IPlayerControlFramework
    {
        IPlayerControl Player { get; }
    }
}
