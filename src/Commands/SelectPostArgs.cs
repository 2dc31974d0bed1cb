/*
 * Tags the args with SelectPost; the untyped SelectedPost list stays null until something assigns
 * it.
 */
#region Namespace
using System.Collections;
using System.Collections.Generic;

using Evvinor.Plugin.Podcast.ViewModel;
#endregion

namespace Evvinor.Plugin.Podcast.Commands
{
    public class SelectPostArgs : PodcastCommandArgs
    {
        public SelectPostArgs()
            : base()
        {
            this.CommandName = PodcastCommandName.SelectPost;
        }

        public IList SelectedPost { get; set; }
    }
}
