/*
 * Carries the channel for the ModifyChannel command, storing it in the NewChannelInfo property.
 */
namespace Evvinor.Plugin.Podcast.Commands
{
    using Evvinor.Plugin.Podcast.ViewModel;

    public class ModifyChannelArgs : PodcastCommandArgs
    {
        public ModifyChannelArgs(PodcastChannelInfo channelInfo) : base()
        {
            this.CommandName = PodcastCommandName.ModifyChannel;
            this.NewChannelInfo = channelInfo;
        }

        public PodcastChannelInfo NewChannelInfo { get; set; }
    }
}
