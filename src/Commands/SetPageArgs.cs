/*
 * Carries the page to show for the SetPage command, plus list-view and grouping options.
 */
namespace Evvinor.Plugin.Podcast.Commands
{
    public class SetPageArgs : PodcastCommandArgs
    {
        public SetPageArgs(PageType page) : base()
        {
            this.CommandName = PodcastCommandName.SetPage;
            this.Page = page;
        }
        public PageType Page { get; set; }
        public ListViewKind ListViewType;
        /// <summary>
        /// Defaults to Podcast, while ListViewType keeps the enum's zero value.
        /// </summary>
        public GroupingKind GroupType = GroupingKind.Podcast;
    }
}
