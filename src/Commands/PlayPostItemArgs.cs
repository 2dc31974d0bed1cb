/*
 * Carries a list of post items and a start index for the PlayPostItem command.
 */
namespace Evvinor.Plugin.Podcast.Commands
{
    using System.Collections.Generic;
    using Evvinor.Plugin.Podcast.ViewModel;

    public class PlayPostItemArgs : PodcastCommandArgs
    {
        /// <summary>
        /// This form leaves PlayIndex at its initial value of 0, so playback is requested from the
        /// first item.
        /// </summary>
        public PlayPostItemArgs(List<PodcastPostItem> postItems)
            : base()
        {
            this.CommandName = PodcastCommandName.PlayPostItem;
            this.PostItems = postItems;
        }

        /// <summary>
        /// The index is stored without checking it against PostItems. For example, an index of 5 on
        /// a three-item list is kept as 5.
        /// </summary>
        public PlayPostItemArgs(List<PodcastPostItem> postItems, int playIndex)
            : base()
        {
            this.CommandName = PodcastCommandName.PlayPostItem;
            this.PostItems = postItems;
            this.PlayIndex=playIndex;
        }
        public List<PodcastPostItem> PostItems { get; set; }
        private int _PlayIndex=0;

        public int PlayIndex
        {
            get { return _PlayIndex; }
            set { _PlayIndex = value; }
        }
    }
}
