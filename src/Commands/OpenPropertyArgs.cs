/*
 * Tags the args with the OpenPropertyPopup command name; DataType and Item start null.
 */
using System.Collections.Generic;
using Evvinor.Plugin.Podcast.ViewModel;

namespace Evvinor.Plugin.Podcast.Commands
{
    public class OpenPropertyArgs : PodcastCommandArgs
    {
        public OpenPropertyArgs() : base()
        {
            this.CommandName = PodcastCommandName.OpenPropertyPopup;
        }
        public string DataType;
        /// <summary>
        /// Starts as an empty list rather than null, so items can be added without a null check.
        /// </summary>
        public List<PodcastPostItem> Items = new List<PodcastPostItem>();
        public object Item;
    }
}
