/*
 * Carries a target list and an optional device for the SendToDevice command.
 */
namespace Evvinor.Plugin.Podcast.Commands
{
    using System.Collections;
    using System.Collections.Generic;
    using Evvinor.Plugin.Podcast.Model;

    public class SendToDeviceArgs : PodcastCommandArgs
    {
        public SendToDeviceArgs(IList target)
               : base()
        {
            this.CommandName = PodcastCommandName.SendToDevice;
            this.Target = target;
        }
        /// <summary>
        /// This form chains to the one-argument form first, so the command name and Target are set
        /// before Device. The one-argument form leaves Device null.
        /// </summary>
        public SendToDeviceArgs(IList target, PodcastDeviceDriveInfo device) : this(target)
        {
            this.Device = device;
        }
        public IList Target { get; set; }
        public PodcastDeviceDriveInfo Device { get; set; }
    }
}
