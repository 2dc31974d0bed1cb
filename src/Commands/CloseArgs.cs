/*
 * Signals the Close command and carries no data beyond the base args.
 */
namespace Evvinor.Plugin.Podcast.Commands
{
    public class CloseArgs : PodcastCommandArgs
    {
        public CloseArgs() : base()
        {
            this.CommandName = PodcastCommandName.Close;
        }
    }
}
