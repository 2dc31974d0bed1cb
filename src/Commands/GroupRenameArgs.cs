/*
 * Carries a group and the name to give it for the GroupRename command; neither value is checked
 * for null or emptiness here.
 */
namespace Evvinor.Plugin.Podcast.Commands
{
    using Evvinor.Plugin.Podcast.ViewModel;

    public class GroupRenameArgs : PodcastCommandArgs
    {
        public GroupRenameArgs(PodcastGroupInfo groupInfo, string newGroupName) : base()
        {
            this.CommandName = PodcastCommandName.GroupRename;
            this.GroupInfo = groupInfo;
            this.NewGroupName = newGroupName;
        }
        public PodcastGroupInfo GroupInfo { get; set; }
        public string NewGroupName { get; set; }
    }
}
