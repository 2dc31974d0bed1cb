/*
 * Carries a group name for the AddGroup command, plus an IsNew flag.
 */
namespace Evvinor.Plugin.Podcast.Commands
{
    public class AddGroupArgs : PodcastCommandArgs
    {
        /// <summary>
        /// The one-argument form passes false for IsNew.
        /// </summary>
        public AddGroupArgs(string groupName) : this(groupName,false)
        {
        }
        public AddGroupArgs(string groupName, bool isNew)
            : base()
        {
            this.CommandName = PodcastCommandName.AddGroup;
            this.GroupName = groupName;
            this.IsNew = isNew;
        }

        public string GroupName { get; set; }

        public bool IsNew { get; set; }
    }
}
