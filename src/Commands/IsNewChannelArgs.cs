/*
 * Tags the args with IsNewChannel; NewChannelInfo stays null until something assigns it.
 */
namespace Evvinor.Plugin.Podcast.Commands
{
    using Evvinor.Plugin.Podcast.ViewModel;

    public class IsNewChannelArgs : PodcastCommandArgs
    {
        public IsNewChannelArgs()
            : base()
        {
            this.CommandName = PodcastCommandName.IsNewChannel;
        }

        public PodcastChannelInfo NewChannelInfo { get; set; }
    }
}
