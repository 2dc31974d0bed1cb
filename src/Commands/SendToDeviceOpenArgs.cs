/*
 * Wraps an untyped target list for the SendToDeviceOpen command; this class does not fix what
 * element type the list holds.
 */
using Evvinor.Plugin.Podcast.Model;
using System.Collections;
using System.Collections.Generic;

namespace Evvinor.Plugin.Podcast.Commands
{
    public class SendToDeviceOpenArgs : PodcastCommandArgs
    {
        public SendToDeviceOpenArgs(IList target)
            : base()
        {
            this.CommandName = PodcastCommandName.SendToDeviceOpen;
            this.Target = target;
        }
        public IList Target { get; set; }
    }
}
