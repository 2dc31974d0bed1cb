/*
 * Carries data to store for the SaveToDB command in a single object field.
 */
namespace Evvinor.Plugin.Podcast.Commands
{
    using Evvinor.Plugin.Podcast.ViewModel;

    public class SaveToDBArgs : PodcastCommandArgs
    {
        public object SaveData;
        /// <summary>
        /// The parameterless form leaves SaveData null.
        /// </summary>
        public SaveToDBArgs()
            : base()
        {
            this.CommandName = PodcastCommandName.SaveToDB;
        }

        /// <summary>
        /// The channel and post-item overloads both store into the same object field, so a reader
        /// must test its runtime type to tell which one it got.
        /// </summary>
        public SaveToDBArgs(PodcastChannelInfo channel)
            : base()
        {
            this.CommandName = PodcastCommandName.SaveToDB;
            this.SaveData = channel;
        }

        public SaveToDBArgs(PodcastPostItem episode)
            : base()
        {
            this.CommandName = PodcastCommandName.SaveToDB;
            this.SaveData = episode;
        }
    }
}
