/*
 * Carries an untyped list, held in a public field, for the PastePodcast command.
 */
using System.Collections.Generic;
using System.Collections;
namespace Evvinor.Plugin.Podcast.Commands
{
    public class PastePodcastArgs : PodcastCommandArgs
    {
        public IList PasteList;
        public PastePodcastArgs(IList list)
            : base()
        {
            this.CommandName = PodcastCommandName.PastePodcast;
            this.PasteList = list;
        }
    }
}
