/*
 * Carries a URL string for the IsURLAvailable command; the string is stored as given, without
 * validation.
 */
namespace Evvinor.Plugin.Podcast.Commands
{
    using Evvinor.Plugin.Podcast.ViewModel;

    public class IsURLAvailableArgs : PodcastCommandArgs
    {
        public IsURLAvailableArgs(string url) : base()
        {
            this.CommandName = PodcastCommandName.IsURLAvailable;
            this.URL = url;
        }

        public string URL { get; set; }
    }
}
