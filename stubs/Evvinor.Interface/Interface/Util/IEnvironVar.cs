// Stand-in for the Evvinor host's environment settings: where podcasts are kept.
namespace Evvinor.Interface.Util
{
    public interface IEnvironVar
    {
        string DefaultPodcastFolder { get; }
    }
}
