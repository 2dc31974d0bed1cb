/*
 * Wraps an untyped target list for the Update command; this class does not fix what element type
 * the list holds.
 */
namespace Evvinor.Plugin.Podcast.Commands
{
    using System.Collections;
    using System.Collections.Generic;

    public class UpdateArgs : PodcastCommandArgs
    {
        public UpdateArgs(IList target)
               : base()
        {
            this.CommandName = PodcastCommandName.Update;
            this.Target = target;
        }
        public IList Target { get; set; }
    }
}
