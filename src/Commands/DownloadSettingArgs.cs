/*
 * Signals the DownloadSetting command and carries no data beyond the base args.
 */
namespace Evvinor.Plugin.Podcast.Commands
{
    using Evvinor.Plugin.Podcast.ViewModel;

    public class DownloadSettingArgs : PodcastCommandArgs
    {
        public DownloadSettingArgs() : base()
        {
            this.CommandName = PodcastCommandName.DownloadSetting;
        }
    }
}
