/*
 * Carries a target list and two indices for the ChangedPosition command.
 */
namespace Evvinor.Plugin.Podcast.Commands
{
    using System.Collections;
    using System.Collections.Generic;

    public class ChangedPositionArgs : PodcastCommandArgs
    {
        public ChangedPositionArgs(IList target,int oneDepthIndex, int twoDepthIndex)
            : base()
        {
            this.CommandName = PodcastCommandName.ChangedPosition;
            this.Target = target;
            // Both depth indices are stored exactly as passed, with no range check against Target
            // or against each other, so any bounds checking falls to whoever reads them.
            this.OneDepthIndex = oneDepthIndex;
            this.TwoDepthIndex = twoDepthIndex;
        }
        public IList Target { get; set; }
        public int OneDepthIndex { get; set; }
        public int TwoDepthIndex { get; set; }
    }
}
