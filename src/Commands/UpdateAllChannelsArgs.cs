/*
 * Signals the UpdateAllChannels command and carries no data beyond the base args.
 */
namespace Evvinor.Plugin.Podcast.Commands
{
    public class UpdateAllChannelsArgs : PodcastCommandArgs
    {
        public UpdateAllChannelsArgs() : base()
        {
            this.CommandName = PodcastCommandName.UpdateAllChannels;
        }
    }
}
