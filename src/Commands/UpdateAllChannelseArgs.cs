namespace Evvinor.Plugin.Podcast.Commands
{
    public class UpdateAllChannelseArgs : PodcastCommandArgs
    {
        public UpdateAllChannelseArgs() : base()
        {
            this.CommandName = PodcastCommandName.UpdateAllChannels;
        }
    }
}
