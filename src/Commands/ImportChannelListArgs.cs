/*
 * Signals the ImportChannelList command and carries no data beyond the base args.
 */
namespace Evvinor.Plugin.Podcast.Commands
{
    public class ImportChannelListArgs : PodcastCommandArgs
    {
        public ImportChannelListArgs() : base()
        {
            this.CommandName = PodcastCommandName.ImportChannelList;
        }
    }
}
