/*
 * Wraps the PodcastDownloadInfo of a completed post download so event handlers can read it.
 */
using System;

namespace Evvinor.Plugin.Podcast.Common
{
    public class DownloadPostCompletedArgs : EventArgs
    {
        public PodcastDownloadInfo DownloadInfo { get; set; }
        public DownloadPostCompletedArgs(PodcastDownloadInfo downloadInfo)
        {
            this.DownloadInfo = downloadInfo;
        }
    }
}
