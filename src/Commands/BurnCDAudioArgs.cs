/*
 * Wraps an untyped target list for the BurnCDAudio command; this class does not fix what element
 * type the list holds.
 */
namespace Evvinor.Plugin.Podcast.Commands
{
    using System.Collections;
    using System.Collections.Generic;

    public class BurnCDAudioArgs : PodcastCommandArgs
    {
        public BurnCDAudioArgs(IList target)
               : base()
        {
            this.CommandName = PodcastCommandName.BurnCDAudio;
            this.Target = target;
        }
        public IList Target { get; set; }
    }
}
