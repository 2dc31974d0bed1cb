/*
 * Carries a typed list of post items for the DragStart command; the list reference is stored as
 * given.
 */
namespace Evvinor.Plugin.Podcast.Commands
{
    using System.Collections.Generic;
    using Evvinor.Plugin.Podcast.ViewModel;

    public class DragStartArgs : PodcastCommandArgs
    {
        public DragStartArgs(List<PodcastPostItem> postItems)
            : base()
        {
            this.CommandName = PodcastCommandName.DragStart;
            this.PostItems = postItems;
        }

        public List<PodcastPostItem> PostItems { get; set; }
    }
}
