/*
 * Carries an untyped list in PostItem for the Download command; despite the singular name it holds
 * a list.
 */
namespace Evvinor.Plugin.Podcast.Commands
{
    using System.Collections;
    using System.Collections.Generic;
    using Evvinor.Plugin.Podcast.ViewModel;

    public class DownloadArgs : PodcastCommandArgs
    {
        public IList PostItem { get; set; }

        public DownloadArgs(IList postItem)
            : base()
        {
            this.CommandName = PodcastCommandName.Download;
            this.PostItem = postItem;
        }
    }
}
