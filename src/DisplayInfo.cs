using System;

namespace Evvinor.Plugin.Podcast
{
    /// <summary>
    /// The totals the status bar shows for the items in view.
    /// </summary>
    public class DisplayInfo
    {
        public int ChannelSumValue { get; set; }
        public int EpisodeSumValue { get; set; }
        public long FileLengthSumValue { get; set; }
        public TimeSpan PlayTimeSumValue { get; set; }

        /// <summary>
        /// Sets all four totals back to zero before they are summed again.
        /// </summary>
        public void Init()
        {
            ChannelSumValue = 0;
            EpisodeSumValue = 0;
            FileLengthSumValue = 0;
            PlayTimeSumValue = TimeSpan.Zero;
        }
    }
}
