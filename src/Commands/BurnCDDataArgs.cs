/*
 * Wraps an untyped target list for the BurnCDData command; this class does not fix what element
 * type the list holds.
 */
namespace Evvinor.Plugin.Podcast.Commands
{
    using System.Collections;
    using System.Collections.Generic;

    public class BurnCDDataArgs : PodcastCommandArgs
    {
        public BurnCDDataArgs(IList target)
               : base()
        {
            this.CommandName = PodcastCommandName.BurnCDData;
            this.Target = target;
        }
        public IList Target { get; set; }
    }
}
