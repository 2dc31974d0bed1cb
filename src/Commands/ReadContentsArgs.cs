/*
 * Wraps an untyped target list for the ReadContents command; this class does not fix what element
 * type the list holds.
 */
namespace Evvinor.Plugin.Podcast.Commands
{
    using System.Collections;
    using System.Collections.Generic;

    public class ReadContentsArgs : PodcastCommandArgs
    {
        public ReadContentsArgs(IList target)
               : base()
        {
            this.CommandName = PodcastCommandName.ReadContents;
            this.Target = target;
        }
        public IList Target { get; set; }
    }
}
