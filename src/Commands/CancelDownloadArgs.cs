/*
 * Wraps an untyped target list for the CancelDownload command; this class does not fix what
 * element type the list holds.
 */
namespace Evvinor.Plugin.Podcast.Commands
{
    using System.Collections;
    using System.Collections.Generic;

    public class CancelDownloadArgs : PodcastCommandArgs
    {
        public CancelDownloadArgs(IList target)
            : base()
        {
            this.CommandName = PodcastCommandName.CancelDownload;
            this.Target = target;
        }
        public IList Target { get; set; }
    }
}
