/*
 * Tags the args with SetListViewMode; the public Mode field keeps the enum's default zero value
 * until assigned.
 */
namespace Evvinor.Plugin.Podcast.Commands
{
    using Evvinor.Plugin.Podcast.ViewModel;

    public class SetListViewArgs : PodcastCommandArgs
    {
        public ListViewKind Mode;
        public SetListViewArgs() : base()
        {
            this.CommandName = PodcastCommandName.SetListViewMode;
        }
    }
}
