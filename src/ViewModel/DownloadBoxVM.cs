/*
 * Manages a podcast download list and its progress display. DownloadPost wraps a post item in a
 * PodcastDownloadInfo, adds it to DownloadFileCollection and hands it to a PodcastDownloadAgent.
 * One task provider, registered with the host's progress manager, shows progress for the whole
 * batch. The agent's DownloadPostCompleted event moves finished items into
 * DownloadCompletedPostCollection and advances the done count, while per-item percent and cancel
 * events update the title or shrink the batch. Batch state (_DownList, _iDownloadedCount,
 * _IsDownloading) is reset when a download starts after provider_Completed has cleared
 * _IsDownloading.
 */
using Evvinor.Plugin.Podcast.Commands;
using Evvinor.Plugin.Podcast.Common;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;

namespace Evvinor.Plugin.Podcast.ViewModel
{
    public class DownloadBoxVM : VMBase
    {
        /// <summary>
        /// Created lazily by DownloadFileCollection and holds queued, downloading, cancelled and
        /// failed items until something removes them.
        /// </summary>
        private ObservableCollection<PodcastDownloadInfo> _downloadFileCollection;
        private ObservableCollection<PodcastPostItem> _downloadCompletedPostCollection;
        private IMainModule _mainMethods;
        /// <summary>
        /// Created in the constructor. Its DownloadPostCompleted event drives
        /// OnDownloadPostCompleted.
        /// </summary>
        private PodcastDownloadAgent _downloadAgent;
        /// <summary>
        /// The single progress task for the current batch. DownloadPost creates it when it is null,
        /// and provider_Completed sets it back to null.
        /// </summary>
        private Evvinor.Interface.MainUI.ITaskProvider provider;
        /// <summary>
        /// Stays true from the first download of a batch until provider_Completed. While it is
        /// false, the next new download resets the batch counters.
        /// </summary>
        private bool _IsDownloading;
        /// <summary>
        /// Number of downloads finished in the current batch. Only OnDownloadPostCompleted
        /// increments it, and only while a provider exists.
        /// </summary>
        private int _iDownloadedCount;
        /// <summary>
        /// Every download started in the current batch, used as the total in "done / total".
        /// DownListRemove drops cancelled items from it.
        /// </summary>
        private List<PodcastDownloadInfo> _DownList = new List<PodcastDownloadInfo>();
        /// <summary>
        /// Sum of the Media.Length of items added in the current batch. It is reset together with
        /// the other batch counters.
        /// </summary>
        private double _DownloadTotalLength;
        private PodcastDownloadStatus downloadingStatus;


        /// <summary>
        /// Subscribes to the agent here, so completion events reach this view model for as long as
        /// the agent lives. The agent gets the same main module.
        /// </summary>
        public DownloadBoxVM(IMainModule mainMethods)
        {
            this._mainMethods = mainMethods;
            this._downloadAgent = new PodcastDownloadAgent(mainMethods);
            this._downloadAgent.DownloadPostCompleted += this.OnDownloadPostCompleted;
        }


        public IMainModule MainVM
        {
            get { return _mainMethods; }
        }

        /// <summary>
        /// The lazy getter means callers never see null.
        /// </summary>
        public ObservableCollection<PodcastDownloadInfo> DownloadFileCollection
        {
            get
            {
                if (_downloadFileCollection == null)
                {
                    _downloadFileCollection = new ObservableCollection<PodcastDownloadInfo>();
                }
                return _downloadFileCollection;
            }
        }

        public ObservableCollection<PodcastPostItem> DownloadCompletedPostCollection
        {
            get
            {
                if (_downloadCompletedPostCollection == null)
                {
                    _downloadCompletedPostCollection = new ObservableCollection<PodcastPostItem>();
                }
                return _downloadCompletedPostCollection;
            }
        }

        /// <summary>
        /// Raises a change notification so bound UI sees the move to Downloading or Success.
        /// </summary>
        public PodcastDownloadStatus DownloadingStatus
        {
            get { return downloadingStatus;}
            private set
            {
                this.downloadingStatus = value;
                this.OnPropertyChanged("DownloadingStatus");
            }
        }

