/*
 * Carries a URL for the IsURLExist command; ExistChannelInfo stays null until something assigns
 * it.
 */
namespace Evvinor.Plugin.Podcast.Commands
{
    using Evvinor.Plugin.Podcast.ViewModel;

    public class IsURLExistArgs : PodcastCommandArgs
    {
        public IsURLExistArgs(string url) : base()
        {
            this.CommandName = PodcastCommandName.IsURLExist;
            this.URL = url;
        }

        public string URL { get; set; }

        public PodcastChannelInfo ExistChannelInfo { get; set; }
    }
}
