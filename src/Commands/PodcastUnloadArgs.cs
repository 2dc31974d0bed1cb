/*
 * Signals the PodcastUnload command and carries no data beyond the base args.
 */
namespace Evvinor.Plugin.Podcast.Commands
{
    public class PodcastUnloadArgs : PodcastCommandArgs
    {
        public PodcastUnloadArgs()
            : base()
        {
            this.CommandName = PodcastCommandName.PodcastUnload;
        }
    }
}
