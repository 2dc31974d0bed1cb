/*
 * Wraps an untyped target list for the Delete command; this class does not fix what element type
 * the list holds.
 */
namespace Evvinor.Plugin.Podcast.Commands
{
    using System.Collections;
    using System.Collections.Generic;

    public class DeleteArgs : PodcastCommandArgs
    {
        public DeleteArgs(IList target)
               : base()
        {
            this.CommandName = PodcastCommandName.Delete;
            this.Target = target;
        }
        public IList Target { get; set; }
    }
}
