/*
 * Wraps an untyped target list for the Subscription command; this class does not fix what element
 * type the list holds.
 */
namespace Evvinor.Plugin.Podcast.Commands
{
    using System.Collections;
    using System.Collections.Generic;

    public class SubscriptionArgs : PodcastCommandArgs
    {
        public SubscriptionArgs(IList target)
               : base()
        {
            this.CommandName = PodcastCommandName.Subscription;
            this.Target = target;
        }
        public IList Target { get; set; }
    }
}
