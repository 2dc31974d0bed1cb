/*
 * Carries an untyped list, held in a public field, for the CopyPodcast command; the element type
 * is not fixed here.
 */
namespace Evvinor.Plugin.Podcast.Commands
{
    using System.Collections;
    using System.Collections.Generic;
    using Evvinor.Plugin.Podcast.ViewModel;

    public class CopyPodcastArgs : PodcastCommandArgs
    {
        public IList CopyList;
        public CopyPodcastArgs(IList copyList)
            : base()
        {
            this.CommandName = PodcastCommandName.CopyPodcast;
            this.CopyList = copyList;
        }
    }
}
