/*
 * Carries a channel to add, tagged with the AddChannel command name so a receiver can route it by
 * name.
 */
namespace Evvinor.Plugin.Podcast.Commands
{
    using Evvinor.Plugin.Podcast.ViewModel;

    public class AddChannelArgs : PodcastCommandArgs
    {
        public AddChannelArgs(PodcastChannelInfo channelInfo)
            : base()
        {
            this.CommandName = PodcastCommandName.AddChannel;
            this.ChannelInfo = channelInfo;
        }

        public PodcastChannelInfo ChannelInfo { get; set; }
    }
}
