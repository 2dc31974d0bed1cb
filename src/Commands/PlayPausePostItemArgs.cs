/*
 * Carries a single post item for the PlayPausePostItem command.
 */
namespace Evvinor.Plugin.Podcast.Commands
{
    using System;
    using Evvinor.Plugin.Podcast.ViewModel;

    /// <summary>
    /// Marking this with error set to true makes any reference to the class a compile error; the
    /// message names PlayPostItemArgs.
    /// </summary>
    [Obsolete("사용하지 않음. PlayPostItemArgs만 사용하기로 함.", true)]
    public class PlayPausePostItemArgs : PodcastCommandArgs
    {
        public PlayPausePostItemArgs(PodcastPostItem postItem)
            : base()
        {
            this.CommandName = PodcastCommandName.PlayPausePostItem;
            this.PostItem = postItem;
        }


        public PodcastPostItem PostItem { get; set; }
    }
}