        /// <summary>
        /// Handles the agent's completion event: the item moves from the pending list to the
        /// completed list and its channel's unread count is refreshed.
        /// </summary>
        private void OnDownloadPostCompleted(object sender, DownloadPostCompletedArgs args)
        {
            if (args.DownloadInfo != null)
            {                
                DownloadFileCollection.Remove(args.DownloadInfo);
                DownloadCompletedPostCollection.Add(args.DownloadInfo.PostInfo);
                _mainMethods.UpdateUnreadPostCount(args.DownloadInfo.PostInfo.ChannelURL);
                // Unsubscribing stops the finished item from pushing percent updates, and stops a
                // later cancel from removing it from _DownList.
                args.DownloadInfo.ChangedCurrentDownloadPercent -= downloadInfo_ChangedCurrentDownloadPercent;
                args.DownloadInfo.PostInfo.DownloadCanceled -= PostInfo_DownloadCanceled;
            }

            if (provider != null)
            {
                // Example: with three items in _DownList, the second completion produces "2 / 3".
                _iDownloadedCount++;
                var count = string.Format("{0} / {1}",_iDownloadedCount.ToString(),_DownList.Count.ToString());
                // The batch finishes only once DownloadFileCollection is empty. Cancelled or
                // failed entries still in the list keep the task open. When it finishes, the task
                // is set to 100 and completed, the status becomes Success, and a CRM action is
                // recorded.
                if (DownloadFileCollection.Count == 0)
                {
                    provider.Title = string.Format(Locale.Resources.Res.MSG_CompleteDownload, count );
                    provider.Current = 100;
                    provider.Complete();
                    this.DownloadingStatus = PodcastDownloadStatus.Success;
                    Evvinor.Interface.Util.ICRMManager crm = Podcast.Plugin.PluginHost.CRMManager;
                    crm.AddAction(Evvinor.Interface.Util.CRM_Category.Podcast, Evvinor.Interface.Util.PCPodcastAction.EDIT);
                }
            }
        }

        private void CancelDownload(PodcastPostItem postInfo)
        {
            postInfo.CancelDownload();
        }

