/*
 * Tags the args with GetNewGroupName; NewGroupName stays null until something assigns it.
 */
namespace Evvinor.Plugin.Podcast.Commands
{
    public class GetNewGroupNameArgs : PodcastCommandArgs
    {
        public GetNewGroupNameArgs()
            : base()
        {
            this.CommandName = PodcastCommandName.GetNewGroupName;
        }

        public string NewGroupName { get; set; }
    }
}
