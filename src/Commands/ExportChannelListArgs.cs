/*
 * Signals the ExportChannelList command and carries no data beyond the base args.
 */
namespace Evvinor.Plugin.Podcast.Commands
{
    public class ExportChannelListArgs : PodcastCommandArgs
    {
        public ExportChannelListArgs() : base()
        {
            this.CommandName = PodcastCommandName.ExportChannelList;
        }
    }
}