        /// <summary>
        /// Returns true only when a download is active and the user answers No. Returns false when
        /// nothing is downloading, or after cancelling at the user's request.
        /// </summary>
        public bool OnPreviewClose()
        {
            if (_downloadAgent.ExistDownloadingFile())
            {
                MessageBoxResult resultPopup = PopupHelper.MessageBoxPopup(Locale.Resources.Res.MSG_PodcastCancelDownloadPost, Locale.Resources.Res.MNU_Notice, MessageBoxOption.YESNO);
                if (resultPopup == MessageBoxResult.Yes)
                {
                    // Cancel Download
                    foreach (PodcastDownloadInfo downloadInfo in DownloadFileCollection.ToList())
                    {
                        if (downloadInfo.DownloadStatus == PodcastDownloadStatus.Downloading)
                        {
                            CancelDownload(downloadInfo.PostInfo);
                        }
                    }
                    return false;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Commands are always enabled.
        /// </summary>
        protected override bool Command_CanExecute(object arg)
        {
            return true;
        }

        /// <summary>
        /// Only PodcastCommandArgs are forwarded to the main module. Any other argument is ignored.
        /// </summary>
        protected override void Command_Executed(object arg)
        {
            PodcastCommandArgs args = arg as PodcastCommandArgs;
            if (args != null)
            {
                _mainMethods.MainCommand(args);
            }
        }

        /// <summary>
        /// Entries that are still Downloading are kept in the list. StandBy entries also cancel
        /// their post before removal. Every channel whose URL matches the post's refreshes its
        /// state whether or not anything was removed.
        /// </summary>
        public void DeleteDownloadInfo(PodcastDownloadInfo downloadInfo)
        {
            if (downloadInfo.DownloadStatus != PodcastDownloadStatus.Downloading)
            {
                if (downloadInfo.DownloadStatus == PodcastDownloadStatus.StandBy)
                {
                    downloadInfo.PostInfo.CancelDownload();
                }
                DownloadFileCollection.Remove(downloadInfo);
            }

            foreach (PodcastChannelInfo channelInfo in _mainMethods.GetAllChannelCollection())
            {
                if (channelInfo.ChannelURL == downloadInfo.PostInfo.ChannelURL)
                {
                    channelInfo.UpdateChannelState();
                }
            }
        }

        public void DownloadPost(PodcastPostItem postItem)
        {
            if (postItem != null)
            {
                // Ignores posts that are not in the NotDownloaded status and posts with a missing
                // or empty media URL.
                if (postItem.Status != PodcastPostItemStatus.NotDownloaded
                        || postItem.Media.Url == null || postItem.Media.Url.Length == 0)
                {
                    return;
                }
                
                bool bNewDownload = true;
                // Iterates a snapshot because a retry removes the entry and inserts it again
                // inside this loop.
                foreach (var download in DownloadFileCollection.ToArray())
                {
                    if (download.PostInfo == postItem)
                    {
                        bNewDownload = false;
                        // Retry path: an entry is found, so nothing new is created. A Cancel or
                        // Error entry is moved in front of the first remaining Cancel entry, or to
                        // the end, and restarted. Example: [A Downloading, B Cancel, C Error] with
                        // C retried becomes [A, B], the index stops at 1, giving [A, C, B].
                        // Entries in any other status are left alone.
                        if (download.DownloadStatus == PodcastDownloadStatus.Cancel
                            || download.DownloadStatus == PodcastDownloadStatus.Error)
                        {
                            DownloadFileCollection.Remove(download);
                            int index = 0;
                            foreach (PodcastDownloadInfo downloadInfo in DownloadFileCollection)
                            {
                                if (downloadInfo.DownloadStatus == PodcastDownloadStatus.Cancel)
                                {
                                    break;
                                }
                                index++;
                            }
                            DownloadFileCollection.Insert(index, download);                 
                            // A retried item is not added back to _DownList, and its event
                            // handlers are not attached again.
                            _downloadAgent.DownloadPost(download);
                        }
                        break;
                    }
                }

                if (bNewDownload)
                {
                    DownloadingStatus = PodcastDownloadStatus.Downloading;
                    PodcastDownloadInfo downloadInfo = new PodcastDownloadInfo();
                    downloadInfo.PostInfo = postItem;
                    DownloadFileCollection.Add(downloadInfo);
                    _downloadAgent.DownloadPost(downloadInfo);
                    // The agent may mark the item as Error during DownloadPost. In that case the
                    // user is told, and the item is removed and cancelled. This happens before any
                    // handlers or batch bookkeeping are attached, although DownloadingStatus has
                    // already become Downloading.
                    if (downloadInfo.DownloadStatus == PodcastDownloadStatus.Error)
                    {
                        PopupHelper.MessageBoxPopup(string.Format(Locale.Resources.Res.MSG_PodcastErrorDownloadEpisod, downloadInfo.PostInfo.Title), Locale.Resources.Res.MNU_Notice, MessageBoxOption.OK);
                        DownloadFileCollection.Remove(downloadInfo);
                        downloadInfo.PostInfo.CancelDownload();
                        return;
                    }

                    downloadInfo.ChangedCurrentDownloadPercent += new EventHandler(downloadInfo_ChangedCurrentDownloadPercent);
                    downloadInfo.PostInfo.DownloadCanceled += new DownloadCancelHandler(PostInfo_DownloadCanceled);

                    // Start of a new batch: the counters from the previous batch are cleared.
                    if (!_IsDownloading )
                    {
                        _DownList.Clear();
                        _iDownloadedCount = 0;
                        _DownloadTotalLength = 0.0;
                        _IsDownloading = true;
                    }

                    // One task per batch, registered with the progress manager and shown without
                    // an abort button.
                    if (provider == null)
                    {
                        provider = new Interface.MainUI.TaskProvider();
                        provider.IsShowAbortButton = false;
                        provider.Aborted += new Action<Interface.MainUI.ITaskProvider>(provider_Aborted);
                        provider.Completed += new Action<Interface.MainUI.ITaskProvider>(provider_Completed);
                        Podcast.Plugin.PluginHost.ProgressManager.RegisterTask(provider);
                    }

                    _DownloadTotalLength += downloadInfo.PostInfo.Media.Length;
                    _DownList.Add(downloadInfo);

                    // With several items the title shows a count such as "0 / 2". With a single
                    // item it shows that post's title and percent.
                    if (_DownList.Count > 1)
                    {
                        var count = string.Format("{0} / {1}",_iDownloadedCount.ToString(),_DownList.Count.ToString());
                        provider.Title = string.Format(Locale.Resources.Res.MSG_ProcessDownload, count);
                    }
                    else
                    {
                        if (provider != null)
                        {
                            provider.Title = string.Format(Locale.Resources.Res.MSG_ProcessDownload, downloadInfo.PostInfo.Title);
                            provider.Current = (int)downloadInfo.CurrentDownloadPercent;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Unregisters and clears the task and ends the batch. The next new download then creates a
        /// fresh task and resets the counters.
        /// </summary>
        void provider_Completed(Interface.MainUI.ITaskProvider obj)
        {
            provider.Completed -= new Action<Interface.MainUI.ITaskProvider>(provider_Completed);
            Podcast.Plugin.PluginHost.ProgressManager.DeRegisterTask(provider);
            provider = null;
            _IsDownloading = false;
        }

        /// <summary>
        /// Runs when the task is aborted, which DownListRemove triggers once the list empties. It
        /// shows the cancel message and then completes the same task.
        /// </summary>
        void provider_Aborted(Interface.MainUI.ITaskProvider obj)
        {
            obj.Aborted -= new Action<Interface.MainUI.ITaskProvider>(provider_Aborted);
            obj.Title = Locale.Resources.Res.MSG_CancelDownload;
            provider.Complete();
        }

        /// <summary>
        /// Keeps the task's title and progress current as an item's download percent changes.
        /// </summary>
        void downloadInfo_ChangedCurrentDownloadPercent(object sender, EventArgs e)
        {
            if (provider != null)
            {
                if (_DownList.Count > 1)
                {
                    var count = string.Format("{0} / {1}", _iDownloadedCount.ToString(), _DownList.Count.ToString());                    
                    provider.Title = string.Format(Locale.Resources.Res.MSG_ProcessDownload, count);
                    // Progress by item count, using integer division. Example: 1 of 3 done gives
                    // 100 * 1 / 3 = 33.
                    provider.Current = (100 * _iDownloadedCount) / _DownList.Count;
                }
                else
                {
                    // In single-item mode, progress comes from the sending item's own percent.
                    PodcastDownloadInfo update = (PodcastDownloadInfo)sender;
                    provider.Title = string.Format(Locale.Resources.Res.MSG_ProcessDownload, update.PostInfo.Title);
                    provider.Current = (int)update.CurrentDownloadPercent;
                }
            }
        }

        void PostInfo_DownloadCanceled(object obj, EventArgs args)
        {
            DownListRemove(obj as PodcastPostItem);
        }

        /// <summary>
        /// Does nothing while no provider exists. Removes the first matching entry from _DownList
        /// (only while a batch is running) and then from DownloadFileCollection. It aborts the task
        /// once the collection is empty.
        /// </summary>
        void DownListRemove(PodcastPostItem postInfo)
        {
            int i = -1;
            bool bCompare = false;
            if (provider != null)
            {
                if (_IsDownloading)
                {
                    foreach (PodcastDownloadInfo item in _DownList)
                    {
                        i++;
                        if (item.PostInfo.Equals(postInfo))
                        {
                            bCompare = true;
                            break;
                        }
                    }

                    if (bCompare && i > -1)
                    {
                        _DownList.RemoveAt(i);
                    }
                    // Detaches the cancel handler so a repeated cancel of the same post is not
                    // counted again in this batch.
                    postInfo.DownloadCanceled -= PostInfo_DownloadCanceled;
                }

                i = -1;
                bCompare = false;
                foreach (PodcastDownloadInfo item in DownloadFileCollection)
                {
                    i++;
                    if (item.PostInfo.Equals(postInfo))
                    {
                        bCompare = true;
                        break;
                    }
                }

                if (bCompare && i > -1)
                {
                    DownloadFileCollection.RemoveAt(i);
                }

                if (this.DownloadFileCollection.Count == 0)
                {
                    provider.Abort();
                }
            }
        }

        /// <summary>
        /// When disposing, each queued download info and the agent are disposed. The base class
        /// runs in every case.
        /// </summary>
        protected override void Dispose(bool isDisposing)
        {
            if (isDisposing)
            {
                foreach (PodcastDownloadInfo info in DownloadFileCollection)
                {
                    info.Dispose();
                }
                if (_downloadAgent != null)
                {
                    _downloadAgent.Dispose();
                }
            }
            base.Dispose(isDisposing);
        }
    }
}
