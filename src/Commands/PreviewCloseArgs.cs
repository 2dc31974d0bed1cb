/*
 * Tags the args with PreviewClose; CancelClose reads false until something sets it.
 */
namespace Evvinor.Plugin.Podcast.Commands
{
    public class PreviewCloseArgs : PodcastCommandArgs
    {
        public PreviewCloseArgs()
            : base()
        {
            this.CommandName = PodcastCommandName.PreviewClose;
        }
        public bool CancelClose { get; set; }
    }
}
