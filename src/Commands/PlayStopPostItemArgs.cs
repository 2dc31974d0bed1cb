/*
 * Carries a single post item for the PlayStopPostItem command.
 */
using Evvinor.Plugin.Podcast.ViewModel;
using System;

namespace Evvinor.Plugin.Podcast.Commands
{
    /// <summary>
    /// With error set to true, any reference to this class fails to compile; the message names
    /// PlayPostItemArgs.
    /// </summary>
    [Obsolete("사용하지 않음. PlayPostItemArgs만 사용하기로 함.",true)]
    public class PlayStopPostItemArgs : PodcastCommandArgs
    {
        public PlayStopPostItemArgs(PodcastPostItem postItem)
            : base()
        {
            this.CommandName = PodcastCommandName.PlayStopPostItem;
            this.PostItem = postItem;
        }


        public PodcastPostItem PostItem { get; set; }
    }
}
