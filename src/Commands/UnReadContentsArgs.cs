/*
 * Wraps an untyped target list for the UnReadContents command; this class does not fix what
 * element type the list holds.
 */
namespace Evvinor.Plugin.Podcast.Commands
{
    using System.Collections;
    using System.Collections.Generic;

    public class UnReadContentsArgs : PodcastCommandArgs
    {
        public UnReadContentsArgs(IList target)
               : base()
        {
            this.CommandName = PodcastCommandName.UnReadContents;
            this.Target = target;
        }
        public IList Target { get; set; }
    }
}
