/*
 * Carries search text for the Search command.
 */
namespace Evvinor.Plugin.Podcast.Commands
{
    using Evvinor.Plugin.Podcast.ViewModel;
    public class SearchArgs : PodcastCommandArgs
    {
        public string SearchText = string.Empty;

        /// <summary>
        /// The constructor overwrites the empty-string initializer, so passing null leaves
        /// SearchText null.
        /// </summary>
        public SearchArgs(string searchText) : base()
        {
            this.CommandName = PodcastCommandName.Search;
            this.SearchText = searchText;
        }
    }
}
