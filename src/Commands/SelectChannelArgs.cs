/*
 * Carries one channel for the SelectChannel command, tagging the args so a receiver can route them
 * by name.
 */
#region Namespace

using Evvinor.Plugin.Podcast.ViewModel;
#endregion

namespace Evvinor.Plugin.Podcast.Commands
{
    public class SelectChannelArgs : PodcastCommandArgs
    {
        public SelectChannelArgs(PodcastChannelInfo channelInfo)
            : base()
        {
            this.CommandName = PodcastCommandName.SelectChannel;
            this.ChannelInfo = channelInfo;
        }

        public PodcastChannelInfo ChannelInfo { get; set; }
    }
}
