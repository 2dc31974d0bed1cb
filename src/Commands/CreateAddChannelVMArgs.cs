/*
 * Tags the args with CreateAddChannelVM; the AddChannelVM property stays null until something
 * assigns it.
 */
namespace Evvinor.Plugin.Podcast.Commands
{
    using Evvinor.Plugin.Podcast.ViewModel;

    public class CreateAddChannelVMArgs : PodcastCommandArgs
    {
        public CreateAddChannelVMArgs() : base()
        {
            this.CommandName = PodcastCommandName.CreateAddChannelVM;
        }

        public AddChannelVM AddChannelVM { get; set; }
    }
}
