/*
 * Carries one channel as Target for the ChannelInfo command, tagging the args so a receiver can
 * route them by name.
 */
#region Namespace

using Evvinor.Plugin.Podcast.ViewModel;
#endregion

namespace Evvinor.Plugin.Podcast.Commands
{
    public class ChannelInfoArgs : PodcastCommandArgs
    {
        public ChannelInfoArgs(PodcastChannelInfo target)
            : base()
        {
            this.CommandName = PodcastCommandName.ChannelInfo;
            this.Target = target;
        }
        public PodcastChannelInfo Target { get; set; }
    }
}
