// Stand-in for one episode in the Evvinor host's podcast clipboard and drag data.
using System;

namespace Evvinor.Interface.Multimedia
{
    [Serializable]
    public class PodcastDataObjectItem
    {
        public string ChannelTitle { get; set; }

        public string EpisodeGUID { get; set; }

        public string MediaFilePath { get; set; }

        public string ChannelImageFilePath { get; set; }
    }
}
