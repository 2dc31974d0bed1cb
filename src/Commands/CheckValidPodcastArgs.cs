/*
 * Carries one channel, held in a public field rather than a property, for the CheckValidPodcast
 * command.
 */
using Evvinor.Plugin.Podcast.ViewModel;
namespace Evvinor.Plugin.Podcast.Commands
{
    public class CheckValidPodcastArgs : PodcastCommandArgs
    {
        public PodcastChannelInfo Channel;
        public CheckValidPodcastArgs(PodcastChannelInfo channel)
            : base()
        {
            this.CommandName = PodcastCommandName.CheckValidPodcast;
            this.Channel = channel;
        }
    }
}
