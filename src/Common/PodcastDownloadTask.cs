/*
 * Wraps one PodcastWebClient for a single episode download and re-raises its progress and
 * completion events with the task itself as sender. The agent uses that sender to reach the
 * episode through DownloadInfo. Setting DownloadInfo moves a subscription to that post's
 * DownloadCanceled event, so cancelling the bound post cancels this client's download.
 */
using System;
using System.Net;
using System.ComponentModel;

namespace Evvinor.Plugin.Podcast.Common
{
    public class PodcastDownloadTask
    {
        private WebClient _webClient;

        public PodcastDownloadInfo DownloadInfo
        {
            get
            {
                return _downloadInfo;
            }
            // The handler is detached from the old post before it is attached to the new one, so
            // only one post at a time can cancel this task. Setting null, as RestoreTask does,
            // leaves no post attached.
            set
            {
                if (_downloadInfo != null)
                {
                    _downloadInfo.PostInfo.DownloadCanceled -= OnDownloadCanceled;
                }

                _downloadInfo = value;

                if (_downloadInfo != null)
                {
                    _downloadInfo.PostInfo.DownloadCanceled += OnDownloadCanceled;
                }
            }
        }

        /// <summary>
        /// Called through the bound post's DownloadCanceled event; the client then completes with
        /// Cancelled set, which the agent handles as a cancel.
        /// </summary>
        public void OnDownloadCanceled(object obj, EventArgs args)
        {
            WebClient.CancelAsync();
        }

        public WebClient WebClient
        {
            get
            {
                return this._webClient;
            }
        }

        public string DownloadFilePath
        {
            get;
            set;
        }

        private PodcastDownloadInfo _downloadInfo;

        public event DownloadProgressChangedEventHandler DownloadProgressChanged;
        public event AsyncCompletedEventHandler DownloadFileCompleted;

        public PodcastDownloadTask()
        {
            _webClient = new PodcastWebClient();
            _webClient.DownloadProgressChanged += WebClient_DownloadProgressChanged;
            _webClient.DownloadFileCompleted += WebClient_DownloadFileAsyncCompleted;
        }

        /// <summary>
        /// Prepares the task for reuse by the agent: it detaches the previous post, clears the path
        /// and asks the client to cancel any operation it still has.
        /// </summary>
        public void RestoreTask()
        {
            DownloadInfo = null;
            DownloadFilePath = "";
            WebClient.CancelAsync();
        }

        /// <summary>
        /// The sender is replaced with this task so that handlers can read DownloadInfo and
        /// DownloadFilePath from it.
        /// </summary>
        private void WebClient_DownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            if (this.DownloadProgressChanged != null)
            {
                this.DownloadProgressChanged(this, e);
            }
        }

        private void WebClient_DownloadFileAsyncCompleted(object sender, AsyncCompletedEventArgs e)
        {
            if (this.DownloadFileCompleted != null)
            {
                this.DownloadFileCompleted(this, e);
            }
        }
    }
}
