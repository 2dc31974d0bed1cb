/*
 * Sends a group name with the CheckGroupExist command.
 */
namespace Evvinor.Plugin.Podcast.Commands
{
    public class CheckGroupExistArgs : PodcastCommandArgs
    {
        public CheckGroupExistArgs(string groupName)
            : base()
        {
            this.CommandName = PodcastCommandName.CheckGroupExist;
            this.GroupName = groupName;
        }

        public string GroupName { get; set; }

        /// <summary>
        /// The constructor does not set this, so it reads false until something assigns it.
        /// </summary>
        public bool IsExist { get; set; }
    }
}
