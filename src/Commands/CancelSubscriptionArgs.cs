/*
 * Wraps an untyped target list for the CancelSubscription command; this class does not fix what
 * element type the list holds.
 */
using System.Collections;
using System.Collections.Generic;

namespace Evvinor.Plugin.Podcast.Commands
{
    public class CancelSubscriptionArgs : PodcastCommandArgs
    {
        public CancelSubscriptionArgs(IList target)
               : base()
        {
            this.CommandName = PodcastCommandName.CancelSubscription;
            this.Target = target;
        }
        public IList Target { get; set; }
    }
}
