/*
 * Runs podcast episode downloads through a pool of two download tasks. Waiting episodes sit in a
 * standby queue and active ones in a downloading queue. DownloadPost takes a free task if one
 * exists and hands it to DownloadPostCore. DownloadPostCore takes the head of the standby queue,
 * works out a file extension and target path, moves the entry to the downloading queue and starts
 * an async web download. When a download completes, the handler records success, error or cancel,
 * fills in media metadata for successful downloads, and calls DownloadPostCore again with the same
 * task. That call either starts the next waiting episode or returns the task to the free pool.
 * CollectionChanged handlers on both queues set the status values and hook the per-post cancel
 * event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Net;
using System.IO;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using Evvinor.Interface.Multimedia;
using Evvinor.Interface.Multimedia.Metadata;
using Evvinor.Common.Metadata;
using Evvinor.Common.Util;
using Evvinor.Plugin.Podcast.ViewModel;
using Evvinor.Locale.Resources;

namespace Evvinor.Plugin.Podcast.Common
{
    public class PodcastDownloadAgent : IDisposable
    {
        /// <summary>
        /// Raised only for a download that finished with no error and no cancel, after the post has
        /// been written with PodcastDBHelper.UpdatePost.
        /// </summary>
        public event DownloadPostCompletedHandler DownloadPostCompleted;

        /// <summary>
        /// Only the downloading queue is checked, so episodes still waiting in the standby queue do
        /// not count as downloading.
        /// </summary>
        public bool ExistDownloadingFile()
        {
            if (_downloadingPostQueue.Count > 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Episodes waiting for a free task, in order; DownloadPostCore always takes index 0 next.
        /// Adding an entry here sets its StandBy status and subscribes its cancel event; removing
        /// it unsubscribes.
        /// </summary>
        private ObservableCollection<PodcastDownloadInfo> _standbyPostQueue = new ObservableCollection<PodcastDownloadInfo>();
        /// <summary>
        /// Entries currently bound to a running task. Adding one sets the Downloading status. The
        /// completion handler removes the entry before it decides the outcome.
        /// </summary>
        private ObservableCollection<PodcastDownloadInfo> _downloadingPostQueue = new ObservableCollection<PodcastDownloadInfo>();

        //different with _standbyPostQueue and _downloadingPostQueue.
        private List<PodcastDownloadTask> _standbyDownloadTask = new List<PodcastDownloadTask>();
        private FileFormat _fileFormatManager = new FileFormat();
        private IMainModule _mainModule;
        public PodcastDownloadAgent(IMainModule mainModule)
        {
            this._mainModule = mainModule;
            _standbyPostQueue.CollectionChanged += OnStandbyPostQueueChanged;
            _downloadingPostQueue.CollectionChanged +=new NotifyCollectionChangedEventHandler(OnDownloadingPostQueueChanged);
            // Two tasks are created, so two downloads run at once at most. Idle tasks wait in
            // _standbyDownloadTask, and each task's progress and completion events are routed to
            // this agent.
            for (int i = 0; i < 2; i++)
            {
                PodcastDownloadTask downloadTask = new PodcastDownloadTask();
                downloadTask.DownloadProgressChanged += new DownloadProgressChangedEventHandler(WebClient_DownloadProgressChanged);
                downloadTask.DownloadFileCompleted += new AsyncCompletedEventHandler(WebClient_DownloadFileAsyncCompleted);
                _standbyDownloadTask.Add(downloadTask);
            }
        }

        public void CancelAll()
        {

        }

        /// <summary>
        /// The sender is the PodcastDownloadTask, which re-raises its web client's events. The last
        /// BytesReceived stored here later becomes Media.Length on success.
        /// </summary>
        private void WebClient_DownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            PodcastDownloadTask downloadTask = sender as PodcastDownloadTask;
            if (downloadTask != null)
            {
                downloadTask.DownloadInfo.CurrentDownloadLength = e.BytesReceived;
                downloadTask.DownloadInfo.CurrentDownloadPercent = e.ProgressPercentage;
            }
        }

        private void WebClient_DownloadFileAsyncCompleted(object sender, AsyncCompletedEventArgs e)
        {
            PodcastDownloadTask downloadTask = sender as PodcastDownloadTask;
            if (downloadTask != null)
            {
                // The entry leaves the downloading queue whatever the outcome, before any branch
                // below runs.
                _downloadingPostQueue.Remove(downloadTask.DownloadInfo);
                try
                {
                    // Success needs both no error and no cancel. A cancelled completion skips this
                    // branch and the error branch, and is handled only by the cancel branch
                    // further down.
                    if ((e.Error == null)
                        && (e.Cancelled == false))
                    {
                        downloadTask.DownloadInfo.DownloadStatus = PodcastDownloadStatus.Success;
                        downloadTask.DownloadInfo.PostInfo.Status = PodcastPostItemStatus.New;
                        // FilePath is set first because the metadata lookups and
                        // GetMediaTypeString below read it back from Media.FilePath.
                        downloadTask.DownloadInfo.PostInfo.Media.FilePath = downloadTask.DownloadFilePath;
                        downloadTask.DownloadInfo.PostInfo.Media.Length = downloadTask.DownloadInfo.CurrentDownloadLength;

                        if (downloadTask.DownloadInfo.PostInfo.Media.MediaType == MediaType.Audio)
                        {
                            // If reading the audio metadata throws, the remaining detail fields
                            // are left as they were, but the post is still saved and marked
                            // Success with its path and length.
                            try
                            {
                                AudioMetadata metadata = _mainModule.GetAudioMetaData(downloadTask.DownloadInfo.PostInfo.Media.FilePath);
                                downloadTask.DownloadInfo.PostInfo.Media.Duration = TimeSpan.FromSeconds(metadata.Duration);
                                downloadTask.DownloadInfo.PostInfo.Media.DetailMediaTypeString = _fileFormatManager.GetMediaTypeString(downloadTask.DownloadInfo.PostInfo.Media.FilePath);
                                downloadTask.DownloadInfo.PostInfo.Media.DRMProperty = metadata.DRMProperty;
                                downloadTask.DownloadInfo.PostInfo.Media.BitRate = metadata.BitRate;
                                downloadTask.DownloadInfo.PostInfo.Media.SamplingRate = metadata.SamplingRate;
                                downloadTask.DownloadInfo.PostInfo.Media.AudioCodec = metadata.Codec;
                                downloadTask.DownloadInfo.PostInfo.Media.DownloadDate = DateTime.Now;
                            }
                            catch (Exception ex)
                            {
                            }
                        }
                        else if (downloadTask.DownloadInfo.PostInfo.Media.MediaType == MediaType.Video)
                        {
                            try
                            {
                                VideoMetadata metadata = _mainModule.GetVideoMetaData(downloadTask.DownloadInfo.PostInfo.Media.FilePath);
                                downloadTask.DownloadInfo.PostInfo.Media.Duration = TimeSpan.FromSeconds(metadata.Duration);
                                downloadTask.DownloadInfo.PostInfo.Media.DetailMediaTypeString = _fileFormatManager.GetMediaTypeString(downloadTask.DownloadInfo.PostInfo.Media.FilePath);
                                downloadTask.DownloadInfo.PostInfo.Media.DetailMediaType = metadata.MediaType;
                                // Video posts get a DRM property of zero here instead of a value
                                // from the metadata, unlike the audio branch.
                                downloadTask.DownloadInfo.PostInfo.Media.DRMProperty = 0x00000000;
                                downloadTask.DownloadInfo.PostInfo.Media.BitRate = metadata.BitRate;
                                downloadTask.DownloadInfo.PostInfo.Media.AudioCodec = metadata.AudioCodec;
                                downloadTask.DownloadInfo.PostInfo.Media.VideoCodec = metadata.Codec;
                                downloadTask.DownloadInfo.PostInfo.Media.DownloadDate = DateTime.Now;
                            }
                            catch (Exception ex)
                            {
                            }
                        }

                        // The post is written to the database before DownloadPostCompleted is
                        // raised, so subscribers see it already stored.
                        PodcastDBHelper.UpdatePost(downloadTask.DownloadInfo.PostInfo);

                        if (DownloadPostCompleted != null)
                        {
                            DownloadPostCompleted(this, new DownloadPostCompletedArgs(downloadTask.DownloadInfo));
                        }
                    }
                        //파일 다운로드중에 에러가 발생했을시..다운로드 중이던 파일을 지워주고 cancel
                    else if (e.Cancelled == false && e.Error != null)
                    {
                        downloadTask.DownloadInfo.DownloadStatus = PodcastDownloadStatus.Error;
                        downloadTask.DownloadInfo.PostInfo.Status = PodcastPostItemStatus.NotDownloaded;

                        try
                        {
                            // A partly written file is removed so the post is back to
                            // NotDownloaded with no file left behind; a failed delete is ignored.
                            if (File.Exists(downloadTask.DownloadFilePath))
                            {
                                File.Delete(downloadTask.DownloadFilePath);
                            }
                        }
                        catch (Exception ex)
                        {
                        }
                        // Shows a notice with the episode title, formatted into the localized
                        // error message.
                        PopupHelper.MessageBoxPopup(string.Format(Res.MSG_PodcastErrorDownloadEpisod
                            , downloadTask.DownloadInfo.PostInfo.Title)
                            , Res.MNU_Notice, MessageBoxOption.OK);
                        downloadTask.DownloadInfo.PostInfo.CancelDownload();
                    }

                    // The error branch requires Cancelled to be false, so every cancelled
                    // completion ends up here, whether or not Error is also set.
                    if (e.Cancelled)
                    {
                        downloadTask.DownloadInfo.DownloadStatus = PodcastDownloadStatus.Cancel;
                        downloadTask.DownloadInfo.PostInfo.Status = PodcastPostItemStatus.NotDownloaded;

                        try
                        {
                            // As in the error branch, the partial file is deleted and any failure
                            // to delete is ignored.
                            if (File.Exists(downloadTask.DownloadFilePath))
                            {
                                File.Delete(downloadTask.DownloadFilePath);
                            }
                        }
                        catch (Exception ex)
                        {
                        }
                    }

                    // The same task is reused: DownloadPostCore starts the next standby entry with
                    // it, or puts it back in the free pool if the standby queue is empty. An
                    // exception from that call lands in the catch below.
                    DownloadPostCore(downloadTask);
                }
                catch (Exception ex)
                {
                    // Any exception in this handler puts the task back in the free pool so the
                    // pool keeps both tasks. The message is then appended as Unicode text to a log
                    // file under the user's application data folder.
                    _standbyDownloadTask.Add(downloadTask);
                    string path1 = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\Quavilor";
                    File.AppendAllText(path1 + "\\Log_Exception.log"
                        , "\r\n" + DateTime.Now.ToString() + " :\r(Podcast:WebClient_DownloadFileAsyncCompleted)" + ex.Source + ex.Message + "\r\n", Encoding.Unicode);
                    return;
                }
            }
        }

        /// <summary>
        /// Only Add and Remove are handled; other actions such as Reset or Replace change no status
        /// and attach or detach no handlers.
        /// </summary>
        private void OnStandbyPostQueueChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    {
                        foreach (object newItem in e.NewItems)
                        {
                            PodcastDownloadInfo downloadInfo = newItem as PodcastDownloadInfo;
                            if (downloadInfo != null)
                            {
                                downloadInfo.DownloadStatus = PodcastDownloadStatus.StandBy;
                                downloadInfo.PostInfo.Status = PodcastPostItemStatus.DownloadStandby;
                                // Lets a cancel request on a waiting post take the post out of the
                                // standby queue; the handler is detached again when the entry is
                                // removed.
                                downloadInfo.PostInfo.DownloadCanceled += new DownloadCancelHandler(OnPostInfoDownloadCanceled);
                            }
                        }
                    }
                    break;
                case NotifyCollectionChangedAction.Remove:
                    {
                        foreach (object oldItem in e.OldItems)
                        {
                            PodcastDownloadInfo downloadInfo = oldItem as PodcastDownloadInfo;
                            if (downloadInfo != null)
                            {
                                downloadInfo.PostInfo.DownloadCanceled -= OnPostInfoDownloadCanceled;
                            }
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Handles a cancel for a post that is still waiting. Every standby entry whose PostInfo
        /// compares equal with == is removed and marked Cancel/NotDownloaded. A post that is
        /// already downloading is cancelled through its task's own DownloadCanceled subscription
        /// instead.
        /// </summary>
        public void OnPostInfoDownloadCanceled(object obj, EventArgs args)
        {
            PodcastPostItem post = obj as PodcastPostItem;
            if (post != null)
            {
               // The loop runs over a copy because removing items from the ObservableCollection
               // while enumerating it directly would throw.
               PodcastDownloadInfo[] downloadInfoArray =  _standbyPostQueue.ToArray();
               foreach (PodcastDownloadInfo item in downloadInfoArray)
                {
                    if (item.PostInfo == post)
                    {
                        // The removal fires OnStandbyPostQueueChanged, which detaches this handler
                        // from the post before the statuses are set.
                        _standbyPostQueue.Remove(item);
                        item.DownloadStatus = PodcastDownloadStatus.Cancel;
                        item.PostInfo.Status = PodcastPostItemStatus.NotDownloaded;
                    }
                }
            }
        }
        /// <summary>
        /// Only Add changes anything, setting the Downloading status; the Remove case makes no
        /// changes.
        /// </summary>
        private void OnDownloadingPostQueueChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    {
                        foreach (object newItem in e.NewItems)
                        {
                            PodcastDownloadInfo downloadInfo = newItem as PodcastDownloadInfo;
                            if (downloadInfo != null)
                            {
                                downloadInfo.DownloadStatus = PodcastDownloadStatus.Downloading;
                                downloadInfo.PostInfo.Status = PodcastPostItemStatus.Downloading;
                            }
                        }
                    }
                    break;
                case NotifyCollectionChangedAction.Remove:
                    {
                        foreach (object oldItem in e.OldItems)
                        {
                            PodcastDownloadInfo downloadInfo = oldItem as PodcastDownloadInfo;
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// With no free task, the entry is queued unless the queue already contains it. With a free
        /// task, it is appended without that check and the task is started. DownloadPostCore takes
        /// the head of the queue, so with A already waiting and B passed in, the task downloads A
        /// and B keeps waiting.
        /// </summary>
        public void DownloadPost(PodcastDownloadInfo downloadPost)
        {
            if (_standbyDownloadTask.Count == 0)
            {
                if (!_standbyPostQueue.Contains(downloadPost))
                {
                    _standbyPostQueue.Add(downloadPost);
                }
                return;
            }

            PodcastDownloadTask downloadTask = _standbyDownloadTask[0];
            _standbyPostQueue.Add(downloadPost);
            // The task leaves the free pool before DownloadPostCore runs; DownloadPostCore returns
            // it to the pool if there is nothing to download.
            _standbyDownloadTask.Remove(downloadTask);
            DownloadPostCore(downloadTask);
        }

        /// <summary>
        /// Each failure path removes the head entry and calls this method again with the same task.
        /// It therefore keeps going until a download starts, a WebException path finishes, or the
        /// queue is empty. Recursion goes at most one level per failing entry.
        /// </summary>
        private void DownloadPostCore(PodcastDownloadTask downloadTask)
        {
            //It makes no sense to run the code below if no object is inside the ObservableCollection.
            if (_standbyPostQueue.Count == 0)
            {
                _standbyDownloadTask.Add(downloadTask);
                return;
            }
            
            // Clears the previous DownloadInfo, which detaches its cancel handler, clears
            // DownloadFilePath and calls CancelAsync on the client before the task is rebound.
            downloadTask.RestoreTask();
            PodcastDownloadInfo downloadInfo = _standbyPostQueue[0];
            string downloadUri = downloadInfo.PostInfo.Media.Url;
            // Each channel gets a subfolder under DefaultPodcastFolder, named from the channel
            // title after PodcastUtil.ConvertAvailableFileName. The folder is created even if the
            // entry is rejected below.
            string tmpPath = PodcastUtil.ConvertAvailableFileName(downloadInfo.PostInfo.ChannelTitle);
            string downloadFolder = Podcast.Plugin.PluginHost.EnvironVar.DefaultPodcastFolder + "\\" + tmpPath;
             
            if (!Directory.Exists(downloadFolder))
            {
                Directory.CreateDirectory(downloadFolder);
            }
            
            // An entry with an empty URL is dropped with Error status and zeroed progress, and the
            // next one is tried.
            if (downloadUri == "" || downloadFolder == "")
            {
                //The downloadInfo object is still remained in the ObservableCollection so remove it.
                _standbyPostQueue.Remove(downloadInfo);
                downloadInfo.CurrentDownloadLength = 0;
                downloadInfo.CurrentDownloadPercent = 0;
                downloadInfo.DownloadStatus = PodcastDownloadStatus.Error;
                downloadInfo.PostInfo.Status = PodcastPostItemStatus.NotDownloaded;
                DownloadPostCore(downloadTask);
                return;
            }

            string downloadFileExtension = string.Empty;

            // HasExtension is checked on the whole URL string, but the extension is taken from
            // Uri.AbsolutePath so that a query string is not included. For example, a URL ending
            // in show.mp3?id=5 has the path /show.mp3 and gives the extension .mp3.
            if(Path.HasExtension(downloadUri))
            {
                try
                {
                    downloadFileExtension = Path.GetExtension(new Uri(downloadUri).AbsolutePath);
                }
                catch (Exception ex)
                {
                    Podcast.Plugin.PluginHost.EvvinorLogger.Log("[PodcastDownloadAgent] - GetExtension Exception : " + ex.Message);
                }
            }

            string responseUri = string.Empty;

            // If the URL gives no extension, the extension is taken from the path of the URI
            // returned by PodcastUtil.GetResponseUri. The download below still uses the original
            // downloadUri.
            if (string.IsNullOrEmpty(downloadFileExtension))
            {
                responseUri = PodcastUtil.GetResponseUri(downloadUri);

                try
                {
                    downloadFileExtension = Path.GetExtension(new Uri(responseUri).AbsolutePath);
                }
                catch (Exception ex)
                {
                    Podcast.Plugin.PluginHost.EvvinorLogger.Log("[PodcastDownloadAgent] - GetExtension Exception : " + ex.Message);
                }
            }

            // If neither URI gives an extension, the entry is dropped with Error status and the
            // next one is tried.
            if (string.IsNullOrEmpty(downloadFileExtension))
            {
                _standbyPostQueue.Remove(downloadInfo);
                downloadInfo.DownloadStatus = PodcastDownloadStatus.Error;
                downloadInfo.PostInfo.Status = PodcastPostItemStatus.NotDownloaded;
                DownloadPostCore(downloadTask);
                return;
            }

            // The file path is built from the channel folder plus the cleaned, trimmed post title.
            // PodcastUtil.GetFileNameOfEpisode adds the publish date and the extension, and
            // ConvertToAvailableFileLength limits the length of the result.
            string convertDownloadFolder = downloadFolder + "\\" + PodcastUtil.ConvertAvailableFileName(downloadInfo.PostInfo.Title).Trim();
            string tempFileFullName = PodcastUtil.GetFileNameOfEpisode(convertDownloadFolder, downloadInfo.PostInfo.PublishDate, downloadFileExtension);
            string downloadFileFullName = PodcastUtil.ConvertToAvailableFileLength(tempFileFullName);

            // The order matters. Removing the entry from the standby queue detaches the agent's
            // cancel handler, and adding it to the downloading queue sets the Downloading status.
            // Setting DownloadInfo then subscribes the task's handler, so a cancel now calls
            // CancelAsync on this download.
            downloadTask.DownloadFilePath = downloadFileFullName;
            _standbyPostQueue.Remove(downloadInfo);
            _downloadingPostQueue.Add(downloadInfo);
            downloadTask.DownloadInfo = downloadInfo;
            try
            {
                // The download runs asynchronously, and its result arrives in
                // WebClient_DownloadFileAsyncCompleted. Only a WebException is caught here; any
                // other exception goes back to the caller.
                downloadTask.WebClient.DownloadFileAsync(new Uri(downloadUri), downloadFileFullName);
            }
            catch (WebException)
            {
                // A download that fails to start is dropped with Error status and the next entry
                // is tried. The task keeps this DownloadInfo until RestoreTask clears it on the
                // next call.
                _downloadingPostQueue.Remove(downloadInfo);
                downloadInfo.DownloadStatus = PodcastDownloadStatus.Error;
                downloadInfo.PostInfo.Status = PodcastPostItemStatus.NotDownloaded;
                DownloadPostCore(downloadTask);
            }
        }

        #region IDisposable 멤버

        /// <summary>
        /// Becomes true after Dispose has run once.
        /// </summary>
        public bool IsDispose
        {
            get { return _IsDispose; }
            private set { _IsDispose = value; }
        }

        private bool _IsDispose = false;

        /// <summary>
        /// Only detaches every DownloadPostCompleted subscriber and sets IsDispose; the queues, the
        /// tasks and their web clients are left as they are.
        /// </summary>
        public void Dispose()
        {
            try
            {
                //이벤트핸들러 메모리 소모 문제를 해결하기 위해 메소드 추가.
                //Dispose를 하기 전에 이벤트 핸들러 Dispose를 먼저 해줌.
                if (DownloadPostCompleted != null)
                {
                    Delegate[] invocationList = DownloadPostCompleted.GetInvocationList();
                    if (!IsDispose || invocationList.Length > 0)
                    {
                        foreach (DownloadPostCompletedHandler hdler in invocationList)
                        {
                            DownloadPostCompleted -= hdler;
                        }
                    }
                }
                IsDispose = true;
            }
            catch
            {
                throw;
            }
        }
        #endregion
    }
}
