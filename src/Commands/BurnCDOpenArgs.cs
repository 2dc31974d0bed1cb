/*
 * Wraps an untyped target list for the BurnCDOpen command; this class does not fix what element
 * type the list holds.
 */
namespace Evvinor.Plugin.Podcast.Commands
{
    using System.Collections;
    using System.Collections.Generic;

    public class BurnCDOpenArgs : PodcastCommandArgs
    {
        public BurnCDOpenArgs(IList target)
            : base()
        {
            this.CommandName = PodcastCommandName.BurnCDOpen;
            this.Target = target;
        }
        public IList Target { get; set; }
    }
}
