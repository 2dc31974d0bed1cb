/*
 * Acts as the podcast plugin's main view model and ties together three lazily created child view
 * models (channel list, channel info, download box), a feed engine and the host's shared media
 * player. The constructor starts a 30-minute subscription-check timer and subscribes to the
 * player's play, pause, stop, end and next/previous events. OnCloseViewModelCommand removes those
 * player handlers and OnClose stops the timer. Commands arrive as PodcastCommandArgs and are
 * routed by name, through reflection, to the public On...Command methods. Most of those methods
 * take a mixed selection of groups, channels, posts and download entries and act on each kind
 * separately. The player handlers keep each post's PlayStatus in step with `_PlayList`, the list
 * last handed to the player.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Reflection;
using System.ComponentModel;
using System.Windows.Threading;
using System.IO;
using System.Windows.Controls;
using GongSolutions.Wpf.DragDrop;

using Evvinor.Plugin.Podcast.Common;
using Evvinor.Plugin.Podcast.Commands;
using Evvinor.Plugin.Podcast.Model;
using Evvinor.Plugin.Podcast.Converters;
using Evvinor.Plugin.Podcast.View;
using Evvinor.Plugin.Podcast.View.Popup;
using Evvinor.Plugin.Podcast.Properties;

using Evvinor.Plugin.ContentsManagerLib;

using Evvinor.MVVM;
using Evvinor.UI.Dialogs;
using Evvinor.Interface.Framework;
using Evvinor.Interface.Multimedia;
using Evvinor.Interface.Multimedia.MediaPlay;
using Evvinor.Interface.Multimedia.Metadata;
using Evvinor.Interface.Device;
using Evvinor.Interface.Util;
using EMediaType = Evvinor.Interface.Multimedia.EMediaType;

using Evvinor.UI;

using Evvinor.Locale.Resources;
using Evvinor.Interface.Socket.Conversation;
using Evvinor.Interface.MainUI;

using Evvinor.Common.Util;


namespace Evvinor.Plugin.Podcast.ViewModel
{
    /// <summary>
    /// Besides its child view models, the class holds three pieces of state that several methods
    /// share. `_PlayList` is written by OnPlayPostItemCommand and read by the player event
    /// handlers. `provider` and `PodcastEpisodeRollBackItem` are set while episode properties are
    /// being applied and are cleared by the task's completion or abort handler.
    /// </summary>
    public class MainVM : VMBase, IMainModule, IDropTarget, IDragSource
    {
        /// <summary>
        /// Result of ExistMediaInDevice. NONE means none of the posts checked were found on the
        /// device, ALL means every one was found or none needed checking, and EXIST means some were
        /// found and some were not.
        /// </summary>
        public enum ExistMedia
        {
            NONE,
            EXIST,
            ALL,
        }

        /// <summary>
        /// Each child view model stays null until its property is first read. The property then
        /// creates it with this instance as its owner, so code in this class should go through the
        /// property and not the field.
        /// </summary>
        private ChannelInfoVM _channelInfo = null;

        private ChannelListVM _channelList = null;

        private DownloadBoxVM _downloadBox = null;

        /// <summary>
        /// Backing field for CurrentPageType. It is changed only through SetPage, which
        /// OnSetPageCommand calls.
        /// </summary>
        private PageType _currentPageType;

        /// <summary>
        /// Created in the constructor. Its InUpdateProcess value is copied into this class's
        /// InUpdateProcess whenever the engine raises a change for that property.
        /// </summary>
        private PodcastFeedEngine _feedEngine;

        private bool _inUpdateProcess = false;

        /// <summary>
        /// Started by InitializeService with a 30-minute interval and stopped only by OnClose. Each
        /// tick asks the channel list to check its subscribed channels.
        /// </summary>
        private DispatcherTimer _subscribeTimer = new DispatcherTimer();

        private RelayCommand _movePlayingPodcastCommand;

        private PodcastPlayListProvider _playListProvider;

        /// <summary>
        /// The progress task shown while edited episode properties are applied in
        /// OnOpenPropertyPopupCommand. provider_Completed and provider_Aborted both deregister it
        /// and set it back to null.
        /// </summary>
        private ITaskProvider provider;

        private static bool s_GroupDeleteAskAgain;

        private static bool s_ChannelDeleteAskAgain;

        private static bool s_PostDeleteAskAgain;

        #region IMainModule 멤버

        private string _PluginName = string.Empty;
        /// <summary>
        /// Raises PropertyChanged only when the value actually changes. Setting the current name
        /// again does nothing.
        /// </summary>
        public string PluginName
        {
            get { return _PluginName; }
            set
            {
                if (_PluginName != value)
                {
                    _PluginName = value;
                    OnPropertyChanged("PluginName");
                }
            }
        }

        #region movePlayingPodcastCommand

        private System.Windows.FrameworkElement _VideoFullScreenView = null;

        private Visibility _VideoPlayModeViewVisibility = Visibility.Collapsed;

        /// <summary>
        /// Set to Collapsed by OnVideoPlayScreenClosed. Like the other properties here, it notifies
        /// only when the value changes.
        /// </summary>
        public Visibility VideoPlayModeViewVisibility
        {
            get
            {
                return _VideoPlayModeViewVisibility;
            }

            set
            {
                if (_VideoPlayModeViewVisibility != value)
                {
                    _VideoPlayModeViewVisibility = value;
                    OnPropertyChanged("VideoPlayModeViewVisibility");
                }
            }
        }

        /// <summary>
        /// Created on first read and reused afterwards. Player_Played compares the View menu item's
        /// command with this same instance to decide whether the menu needs updating.
        /// </summary>
        public ICommand MovePlayingPodcastCommand
        {
            get
            {
                if (_movePlayingPodcastCommand == null)
                {
                    _movePlayingPodcastCommand = new RelayCommand(new Action<object>(MovePlayingPodcastCommand_Execute), new Predicate<object>(MovePlayingPodcastCommand_CanExecute));
                }

                return _movePlayingPodcastCommand;
            }
        }

        /// <summary>
        /// Enabled only while the host player's playlist provider is exactly a
        /// PodcastPlayListProvider and the player is not Stopped. The exact type match through
        /// GetType().Equals means a subclass of the provider leaves the command disabled. A null
        /// provider also leaves it disabled.
        /// </summary>
        public bool MovePlayingPodcastCommand_CanExecute(object sender)
        {
            bool bReturn = false;
            if (Podcast.Plugin.PluginHost.Player.PlayListProvider != null)
            {
                if (Podcast.Plugin.PluginHost.Player.PlayListProvider.GetType().Equals(typeof(PodcastPlayListProvider)))
                {
                    bReturn = (Podcast.Plugin.PluginHost.Player.CurrentPlayState != PlayStates.Stopped);
                }
            }
            return bReturn;
        }

        /// <summary>
        /// Every post in every channel is first deselected, so after the loop the only selected
        /// posts are those whose local file path matches the player's current source. The match
        /// ignores case: for example, "C:\Pod\a.MP3" matches a source of "c:\pod\a.mp3". The method
        /// then switches the host UI to this plugin.
        /// </summary>
        public void MovePlayingPodcastCommand_Execute(object sender)
        {
            // 재생중인 podcast 표시
            ObservableCollection<PodcastChannelInfo> channelList = GetAllChannelCollection();
            foreach (PodcastChannelInfo channelInfo in channelList)
            {
                foreach (PodcastPostItem postItem in channelInfo.ChannelItemCollection)
                {
                    postItem.IsSelected = false;
                    // Posts that have not been downloaded have no file path. They are skipped, so
                    // they stay deselected.
                    if (postItem.Media.FilePath != null)
                    {
                        if (postItem.Media.FilePath.ToLower() == Podcast.Plugin.PluginHost.Player.Source.ToLower())
                        {
                            postItem.IsSelected = true;
                        }
                    }
                }
            }
            Podcast.Plugin.PluginHost.PluginTree.GotoPlugin(Podcast.Plugin);
        }

        /// <summary>
        /// Notifies only when a different element is assigned.
        /// </summary>
        public System.Windows.FrameworkElement VideoFullScreenView
        {
            get
            {
                return _VideoFullScreenView;
            }
            set
            {
                if (_VideoFullScreenView != value)
                {
                    _VideoFullScreenView = value;
                    OnPropertyChanged("VideoFullScreenView");
                }
            }
        }

        #endregion

        /// <summary>
        /// 장치로 전송시 이미 같은 파일이 있는지 확인
        /// </summary>
        private bool _isExistTransferDeviceTargetItems = false;
        public bool IsExistTransferDeviceTargetItems
        {
            get
            {
                return _isExistTransferDeviceTargetItems;
            }
            set
            {
                if (_isExistTransferDeviceTargetItems != value)
                {
                    _isExistTransferDeviceTargetItems = value;
                    OnPropertyChanged("IsExistTransferDeviceTargetItems");
                }
            }
        }

        /// <summary>
        /// Starts from the localized transfer-menu label. It raises PropertyChanged only when the
        /// text changes.
        /// </summary>
        private string _TransferDevice = Res.MNU_TransferDevice;
        public string TransferDevice
        {
            get { return _TransferDevice; }
            set
            {
                if (_TransferDevice != value)
                {
                    _TransferDevice = value;
                    OnPropertyChanged("TransferDevice");
                }
            }
        }

        /// <summary>
        /// The download box is created here on first access. Commands such as download, cancel and
        /// delete reach the download queue through this property.
        /// </summary>
        public DownloadBoxVM DownloadBox
        {
            get
            {
                if (_downloadBox == null)
                {
                    _downloadBox = new DownloadBoxVM(this);
                }

                return _downloadBox;
            }
        }

        /// <summary>
        /// Created on first access. SelectChannel fills it with the selected channel, its posts and
        /// the list's grouping and scale settings.
        /// </summary>
        public ChannelInfoVM ChannelInfo
        {
            get
            {
                if (_channelInfo == null)
                {
                    _channelInfo = new ChannelInfoVM(this);
                }

                return _channelInfo;
            }
        }

        /// <summary>
        /// Created on first access. It owns the channel and group collections that almost every
        /// command here reads or changes, and the subscription timer also calls into it.
        /// </summary>
        public ChannelListVM ChannelList
        {
            get
            {
                if (_channelList == null)
                {
                    _channelList = new ChannelListVM(this);
                }

                return _channelList;
            }
        }

        /// <summary>
        /// Handler type for MainViewChangedEvent. It receives the page that OnSetPageCommand has
        /// just switched to.
        /// </summary>
        public delegate void MainViewChangedEventDelegate(PageType type);

        /// <summary>
        /// Handler type for SubViewChangedEvent. It receives the list-view mode chosen in
        /// OnSetListViewModeCommand.
        /// </summary>
        public delegate void SubViewChanged(ListViewKind type);

        /// <summary>
        /// Raised by OnSetPageCommand after the page, list-view type and grouping type have all
        /// been applied, so handlers see the new state.
        /// </summary>
        public event MainViewChangedEventDelegate MainViewChangedEvent;

        /// <summary>
        /// The posts most recently handed to the player through a PodcastPlayListProvider. Player
        /// event handlers locate the playing post by matching file paths against this list.
        /// Player_Ended also indexes into it with the provider's CurrentIndex, which assumes the
        /// two stay in the same order.
        /// </summary>
        private List<PodcastPostItem> _PlayList = new List<PodcastPostItem>();

        /// <summary>
        /// The setter raises PropertyChanged on every assignment, even when the value is unchanged.
        /// </summary>
        public PageType CurrentPageType
        {
            get
            {
                return _currentPageType;
            }
            private set
            {
                _currentPageType = value;
                OnPropertyChanged("CurrentPageType");
            }
        }

        /// <summary>
        /// Mirrors the feed engine's flag. PropertyChanged is raised on every assignment, not only
        /// when the value changes.
        /// </summary>
        public bool InUpdateProcess
        {
            get
            {
                return _inUpdateProcess;
            }
            set
            {
                _inUpdateProcess = value;
                OnPropertyChanged("InUpdateProcess");
            }
        }

        /// <summary>
        /// InitializeService runs first, so the timer and the player event handlers are in place
        /// before the feed engine exists.
        /// </summary>
        public MainVM()
        {
            InitializeService();

            _feedEngine = new PodcastFeedEngine();

            // This is the only link between the engine and this class shown here. Only changes to
            // InUpdateProcess are passed on.
            _feedEngine.PropertyChanged += new PropertyChangedEventHandler(OnFeedEnginePropertyChanged);
        }

        private void OnVideoPlayScreenClosed(IVideoPlayerUI obj)
        {
            VideoPlayModeViewVisibility = Visibility.Collapsed;
        }

        public void OnVideoStopped(object obj, EventArgs args)
        {

        }

        /// <summary>
        /// Copies the engine's InUpdateProcess into this class's property and ignores every other
        /// property name.
        /// </summary>
        private void OnFeedEnginePropertyChanged(object obj, PropertyChangedEventArgs args)
        {
            if (args.PropertyName == "InUpdateProcess")
            {
                InUpdateProcess = _feedEngine.InUpdateProcess;
            }
        }

        /// <summary>
        /// Each call adds another Tick handler and another set of player handlers, so calling it
        /// twice would make every event run twice. OnCloseViewModelCommand removes the player
        /// handlers but not the timer handler.
        /// </summary>
        public void InitializeService()
        {
            _subscribeTimer.Tick += new EventHandler(OnSubscribeTimer_Tick);
            // The first tick comes 30 minutes after Start, not immediately.
            _subscribeTimer.Interval = TimeSpan.FromMinutes(30);
            _subscribeTimer.Start();

            Podcast.Plugin.PluginHost.Player.Played += new Action<IMediaPlayControl>(Player_Played);

            Podcast.Plugin.PluginHost.Player.Paused += new Action<IMediaPlayControl>(Player_Paused);

            Podcast.Plugin.PluginHost.Player.Stopped += new Action<IMediaPlayControl>(Player_Stopped);

            Podcast.Plugin.PluginHost.Player.Ended += new Action<IMediaPlayControl>(Player_Ended);

            Podcast.Plugin.PluginHost.Player.NextItemPlayed += new Action<IPlayListControl, string>(Player_NextItemPlayed);

            Podcast.Plugin.PluginHost.Player.PrevItemPlayed += new Action<IPlayListControl, string>(Player_PrevItemPlayed);
        }

        /// <summary>
        /// Runs on the dispatcher thread, because DispatcherTimer raises Tick there. The
        /// ChannelList property creates the channel list if it does not exist yet.
        /// </summary>
        private void OnSubscribeTimer_Tick(object sender, EventArgs e)
        {
            ChannelList.SubscribeChannelCheck();
        }

        /// <summary>
        /// Passes the channel URL through unchanged. The channel list resolves which channel it
        /// belongs to.
        /// </summary>
        public void UpdateUnreadPostCount(string channelURL)
        {
            ChannelList.UpdateUnreadPostCount(channelURL);
        }

        /// <summary>
        /// Hands the task to the feed engine. While the engine works, InUpdateProcess here follows
        /// the engine's own flag.
        /// </summary>
        public void AsyncFeedRss(PodcastFeedTask feedTask)
        {
            _feedEngine.AsyncFeedRss(feedTask);
        }

        /// <summary>
        /// Fills the result through the host metadata manager's out parameter. The result is null
        /// if the manager leaves it unassigned. The MusicInfo object built first is not used for
        /// the result.
        /// </summary>
        public AudioMetadata GetAudioMetaData(string filePath)
        {
            MusicInfo musicInfo = new MusicInfo(filePath);

            AudioMetadata audioMetaData = null;
            Podcast.Plugin.PluginHost.MetadataManager.GetAudioMetadata(filePath, out audioMetaData);

            return audioMetaData;
        }

        /// <summary>
        /// Same pattern as GetAudioMetaData, for video metadata.
        /// </summary>
        public VideoMetadata GetVideoMetaData(string filePath)
        {
            VideoMetadata videoMetaData = null;
            Podcast.Plugin.PluginHost.MetadataManager.GetVideoMetadata(filePath, out videoMetaData);

            return videoMetaData;
        }

        /// <summary>
        /// Every download request in this class goes through here to the download box, including
        /// re-downloads started after a missing file is found.
        /// </summary>
        public void DownloadPost(PodcastPostItem postItem)
        {

            DownloadBox.DownloadPost(postItem);
        }

        public PodcastChannelInfo CheckChannelExist(string channelURL)
        {
            channelURL = channelURL.Replace(" ", "");

            PodcastChannelInfo retVal = null;
            foreach (PodcastChannelInfo channelItem in ChannelList.ChannelCollection)
            {
                // ToUpper on both sides makes the comparison case-insensitive. The first match
                // wins.
                if (channelItem.ChannelURL.ToUpper() == channelURL.ToUpper())
                {
                    retVal = channelItem;
                    break;
                }
            }

            return retVal;
        }

        public PageType GetPage()
        {
            return CurrentPageType;
        }

        /// <summary>
        /// Goes through the CurrentPageType setter, so PropertyChanged is raised even when the page
        /// is unchanged.
        /// </summary>
        public void SetPage(PageType page)
        {
            CurrentPageType = page;
        }

        public void AddChannel(PodcastChannelInfo channelInfo)
        {
            ChannelList.AddChannel(channelInfo);
        }

        /// <summary>
        /// Passes the deleteDownloadedFile flag through, so whether local media files are removed
        /// is decided by the channel list.
        /// </summary>
        public void DeleteChannel(PodcastChannelInfo channelInfo, bool deleteDownloadedFile)
        {
            ChannelList.DeleteChannel(channelInfo, deleteDownloadedFile);
        }

        public void AddGroup(PodcastGroupInfo groupInfo)
        {
            ChannelList.AddGroup(groupInfo);
        }

        /// <summary>
        /// Same as DeleteChannel, but for a group and the channels it contains.
        /// </summary>
        public void DeleteGroup(PodcastGroupInfo groupInfo, bool deleteDownloadedFile)
        {
            ChannelList.DeleteGroup(groupInfo, deleteDownloadedFile);
        }

        public bool CheckGroupExist(string newGroupName)
        {
            return ChannelList.CheckGroupExist(newGroupName);
        }

        /// <summary>
        /// A linear scan comparing Guid strings exactly, including case, and stopping at the first
        /// match. A channel with no posts always returns false.
        /// </summary>
        public bool CheckPostExist(PodcastChannelInfo channelInfo, string guid)
        {
            bool retVal = false;

            foreach (PodcastPostItem postInfo in channelInfo.ChannelItemCollection)
            {
                if (postInfo.Guid == guid)
                {
                    retVal = true;
                    break;
                }
            }

            return retVal;
        }

        /// <summary>
        /// Returns the channel list's live collection, not a copy. Callers that add or remove items
        /// change the channel list itself.
        /// </summary>
        public ObservableCollection<PodcastChannelInfo> GetAllChannelCollection()
        {
            return ChannelList.ChannelCollection;
        }

        public ObservableCollection<PodcastDownloadInfo> GetDownloadInfoCollection()
        {
            return DownloadBox.DownloadFileCollection;
        }

        public ObservableCollection<PodcastPostItem> GetDownloadCompletedPostCollection()
        {
            return DownloadBox.DownloadCompletedPostCollection;
        }

        /// <summary>
        /// The channel info view model receives the channel, its post collection object, and the
        /// current grouping type and scale value from the list. The list's SelectedItem is written
        /// only when it points somewhere else, so selecting the already-selected channel does not
        /// change SelectedItem again.
        /// </summary>
        public void SelectChannel(PodcastChannelInfo channelInfo)
        {
            ChannelInfo.ChannelInfo = channelInfo;
            ChannelInfo.CurrentGroupingType = ChannelList.CurrentGroupingType;
            ChannelInfo.ScaleValue = ChannelList.ScaleValue;

            ChannelInfo.PodcastItemCollection = channelInfo.ChannelItemCollection;

            if (ChannelList.SelectedItem != channelInfo)
            {
                ChannelList.SelectedItem = ChannelInfo.ChannelInfo;
            }
        }

        #endregion

        #region Drag_Drop

        public void DragOver(DropInfo dropInfo)
        {
        }

        public void Drop(DropInfo dropInfo)
        {
        }

        public void StartDrag(DragInfo dragInfo)
        {
        }

        #endregion

        private PodcastPlayListProvider PlayListProvider
        {
            get
            {
                return _playListProvider;
            }
        }

        /// <summary>
        /// Tries the fixed prefix followed by 1, 2, 3 and so on, returning the first name
        /// CheckGroupExist reports as free. For example, if the names with 1 and 2 already exist,
        /// the name with 3 is returned. The loop has no upper bound, but each group takes up at
        /// most one number.
        /// </summary>
        private string GetNewGroupName()
        {
            int idx = 1;
            string newGroupName = "";

            while (true)
            {
                newGroupName = "새그룹" + idx;
                if (!CheckGroupExist(newGroupName))
                    break;

                idx++;
            }

            return newGroupName;
        }

        /// <summary>
        /// Stops the timer before telling the channel list to close, so no subscription check can
        /// start after the list has closed.
        /// </summary>
        private void OnClose()
        {
            _subscribeTimer.Stop();

            ChannelList.OnClose();
        }

        /// <summary>
        /// Returns the download box's answer, which OnPreviewCloseCommand uses as CancelClose.
        /// </summary>
        private bool OnPreviewClose()
        {
            return DownloadBox.OnPreviewClose();
        }

        /// <summary>
        /// Returns true as soon as any post in the selection has a non-empty file path that exists
        /// on disk. Posts can be selected directly, through a download entry, or through every post
        /// of a channel. Group items and other types are ignored, so an empty selection or one with
        /// only groups returns false.
        /// </summary>
        private bool IsMediaFileExistPost(IList items)
        {
            bool isMediaFileExistPost = false;

            foreach (object target in items)
            {
                if (target is PodcastPostItem)
                {
                    PodcastPostItem postItem = (PodcastPostItem)target;
                    if (postItem.Media != null)
                    {
                        string filePath = postItem.Media.FilePath;

                        if (filePath != null && filePath.Length > 0)
                        {
                            if (System.IO.File.Exists(filePath))
                            {
                                isMediaFileExistPost = true;
                                break;
                            }
                        }
                    }

                }
                else if (target is PodcastDownloadInfo)
                {
                    PodcastDownloadInfo downloadInfo = (PodcastDownloadInfo)target;

                    if (downloadInfo.PostInfo != null)
                    {
                        PodcastPostItem postItem = downloadInfo.PostInfo;
                        if (postItem.Media != null)
                        {
                            string filePath = postItem.Media.FilePath;

                            if (filePath != null && filePath.Length > 0)
                            {
                                if (System.IO.File.Exists(filePath))
                                {
                                    isMediaFileExistPost = true;
                                    break;
                                }
                            }
                        }
                    }
                }
                else if (target is PodcastChannelInfo)
                {
                    PodcastChannelInfo channelInfo = (PodcastChannelInfo)target;
                    foreach (PodcastPostItem postItem in channelInfo.ChannelItemCollection)
                    {
                        if (postItem.Media != null)
                        {
                            string filePath = postItem.Media.FilePath;

                            if (filePath != null && filePath.Length > 0)
                            {
                                if (System.IO.File.Exists(filePath))
                                {
                                    isMediaFileExistPost = true;
                                    break;
                                }
                            }
                        }
                    }

                    // The inner break only leaves the post loop, so this second break is needed to
                    // stop scanning the remaining selected items.
                    if (isMediaFileExistPost)
                    {
                        break;
                    }
                }
            }

            return isMediaFileExistPost;
        }

        /// <summary>
        /// Looks for any audio post in the same three kinds of selection item as
        /// IsMediaFileExistPost. It returns true when none is found. This includes an empty
        /// selection, posts without media, posts whose media type is Nothing, and selections
        /// holding only groups. For example, one video post and one post with null Media give true,
        /// while one audio post among many videos gives false.
        /// </summary>
        private bool IsOnlyVideoDataPost(IList items)
        {
            bool hasAudioPost = false;

            foreach (object target in items)
            {
                if (target is PodcastPostItem)
                {
                    PodcastPostItem postItem = (PodcastPostItem)target;
                    if (postItem.Media != null)
                    {
                        if (postItem.Media.MediaType == MediaType.Audio)
                        {
                            hasAudioPost = true;
                            break;
                        }
                    }
                }
                else if (target is PodcastDownloadInfo)
                {
                    PodcastDownloadInfo downloadInfo = (PodcastDownloadInfo)target;

                    if (downloadInfo.PostInfo != null)
                    {
                        PodcastPostItem postItem = downloadInfo.PostInfo;
                        if (postItem.Media != null)
                        {
                            if (postItem.Media.MediaType == MediaType.Audio)
                            {
                                hasAudioPost = true;
                                break;
                            }
                        }
                    }
                }
                else if (target is PodcastChannelInfo)
                {
                    PodcastChannelInfo channelInfo = (PodcastChannelInfo)target;
                    foreach (PodcastPostItem postItem in channelInfo.ChannelItemCollection)
                    {
                        if (postItem.Media != null)
                        {
                            if (postItem.Media.MediaType == MediaType.Audio)
                            {
                                hasAudioPost = true;
                                break;
                            }
                        }
                    }

                    if (hasAudioPost)
                    {
                        break;
                    }
                }
            }

            // Inverted here so the name reads as "no audio found", not "only video found".
            return !hasAudioPost;
        }

        private void BurnAudioCD(IList items)
        {

        }

        private void BurnDataCD(IList items)
        {

        }

        /// <summary>
        /// Runs when the property-apply task finishes normally. The changes have already been
        /// applied, so the rollback copy is dropped and the task is removed from the progress
        /// manager.
        /// </summary>
        void provider_Completed(ITaskProvider obj)
        {
            provider.Completed -= new Action<ITaskProvider>(provider_Completed);
            provider.Aborted -= new Action<ITaskProvider>(provider_Aborted);

            provider.Title = Res.MSG_CompleteAssignMusicInfo;
            Podcast.Plugin.PluginHost.ProgressManager.DeRegisterTask(provider);
            // Clearing the rollback item here prevents a later abort from restoring values the
            // user has just confirmed.
            PodcastEpisodeRollBackItem = null;
            provider = null;
        }

        /// <summary>
        /// Runs when the property-apply task is aborted, which includes the catch block in
        /// OnOpenPropertyPopupCommand. It first writes the pre-edit copy back to the channel and
        /// post, then deregisters the task.
        /// </summary>
        void provider_Aborted(ITaskProvider obj)
        {
            provider.Aborted -= new Action<ITaskProvider>(provider_Aborted);
            
            // PodcastEpisodeRollBackItem is null when no data had changed. The callee returns
            // immediately for null, so nothing is restored in that case.
            PodcastDataChangeFromEpisode(PodcastEpisodeRollBackItem);

            provider.Title = Res.MSG_CancelAssignMusicInfo;
            Podcast.Plugin.PluginHost.ProgressManager.DeRegisterTask(provider);
            PodcastEpisodeRollBackItem = null;
            provider = null;
        }

        /// <summary>
        /// Copies episode-level edits into the live model and the database. The channel that owns
        /// the item (matched by NID) takes the item's ChannelTitle and Category and is saved.
        /// Within that channel, the post with the same NID takes title, author, channel title,
        /// category, publish date, description and the resume flag, and is saved. Used both to
        /// apply an edit and, with the old copy, to undo it.
        /// </summary>
        private void PodcastDataChangeFromEpisode(PodcastPostItem ChangeItem)
        {
            if (ChangeItem == null)
            {
                return;
            }

            foreach (PodcastChannelInfo info in ChannelList.ChannelCollection)
            {
                // The channel loop does not stop at the first match, so every channel with that
                // NID would be updated.
                if (info.NID == ChangeItem.ChannelNID)
                {
                    info.Title = ChangeItem.ChannelTitle;
                    info.Category = ChangeItem.Category;
                    PodcastDBHelper.UpdateChannel(info);

                    foreach (PodcastPostItem postItem in info.ChannelItemCollection)
                    {
                        // Equals is used here rather than ==, so the comparison also works if NID
                        // is a boxed or reference type.
                        if (postItem.NID.Equals(ChangeItem.NID))
                        {
                            postItem.Title = ChangeItem.Title;
                            postItem.Author = ChangeItem.Author;
                            postItem.ChannelTitle = ChangeItem.ChannelTitle;
                            postItem.Category = ChangeItem.Category;
                            // Rebuilt from its parts, so any sub-second part of the edited date is
                            // dropped. The new DateTime has Kind Unspecified.
                            postItem.PublishDate = new DateTime(ChangeItem.PublishDate.Year, ChangeItem.PublishDate.Month, ChangeItem.PublishDate.Day, ChangeItem.PublishDate.Hour, ChangeItem.PublishDate.Minute, ChangeItem.PublishDate.Second);
                            postItem.Description = ChangeItem.Description;
                            postItem.IsLastPlayedContinue = ChangeItem.IsLastPlayedContinue;
                            PodcastDBHelper.UpdatePost(postItem);
                            break;
                        }
                    }
                }
            }
        }

        #region PodcastCommand

        /// <summary>
        /// PodcastManagerView에서 Command를 사용하기 위해서 만든 Public 설정.
        /// </summary>
        public void MainCommand(PodcastCommandArgs e)
        {
            // Public entry point for views that call commands directly rather than through
            // ICommand. It follows the same reflection dispatch as any other command.
            Command_Executed(e);
        }

        /// <summary>
        /// Command실행 가능여부 파악
        /// </summary>
        protected override bool Command_CanExecute(object arg)
        {
            // Any command other than the two CD-burn commands, and any argument that is not a
            // PodcastCommandArgs, is reported as executable.
            bool retVal = true;

            PodcastCommandArgs argument = arg as PodcastCommandArgs;
            if (argument != null)
            {
                switch (argument.CommandName)
                {
                    case PodcastCommandName.BurnCDAudio:
                        {
                            #region Burn Audio CD
                            BurnCDAudioArgs args = argument as BurnCDAudioArgs;
                            if (args != null)
                            {
                                // An audio CD needs at least one audio post. The file-existence
                                // check runs only when that first test passes, which avoids disk
                                // access for all-video selections.
                                retVal = !IsOnlyVideoDataPost(args.Target);
                                if (retVal == true)
                                {
                                    retVal = IsMediaFileExistPost(args.Target);
                                }
                            }
                            #endregion
                            break;
                        }
                    case PodcastCommandName.BurnCDData:
                        {
                            #region Burn Data CD
                            BurnCDDataArgs cdDataArgs = argument as BurnCDDataArgs;
                            if (cdDataArgs != null)
                            {
                                // A data CD needs at least one selected post whose file is on
                                // disk. Media type does not matter here.
                                retVal = IsMediaFileExistPost(cdDataArgs.Target);
                            }
                            #endregion
                            break;
                        }
                    default:
                        {
                            break;
                        }
                }
            }

            return retVal;
        }

        /// <summary>
        /// Command Execute
        /// </summary>
        protected override void Command_Executed(object arg)
        {
            // Dispatches by name: the command name is turned into "On" + name + "Command" and
            // looked up as a public instance method. For example, CommandName SetPage calls
            // OnSetPageCommand(argument). A handler must therefore be public and take one
            // parameter that can receive a PodcastCommandArgs. Renaming a handler or an enum
            // member silently breaks the link. Exceptions thrown inside a handler reach the caller
            // wrapped in TargetInvocationException, which is not caught here.
            PodcastCommandArgs argument = arg as PodcastCommandArgs;
            if (argument != null)
            {
                bool didItemCommand = true;
                Type t = GetType();
                MethodInfo info = null;

                try
                {
                    // Type.GetMethod(string) throws AmbiguousMatchException when the name is
                    // overloaded. Overloading a handler therefore sends the command to the
                    // fallback switch.
                    info = t.GetMethod("On" + argument.CommandName.ToString() + "Command");
                }
                catch (System.Reflection.AmbiguousMatchException)
                {
                    didItemCommand = false;
                }

                if ((didItemCommand) && (info != null))
                {
                    object[] objs = new object[1];
                    objs[0] = argument;

                    try
                    {
                        // An ArgumentException from Invoke, for example from a parameter type that
                        // does not fit, also sends the command to the fallback.
                        info.Invoke(this, objs);
                    }
                    catch (System.ArgumentException)
                    {
                        didItemCommand = false;
                    }
                }
                else
                {
                    didItemCommand = false;
                }

                if (didItemCommand == false)
                {
                    // The fallback switch handles only Search, by copying the search text into the
                    // channel list. Any other unmatched command is ignored without error.
                    switch (argument.CommandName)
                    {
                        case PodcastCommandName.Search:
                            {
                                SearchArgs args = argument as SearchArgs;
                                if (args != null)
                                {
                                    ChannelList.SearchText = args.SearchText;
                                }
                                break;
                            }
                    }
                }
            }
        }

        //PodcastCommandObject의 기본 Command들
        #region PlugInHostCommand

        public void OnCloseViewModelCommand(PodcastCommandArgs args)
        {
            // Each removal builds a new delegate. Delegate equality compares target and method, so
            // this removes the handlers added in InitializeService. The subscription timer keeps
            // running until OnClose.
            Podcast.Plugin.PluginHost.Player.Played -= new Action<IMediaPlayControl>(Player_Played);

            Podcast.Plugin.PluginHost.Player.Paused -= new Action<IMediaPlayControl>(Player_Paused);

            Podcast.Plugin.PluginHost.Player.Stopped -= new Action<IMediaPlayControl>(Player_Stopped);

            Podcast.Plugin.PluginHost.Player.Ended -= new Action<IMediaPlayControl>(Player_Ended);

            Podcast.Plugin.PluginHost.Player.NextItemPlayed -= new Action<IPlayListControl, string>(Player_NextItemPlayed);

            Podcast.Plugin.PluginHost.Player.PrevItemPlayed -= new Action<IPlayListControl, string>(Player_PrevItemPlayed);
        }

        /// <summary>
        /// The order matters: the page, list-view type and grouping type on both child view models
        /// are all set before MainViewChangedEvent fires, so handlers see the finished state.
        /// Arguments of any other type leave everything unchanged.
        /// </summary>
        public void OnSetPageCommand(PodcastCommandArgs e)
        {
            SetPageArgs data = e as SetPageArgs;

            if (data != null)
            {
                SetPage(data.Page);

                ChannelList.CurrentListViewType = data.ListViewType;

                ChannelList.CurrentGroupingType = data.GroupType;

                ChannelInfo.CurrentGroupingType = data.GroupType;

                // The event is checked for null because it has no subscribers until a view
                // attaches.
                if (MainViewChangedEvent != null)
                {
                    MainViewChangedEvent(data.Page);
                }
            }
        }

        /// <summary>
        /// Fills the argument with a free name. No group is created here.
        /// </summary>
        public void OnGetNewGroupNameCommand(PodcastCommandArgs e)
        {
            GetNewGroupNameArgs data = e as GetNewGroupNameArgs;

            if (data != null)
            {
                data.NewGroupName = GetNewGroupName();
            }
        }

        /// <summary>
        /// Group creation stops once the group collection holds 20 entries. At that point a notice
        /// is shown and data.Result is left untouched.
        /// </summary>
        public void OnAddGroupCommand(PodcastCommandArgs e)
        {
            AddGroupArgs data = e as AddGroupArgs;

            if (data != null)
            {
                if (ChannelList.GroupCollection.Count >= 20)
                {
                    PopupHelper.MessageBoxPopup(Res.MSG_PodcastGroupLengthExceed, Res.MNU_Notice, MessageBoxOption.OK);
                    return;
                }

                // A new group gets a generated name and its Result is not set. A named group is
                // added only if no group has that name already.
                if (data.IsNew == true)
                {
                    PodcastGroupInfo groupInfo = new PodcastGroupInfo();
                    groupInfo.Name = GetNewGroupName();
                    ChannelList.AddGroup(groupInfo);
                }
                else
                {
                    // On a duplicate name, Result is Fail and ResultString carries two localized
                    // lines asking for another name.
                    if (CheckGroupExist(data.GroupName) == false)
                    {
                        PodcastGroupInfo groupInfo = new PodcastGroupInfo();
                        groupInfo.Name = data.GroupName;
                        ChannelList.AddGroup(groupInfo);
                        data.Result = CommandResult.Success;
                    }
                    else
                    {
                        data.Result = CommandResult.Fail;
                        data.ResultString = Res.MSG_PodcastExistGroup + "\n" +
                                            Res.MSG_PodcastInsertOrderName;
                    }
                }
            }
        }

        /// <summary>
        /// Success means the name is free and Fail means a group with that name exists. The Fail
        /// message is a fixed literal rather than a resource string.
        /// </summary>
        public void OnCheckGroupExistCommand(PodcastCommandArgs e)
        {
            CheckGroupExistArgs data = e as CheckGroupExistArgs;

            if (data != null)
            {
                if (CheckGroupExist(data.GroupName))
                {
                    e.Result = CommandResult.Fail;
                    e.ResultString = "같은 그룹이 존재합니다";
                }
                else
                {
                    e.Result = CommandResult.Success;
                }
            }
        }

        /// <summary>
        /// Ignores arguments of any other type. Otherwise every channel is updated through the
        /// channel list.
        /// </summary>
        public void OnUpdateAllChannelsCommand(PodcastCommandArgs e)
        {
            UpdateAllChannelsArgs data = e as UpdateAllChannelsArgs;

            if (data != null)
            {
                ChannelList.UpdateAllChannel();
            }
        }

        /// <summary>
        /// Shows a modal settings dialog seeded with the saved default auto-download count. Changes
        /// apply only when the dialog returns true.
        /// </summary>
        public void OnDownloadSettingCommand(PodcastCommandArgs e)
        {
            DownloadSettingArgs data = e as DownloadSettingArgs;

            if (data != null)
            {
                UpdateSettingDlg dlg = new UpdateSettingDlg(ChannelList);
                // Read from, and on OK written back to, the registry helper, so the default
                // survives restarts.
                dlg.DefaultAutoDownloadCount = PodcastRegistryHelper.DefaultAutoDownloadCount;
                EvvinorPopupFrame.Show(Application.Current.MainWindow, dlg, PodcastConstFactory.DOWNLOADSETTING, true);
                if (dlg.DialogResult)
                {
                    PodcastRegistryHelper.DefaultAutoDownloadCount = dlg.DefaultAutoDownloadCount;

                    UpdateSettingVM vm = dlg.DataContext as UpdateSettingVM;
                    if (vm == null)
                        return;

                    // Pairs settings and channels by position. The dialog's ChannelItems must list
                    // the same channels in the same order as ChannelCollection and have at least
                    // as many entries. A channel not using the default keeps its own AutoCount. A
                    // channel using the default keeps whatever AutoDownloadPostCount it had.
                    for (int i = 0; i < ChannelList.ChannelCollection.Count; i++)
                    {
                        AutoDownloadData autoDownData = vm.ChannelItems[i];
                        PodcastChannelInfo channelInfo = ChannelList.ChannelCollection[i];

                        channelInfo.UseDefaultSetting = autoDownData.IsDefaultUsed;

                        if (autoDownData.IsDefaultUsed == false)
                        {
                            channelInfo.AutoDownloadPostCount = autoDownData.AutoCount;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Exports the library list (groups and channels) as OPML to the file the user picks. The
        /// default folder under the user's Documents folder is created first if it does not exist,
        /// so the dialog can open in it.
        /// </summary>
        public void OnExportChannelListCommand(PodcastCommandArgs e)
        {
            ExportChannelListArgs data = e as ExportChannelListArgs;

            if (data != null)
            {
                string defaultFolderPath = string.Format(@"{0}\Samsung\Evvinor\Podcast", Environment.GetFolderPath(Environment.SpecialFolder.Personal));

                if (System.IO.Directory.Exists(defaultFolderPath) == false)
                {
                    System.IO.Directory.CreateDirectory(defaultFolderPath);
                }

                string filePath = string.Format(@"{0}\Podcast.opml", defaultFolderPath);
                filePath = GetSaveOpmlFileName(new StringBuilder(filePath), 0).ToString();

                // The dialog starts in the default folder and offers OPML files first. Nothing is
                // written if the user cancels.
                Evvinor.Common.MainUI.SaveFileDialog dlg = new Evvinor.Common.MainUI.SaveFileDialog();
                dlg.InitialDirectory = defaultFolderPath;
                dlg.Filter = "OPML Files (*.opml)|*.opml|All files|*.*";

                if (dlg.ShowDialog())
                {
                    // Writes LibraryAreaItemList, the top-level list of groups and ungrouped
                    // channels, rather than the flat channel collection.
                    OpmlParser.WriteOpmlFileFromLibraryAreaList(dlg.FileName, ChannelList.LibraryAreaItemList);

                    PopupHelper.MessageBoxPopup(Res.MSG_PodcastExportChannelListComplete, Res.MNU_PodcastExportChannelList, MessageBoxOption.OK);
                }
            }
        }

        /// <summary>
        /// Returns the given path unchanged when no such file exists. Otherwise it tries "name
        /// (n).ext" with n counting up from i + 1 until a free name is found. For example, with
        /// Podcast.opml and "Podcast (1).opml" both present, the first call tries n = 1, recurses
        /// with i = 1, and returns "Podcast (2).opml". Each taken number adds one level of
        /// recursion.
        /// </summary>
        private StringBuilder GetSaveOpmlFileName(StringBuilder filePath, int i)
        {
            StringBuilder retVal = filePath;
            if (File.Exists(filePath.ToString()))
            {
                string fileFormatName = "{0} ({1}){2}";
                string fileNameWithoutExtension = Path.GetFileNameWithoutExtension(filePath.ToString());

                // The base name always comes from the original path, so numbers don't pile up. The
                // result is "Podcast (2).opml", not "Podcast (1) (2).opml".
                StringBuilder fileName = new StringBuilder(string.Format(fileFormatName, fileNameWithoutExtension, (++i).ToString(), Path.GetExtension(filePath.ToString())));
                StringBuilder currentPath = new StringBuilder(string.Format(@"{0}\{1}", Path.GetDirectoryName(filePath.ToString()), fileName.ToString()));

                if (File.Exists(currentPath.ToString()))
                {
                    // Recurses with the original path and the incremented i, so the next attempt
                    // uses n + 1.
                    retVal = GetSaveOpmlFileName(filePath, i);
                }
                else
                {
                    retVal = currentPath;
                }

            }

            return retVal;
        }

        /// <summary>
        /// Each imported channel is added by URL. Items that aren't channels are skipped. One
        /// failed add does not stop the others. It only switches the final message to the variant
        /// that mentions channels that already exist.
        /// </summary>
        public void OnImportChannelListCommand(PodcastCommandArgs e)
        {
            ImportChannelListArgs data = e as ImportChannelListArgs;

            if (data != null)
            {
                ImportChannelList dlg = new ImportChannelList();
                EvvinorPopupFrame.Show(Application.Current.MainWindow, dlg, Res.MNU_PodcastImportChannelList);

                if (dlg.DialogResult)
                {
                    bool didImportSuccess = true;

                    foreach (var item in dlg.ImportChannelItems)
                    {
                        if (item is PodcastChannelInfo)
                        {
                            // AddChannel(string) returns false for a URL it does not add. Those
                            // URLs are counted as failures here, and the loop continues.
                            if (ChannelList.AddChannel(((PodcastChannelInfo)item).ChannelURL) == false)
                            {
                                didImportSuccess = false;
                            }
                        }
                    }

                    if (didImportSuccess)
                    {
                        PopupHelper.MessageBoxPopup(Res.MSG_PodcastImportChannelListComplete, Res.MNU_PodcastImportChannelList, MessageBoxOption.OK);
                    }
                    else
                    {
                        PopupHelper.MessageBoxPopup(Res.MSG_PodcastImportChannelListCompleteWithoutExist, Res.MNU_PodcastImportChannelList, MessageBoxOption.OK);
                    }
                }
            }
        }

        /// <summary>
        /// Applies a drag-and-drop reorder. TwoDepthIndex -1 means the drop was into the top-level
        /// list at OneDepthIndex. Any other value means the drop was inside the group at
        /// OneDepthIndex, at position TwoDepthIndex. Dragged items are placed one after another, in
        /// selection order, from the drop point. Sort order is recomputed at the end, even when the
        /// argument has the wrong type.
        /// </summary>
        public void OnChangedPositionCommand(PodcastCommandArgs e)
        {
            ChangedPositionArgs data = e as ChangedPositionArgs;

            if (data != null)
            {
                // Top-level drops can move groups and channels. Channels dropped here leave any
                // group they were in.
                if (data.TwoDepthIndex == -1)
                {
                    // dropped on one-depth
                    int targetIndex = data.OneDepthIndex;

                    foreach (var target in data.Target)
                    {
                        if (target is PodcastGroupInfo)
                        {
                            PodcastGroupInfo groupInfo = (PodcastGroupInfo)target;

                            // Groups not found in the top-level list are ignored.
                            int indexInLibraryAreaItemList = ChannelList.LibraryAreaItemList.IndexOf(groupInfo);
                            if (indexInLibraryAreaItemList >= 0)
                            {
                                #region sort order

                                // ObservableCollection.Move removes the item before inserting it,
                                // which shifts later indexes down by one. For example, in
                                // [A,B,C,D], dropping A before D (index 3) moves A to index 2,
                                // giving [B,C,A,D], with A just before D as intended.
                                if (indexInLibraryAreaItemList < targetIndex)
                                {
                                    targetIndex = targetIndex - 1;
                                }

                                #endregion

                                ChannelList.LibraryAreaItemList.Move(indexInLibraryAreaItemList, targetIndex);

                                // The next dragged item goes right after this one, so a multi-item
                                // drag keeps its order.
                                targetIndex = ChannelList.LibraryAreaItemList.IndexOf(groupInfo) + 1;
                            }
                        }
                        else if (target is PodcastChannelInfo)
                        {
                            PodcastChannelInfo channelInfo = (PodcastChannelInfo)target;

                            #region remove channel in group list

                            // A channel may be listed inside any group. It is removed from every
                            // group's child list before it is placed at the top level.
                            foreach (var item in ChannelList.LibraryAreaItemList)
                            {
                                if (item is PodcastGroupInfo)
                                {
                                    PodcastGroupInfo groupInfo = (PodcastGroupInfo)item;

                                    if (groupInfo.ChildChannelList.IndexOf(channelInfo) >= 0)
                                    {
                                        groupInfo.ChildChannelList.Remove(channelInfo);
                                    }
                                }
                            }

                            #endregion

                            // A channel already at the top level is moved, with the same one-step
                            // adjustment as for groups. A channel that came out of a group is
                            // inserted at the drop index.
                            int indexInLibraryAreaItemList = ChannelList.LibraryAreaItemList.IndexOf(channelInfo);
                            if (indexInLibraryAreaItemList >= 0)
                            {
                                #region sort order

                                if (indexInLibraryAreaItemList < targetIndex)
                                {
                                    targetIndex = targetIndex - 1;
                                }

                                #endregion

                                ChannelList.LibraryAreaItemList.Move(indexInLibraryAreaItemList, targetIndex);
                            }
                            else
                            {
                                ChannelList.LibraryAreaItemList.Insert(targetIndex, channelInfo);
                            }

                            targetIndex = ChannelList.LibraryAreaItemList.IndexOf(channelInfo) + 1;

                            // GroupNID -1 marks the channel as ungrouped. The change is saved to
                            // the database immediately.
                            channelInfo.GroupNID = -1;

                            PodcastDBHelper.UpdateChannel(channelInfo);
                        }
                    }
                }
                else
                {
                    // dropped on two-depth
                    PodcastGroupInfo groupInfo = ChannelList.LibraryAreaItemList[data.OneDepthIndex] as PodcastGroupInfo;
                    // If the item at OneDepthIndex is not a group, the drop does nothing except
                    // recompute sort order.
                    if (groupInfo != null)
                    {
                        // Only channels can be dropped inside a group. Group targets are ignored
                        // in this branch.
                        int targetIndex = data.TwoDepthIndex;

                        foreach (var target in data.Target)
                        {
                            if (target is PodcastChannelInfo)
                            {
                                PodcastChannelInfo channelInfo = (PodcastChannelInfo)target;

                                #region remove channel in group list

                                // The target group is skipped here, so a channel already in it is
                                // moved within the group instead of being removed and inserted
                                // again.
                                foreach (var item in ChannelList.LibraryAreaItemList)
                                {
                                    if ((item is PodcastGroupInfo) && (item != groupInfo))
                                    {
                                        PodcastGroupInfo tmpGroupInfo = (PodcastGroupInfo)item;

                                        if (tmpGroupInfo.ChildChannelList.IndexOf(channelInfo) >= 0)
                                        {
                                            tmpGroupInfo.ChildChannelList.Remove(channelInfo);
                                        }
                                    }
                                }

                                #endregion

                                #region remove in one depth

                                // A channel that was at the top level is removed from there first,
                                // so it is never listed both at the top level and inside the
                                // group.
                                if (ChannelList.LibraryAreaItemList.IndexOf(channelInfo) >= 0)
                                {
                                    ChannelList.LibraryAreaItemList.Remove(channelInfo);
                                }


                                #endregion

                                int indexInChildChannelList = groupInfo.ChildChannelList.IndexOf(channelInfo);
                                if (indexInChildChannelList >= 0)
                                {
                                    #region sort order

                                    // Same index adjustment as the top-level Move: moving a child
                                    // down past its own position lowers the target by one.
                                    if (indexInChildChannelList < targetIndex)
                                    {
                                        targetIndex = targetIndex - 1;
                                    }

                                    #endregion

                                    groupInfo.ChildChannelList.Move(indexInChildChannelList, targetIndex);
                                }
                                else
                                {
                                    groupInfo.ChildChannelList.Insert(targetIndex, channelInfo);
                                }

                                // The next dragged channel goes right after this one in the group.
                                targetIndex = groupInfo.ChildChannelList.IndexOf(channelInfo) + 1;

                                // Links the channel to the group by the group's NID and saves the
                                // change.
                                channelInfo.GroupNID = groupInfo.NID;

                                PodcastDBHelper.UpdateChannel(channelInfo);
                            }
                        }
                    }
                }
            }

            // Always runs, after all moves, so stored order matches the new list positions.
            ChannelList.UpdateSortOrder();
        }

        public void OnGroupRenameCommand(PodcastCommandArgs e)
        {
            GroupRenameArgs data = e as GroupRenameArgs;

            if (data != null)
            {
                // 그룹 이름을 바꾸지 않았거나, 바꾸려는 이름과 같은 그룹이 없으면
                if ((data.NewGroupName == data.GroupInfo.Name) || (CheckGroupExist(data.NewGroupName) == false))
                {
                    // Keeping the same name counts as success, so an unchanged rename is not
                    // rejected as a duplicate of itself. A name used by another group fails with
                    // the localized two-line message.
                    ChannelList.RenameGroup(data.GroupInfo, data.NewGroupName);

                    data.Result = CommandResult.Success;
                }
                else
                {
                    data.Result = CommandResult.Fail;
                    data.ResultString = Res.MSG_PodcastExistGroup + "\n" +
                                        Res.MSG_PodcastInsertOrderName;
                }
            }
        }

        /// <summary>
        /// A group target updates each of its child channels. A channel target updates itself.
        /// Posts and other items are ignored. An empty target list does nothing.
        /// </summary>
        public void OnUpdateCommand(PodcastCommandArgs e)
        {
            UpdateArgs data = e as UpdateArgs;

            if (data != null)
            {
                if ((data != null) && (data.Target.Count > 0))
                {
                    foreach (var item in data.Target)
                    {
                        if (item is PodcastGroupInfo)
                        {
                            PodcastGroupInfo groupInfo = (PodcastGroupInfo)item;

                            foreach (var channelInfo in groupInfo.ChildChannelList)
                            {
                                ChannelList.UpdateChannel(channelInfo);
                            }
                        }
                        else if (item is PodcastChannelInfo)
                        {
                            PodcastChannelInfo channelInfo = (PodcastChannelInfo)item;

                            ChannelList.UpdateChannel(channelInfo);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Starts downloads for every selected item that has no local file yet. The item can be a
        /// post, the post behind a download entry, or every post of a selected channel. Items that
        /// already have a file path are skipped, so repeating the command does not download them
        /// again. Media is assumed to be non-null on every post reached here.
        /// </summary>
        public void OnDownloadCommand(PodcastCommandArgs e)
        {
            DownloadArgs data = e as DownloadArgs;

            if (data != null)
            {
                // The loop runs over a snapshot, so later changes to data.PostItem do not affect
                // which items are processed.
                List<object> checkedList = new List<object>();

                foreach (var target in data.PostItem)
                {
                    checkedList.Add(target);
                }

                foreach (object target in checkedList)
                {
                    if (target is PodcastDownloadInfo)
                    {
                        PodcastPostItem postItem = ((PodcastDownloadInfo)target).PostInfo;
                        if ((postItem.Media.FilePath == null) || (postItem.Media.FilePath.Length == 0))
                        {
                            DownloadPost(postItem);
                        }
                    }
                    else if (target is PodcastPostItem)
                    {
                        PodcastPostItem postItem = (PodcastPostItem)target;
                        if ((postItem.Media.FilePath == null) || (postItem.Media.FilePath.Length == 0))
                        {
                            DownloadPost(postItem);
                        }
                    }
                    else if (target is PodcastChannelInfo)
                    {
                        foreach (PodcastPostItem postItem in ((PodcastChannelInfo)target).ChannelItemCollection)
                        {
                            if ((postItem.Media.FilePath == null) || (postItem.Media.FilePath.Length == 0))
                            {
                                DownloadPost(postItem);
                            }
                        }
                    }
                }
            }
        }


        /// <summary>
        /// After a yes/no confirmation, cancels each selected post's download. A selected download
        /// entry stands for its post. Channels and groups are ignored.
        /// </summary>
        public void OnCancelDownloadCommand(PodcastCommandArgs e)
        {
            CancelDownloadArgs data = e as CancelDownloadArgs;

            if (data != null)
            {
                if ((data != null) && (data.Target.Count > 0))
                {
                    if (PopupHelper.MessageBoxPopup(Res.MSG_PodcastCancelDownload, Res.MNU_Notice, MessageBoxOption.YESNO) == MessageBoxResult.Yes)
                    {
                        List<object> checkedList = new List<object>();

                        foreach (var target in data.Target)
                        {
                            checkedList.Add(target);
                        }

                        foreach (var target in checkedList)
                        {
                            PodcastPostItem postItem = null;

                            if (target is PodcastDownloadInfo)
                            {
                                postItem = ((PodcastDownloadInfo)target).PostInfo;
                            }
                            else if (target is PodcastPostItem)
                            {
                                postItem = (PodcastPostItem)target;
                            }

                            if (postItem != null)
                            {
                                // Loops over an array copy because the same collection is changed
                                // inside the loop.
                                PodcastDownloadInfo[] downloadingPodcastList = DownloadBox.DownloadFileCollection.ToArray();
                                foreach (var podcast in downloadingPodcastList)
                                {
                                    if (podcast.PostInfo == postItem)
                                    {
                                        // Removing and re-adding moves the entry for this post to
                                        // the end of the download list. Then break stops at the
                                        // first entry matching the post.
                                        DownloadBox.DownloadFileCollection.Remove(podcast);
                                        DownloadBox.DownloadFileCollection.Add(podcast);
                                        break;
                                    }
                                }

                                // Runs even when the post has no entry in the download list.
                                postItem.CancelDownload();
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Deletes a mixed selection after a kind-specific confirmation. The first group found
        /// decides the prompt for the whole selection. Otherwise any channel decides it. Otherwise
        /// any download entry does. Otherwise the post prompt is used. An argument of the wrong
        /// type sets Fail.
        /// </summary>
        public void OnDeleteCommand(PodcastCommandArgs e)
        {
            DeleteArgs data = e as DeleteArgs;

            if (data != null)
            {
                // Works on a copy of the targets, because the deletes below change collections
                // that data.Target may be built from.
                object[] copiedTarget = new object[data.Target.Count];
                data.Target.CopyTo(copiedTarget, 0);

                bool isOnlyChannelItem = false;
                bool isOnlyGroupItem = false;
                bool isOnlyDownloadInfo = false;

                int postItemCount = 0;
                int downloadInfoCount = 0;
                bool mediaFileExistPost = false;

                foreach (var item in copiedTarget)
                {
                    if (item is PodcastGroupInfo)
                    {
                        isOnlyGroupItem = true;
                        PodcastGroupInfo groupInfo = (PodcastGroupInfo)item;
                        foreach (PodcastChannelInfo channelInformation in groupInfo.ChildChannelList)
                        {
                            foreach (PodcastPostItem postInformation in channelInformation.ChannelItemCollection)
                            {
                                if ((postInformation.Media.FilePath != null) && (postInformation.Media.FilePath.Length > 0))
                                {
                                    mediaFileExistPost = true;
                                    break;
                                }
                            }
                            if (mediaFileExistPost)
                            {
                                break;
                            }
                        }
                        // This break leaves the outer loop at the first group. Items after it are
                        // not classified, though they are all still deleted below.
                        break;
                    }
                    else if (item is PodcastChannelInfo)
                    {
                        isOnlyChannelItem = true;
                        PodcastChannelInfo channelInfo = (PodcastChannelInfo)item;
                        foreach (PodcastPostItem postInformation in channelInfo.ChannelItemCollection)
                        {
                            if ((postInformation.Media.FilePath != null) && (postInformation.Media.FilePath.Length > 0))
                            {
                                mediaFileExistPost = true;
                                break;
                            }
                        }
                        postItemCount++;
                    }
                    else if (item is PodcastPostItem)
                    {
                        PodcastPostItem postInformation = (PodcastPostItem)item;
                        if ((postInformation.Media.FilePath != null) && (postInformation.Media.FilePath.Length > 0))
                        {
                            mediaFileExistPost = true;
                        }
                        postItemCount++;
                    }
                    else if (item is PodcastDownloadInfo)
                    {
                        PodcastDownloadInfo downloadInfo = (PodcastDownloadInfo)item;
                        isOnlyDownloadInfo = true;

                        // Only entries in the Cancel, StandBy or Error state count toward the
                        // number shown in the prompt. These are the same states that are deleted
                        // below.
                        if ((downloadInfo.DownloadStatus == PodcastDownloadStatus.Cancel)
                            || (downloadInfo.DownloadStatus == PodcastDownloadStatus.StandBy)
                            || (downloadInfo.DownloadStatus == PodcastDownloadStatus.Error))
                        {
                            downloadInfoCount++;
                        }
                    }
                }

                // Starts as Yes, so when a prompt is skipped because of the "don't ask again"
                // setting, the delete goes ahead.
                MessageBoxResult msgResult = MessageBoxResult.Yes;

                if (isOnlyGroupItem)
                {
                    // The group, channel and post prompts all share one
                    // CommonSettings.DoNotAskLater flag, so ticking the box in any of them stops
                    // all three prompts.
                    bool dontAsk = CommonSettings.DoNotAskLater;
                    if (dontAsk == false)
                    {
                        CheckBoxDlg dlg = new CheckBoxDlg(Res.MSG_PodcastDeleteGroup, Res.MNU_CheckboxText, dontAsk);
                        EvvinorPopupFrame.Show(Application.Current.MainWindow, dlg, Res.MNU_Delete, true);
                        try
                        {
                            // The checkbox is saved whether the dialog was accepted or declined.
                            CommonSettings.DoNotAskLater = dlg.IsChecked;
                            Settings.Default.Save();
                        }
                        catch (Exception ex)
                        {
                            // A failed save is logged and ignored. The dialog's answer still
                            // decides whether to delete.
                            THNRLogger.Log(ex.Message);
                        }

                        if (dlg.DialogResult)
                        {
                            msgResult = MessageBoxResult.Yes;
                        }
                        else
                        {
                            msgResult = MessageBoxResult.No;
                            data.Result = CommandResult.Fail;
                        }
                    }
                }
                else if (isOnlyChannelItem)
                {
                    string deleteMessage = string.Format(Res.MSG_PodcastDeleteEpisod);
                    bool dontAsk = CommonSettings.DoNotAskLater;
                    if (dontAsk == false)
                    {
                        CheckBoxDlg dlg = new CheckBoxDlg(deleteMessage, Res.MNU_CheckboxText, dontAsk);
                        EvvinorPopupFrame.Show(Application.Current.MainWindow, dlg, Res.MNU_Delete, true);
                        try
                        {
                            CommonSettings.DoNotAskLater = dlg.IsChecked;
                            Settings.Default.Save();
                        }
                        catch (Exception ex)
                        {
                            THNRLogger.Log(ex.Message);
                        }

                        if (dlg.DialogResult)
                        {
                            msgResult = MessageBoxResult.Yes;
                        }
                        else
                        {
                            msgResult = MessageBoxResult.No;
                            data.Result = CommandResult.Fail;
                        }
                    }
                    
                } 
                else if (isOnlyDownloadInfo)
                {
                    // Download entries always get a yes/no prompt, with the count of deletable
                    // entries in the message. This prompt ignores the shared "don't ask again"
                    // flag.
                    string deleteMessage = string.Format(Res.MSG_PodcastDeletePost, downloadInfoCount);
                    msgResult = PopupHelper.MessageBoxPopup(deleteMessage, Res.MNU_Delete, MessageBoxOption.YESNO);
                }
                else
                {
                    string deleteMessage = string.Format(Res.MSG_DeleteEpisodatPC);

                    bool dontAsk = CommonSettings.DoNotAskLater;
                    if (dontAsk == false)
                    {
                        CheckBoxDlg dlg = new CheckBoxDlg(deleteMessage, Res.MNU_CheckboxText, dontAsk);
                        EvvinorPopupFrame.Show(Application.Current.MainWindow, dlg, Res.MNU_Delete, true);

                        try
                        {
                            CommonSettings.DoNotAskLater = dlg.IsChecked;
                            Settings.Default.Save();
                        }
                        catch (Exception ex)
                        {
                            THNRLogger.Log(ex.Message);
                        }

                        if (dlg.DialogResult)
                        {
                            msgResult = MessageBoxResult.Yes;
                        }
                        else
                        {
                            msgResult = MessageBoxResult.No;
                            data.Result = CommandResult.Fail;
                        }
                    }
                }
                
                // Declining any prompt sets Result to Fail and deletes nothing. Accepting leaves
                // Result as it was.
                if(msgResult == MessageBoxResult.Yes)
                {
                    // Stays false for every delete below, so each delete is told not to remove
                    // downloaded media files.
                    bool deleteDownloadedFile = false;

                    foreach (var item in copiedTarget)
                    {
                        if (item is PodcastPostItem)
                        {
                            PodcastPostItem postItem = (PodcastPostItem)item;

                            // The unread count is refreshed after each post is deleted.
                            ChannelList.DeletePost(postItem, deleteDownloadedFile);

                            ChannelList.UpdateUnreadPostCount(postItem.ChannelURL);
                        }
                        else if (item is PodcastDownloadInfo)
                        {
                            PodcastDownloadInfo downloadInfo = (PodcastDownloadInfo)item;

                            // Download entries in any other state, such as one still downloading,
                            // are left in place even after the user agreed to delete.
                            if ((downloadInfo.DownloadStatus == PodcastDownloadStatus.Cancel) ||
                                (downloadInfo.DownloadStatus == PodcastDownloadStatus.StandBy) ||
                                (downloadInfo.DownloadStatus == PodcastDownloadStatus.Error))
                            {
                                DownloadBox.DeleteDownloadInfo(downloadInfo);
                            }
                        }
                        else if (item is PodcastChannelInfo)
                        {
                            PodcastChannelInfo channelInfo = (PodcastChannelInfo)item;

                            ChannelList.DeleteChannel(channelInfo, deleteDownloadedFile);
                        }
                        else if (item is PodcastGroupInfo)
                        {
                            PodcastGroupInfo groupInfo = (PodcastGroupInfo)item;

                            ChannelList.DeleteGroup(groupInfo, deleteDownloadedFile);
                        }
                    }
                }                
            }
            else
            {
                e.Result = CommandResult.Fail;
            }
        }

        /// <summary>
        /// After confirmation, turns off the subscription flag for each selected channel and for
        /// every channel of each selected group, and saves it. Each such channel then loses the
        /// posts that were never downloaded. Downloaded posts stay.
        /// </summary>
        public void OnCancelSubscriptionCommand(PodcastCommandArgs e)
        {
            CancelSubscriptionArgs data = e as CancelSubscriptionArgs;

            if (data != null)
            {
                if (PopupHelper.MessageBoxPopup(PodcastConstFactory.CANCELSUBSCRIPTIONMESSAGE, PodcastConstFactory.CANCELSUBSCRIPTION, MessageBoxOption.YESNO) == MessageBoxResult.Yes)
                {
                    if ((data != null) && (data.Target.Count > 0))
                    {
                        foreach (var item in data.Target)
                        {
                            if (item is PodcastChannelInfo)
                            {
                                PodcastChannelInfo channelInfo = (PodcastChannelInfo)item;
                                // The database is updated before posts are removed.
                                channelInfo.SubscriptChannel = false;
                                PodcastDBHelper.UpdateChannel(channelInfo);

                                // Loops over an array copy, because DeletePost may remove posts
                                // from the collection being looped over.
                                PodcastPostItem[] postItemCollection = channelInfo.ChannelItemCollection.ToArray();
                                foreach (var postItem in postItemCollection)
                                {
                                    // Only posts without a local file are removed, and false tells
                                    // DeletePost not to touch any files.
                                    if ((postItem.Media.FilePath == null) || (postItem.Media.FilePath.Length == 0))
                                    {
                                        ChannelList.DeletePost(postItem, false);
                                    }
                                }
                            }
                            else if (item is PodcastGroupInfo)
                            {
                                PodcastGroupInfo groupInfo = (PodcastGroupInfo)item;

                                foreach (var channelInfo in groupInfo.ChildChannelList)
                                {
                                    channelInfo.SubscriptChannel = false;
                                    PodcastDBHelper.UpdateChannel(channelInfo);

                                    PodcastPostItem[] postItemCollection = channelInfo.ChannelItemCollection.ToArray();
                                    foreach (var postItem in postItemCollection)
                                    {
                                        if ((postItem.Media.FilePath == null) || (postItem.Media.FilePath.Length == 0))
                                        {
                                            ChannelList.DeletePost(postItem, false);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Turns subscription on, saves it, and updates each selected channel and each child
        /// channel of a selected group right away. No confirmation is asked.
        /// </summary>
        public void OnSubscriptionCommand(PodcastCommandArgs e)
        {
            SubscriptionArgs data = e as SubscriptionArgs;

            if (data != null)
            {
                if ((data != null) && (data.Target.Count > 0))
                {
                    foreach (var item in data.Target)
                    {
                        if (item is PodcastChannelInfo)
                        {
                            PodcastChannelInfo channelInfo = (PodcastChannelInfo)item;
                            // Only directly selected channels get LastUpdateDate reset to
                            // DateTime.MinValue before the update. Channels reached through a
                            // group keep theirs.
                            channelInfo.LastUpdateDate = DateTime.MinValue;
                            channelInfo.SubscriptChannel = true;
                            PodcastDBHelper.UpdateChannel(channelInfo);
                            ChannelList.UpdateChannel(channelInfo);
                        }
                        else if (item is PodcastGroupInfo)
                        {
                            PodcastGroupInfo groupInfo = (PodcastGroupInfo)item;

                            foreach (var channelInfo in groupInfo.ChildChannelList)
                            {
                                channelInfo.SubscriptChannel = true;
                                PodcastDBHelper.UpdateChannel(channelInfo);
                                ChannelList.UpdateChannel(channelInfo);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Marks New posts as read (Default). Posts in any other status are left alone, so posts
        /// that are NotDownloaded stay that way.
        /// </summary>
        public void OnReadContentsCommand(PodcastCommandArgs e)
        {
            ReadContentsArgs data = e as ReadContentsArgs;

            if (data != null)
            {
                if ((data != null) && (data.Target.Count > 0))
                {
                    foreach (var item in data.Target)
                    {
                        if (item is PodcastPostItem)
                        {
                            PodcastPostItem postItem = (PodcastPostItem)item;

                            // Only a post that actually changes is saved and has its channel's
                            // unread count refreshed, which avoids writes for posts already read.
                            if (postItem.Status == PodcastPostItemStatus.New)
                            {
                                postItem.Status = PodcastPostItemStatus.Default;

                                PodcastDBHelper.UpdatePost(postItem);

                                ChannelList.UpdateUnreadPostCount(postItem.ChannelURL);
                            }
                        }
                        else if (item is PodcastChannelInfo)
                        {
                            PodcastChannelInfo channelInfo = (PodcastChannelInfo)item;

                            foreach (PodcastPostItem postItem in channelInfo.ChannelItemCollection)
                            {
                                if (postItem.Status == PodcastPostItemStatus.New)
                                {
                                    postItem.Status = PodcastPostItemStatus.Default;
                                    PodcastDBHelper.UpdatePost(postItem);
                                }
                            }
                            // For channels, the unread count is refreshed once after the loop,
                            // through the channel-object overload.
                            ChannelList.UpdateUnreadPostCount(channelInfo);
                        }
                        else if (item is PodcastGroupInfo)
                        {
                            PodcastGroupInfo groupInfo = (PodcastGroupInfo)item;

                            foreach (PodcastChannelInfo channelInfo in groupInfo.ChildChannelList)
                            {
                                foreach (PodcastPostItem postItem in channelInfo.ChannelItemCollection)
                                {
                                    if (postItem.Status == PodcastPostItemStatus.New)
                                    {
                                        postItem.Status = PodcastPostItemStatus.Default;
                                        PodcastDBHelper.UpdatePost(postItem);
                                    }
                                }
                                ChannelList.UpdateUnreadPostCount(channelInfo);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The mirror of OnReadContentsCommand: Default posts go back to New. Other statuses are
        /// untouched and unread counts are refreshed the same way.
        /// </summary>
        public void OnUnReadContentsCommand(PodcastCommandArgs e)
        {
            UnReadContentsArgs data = e as UnReadContentsArgs;

            if (data != null)
            {
                if ((data != null) && (data.Target.Count > 0))
                {
                    foreach (var item in data.Target)
                    {
                        if (item is PodcastPostItem)
                        {
                            PodcastPostItem postItem = (PodcastPostItem)item;

                            if (postItem.Status == PodcastPostItemStatus.Default)
                            {
                                postItem.Status = PodcastPostItemStatus.New;

                                PodcastDBHelper.UpdatePost(postItem);

                                ChannelList.UpdateUnreadPostCount(postItem.ChannelURL);
                            }
                        }
                        else if (item is PodcastChannelInfo)
                        {
                            PodcastChannelInfo channelInfo = (PodcastChannelInfo)item;

                            foreach (PodcastPostItem postItem in channelInfo.ChannelItemCollection)
                            {
                                if (postItem.Status == PodcastPostItemStatus.Default)
                                {
                                    postItem.Status = PodcastPostItemStatus.New;
                                    PodcastDBHelper.UpdatePost(postItem);
                                }
                            }
                            ChannelList.UpdateUnreadPostCount(channelInfo);
                        }
                        else if (item is PodcastGroupInfo)
                        {
                            PodcastGroupInfo groupInfo = (PodcastGroupInfo)item;

                            foreach (PodcastChannelInfo channelInfo in groupInfo.ChildChannelList)
                            {
                                foreach (PodcastPostItem postItem in channelInfo.ChannelItemCollection)
                                {
                                    if (postItem.Status == PodcastPostItemStatus.Default)
                                    {
                                        postItem.Status = PodcastPostItemStatus.New;
                                        PodcastDBHelper.UpdatePost(postItem);
                                    }
                                }
                                ChannelList.UpdateUnreadPostCount(channelInfo);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Opens the channel info dialog bound to the channel list. The target channel is saved to
        /// the database only if the dialog returns true.
        /// </summary>
        public void OnChannelInfoCommand(PodcastCommandArgs e)
        {
            ChannelInfoArgs data = e as ChannelInfoArgs;

            if (data != null)
            {
                ChannelInfo dlg = new ChannelInfo();
                dlg.DataContext = ChannelList;
                dlg.PodCastChannelInfo = data.Target;
                EvvinorPopupFrame.Show(Application.Current.MainWindow, dlg, PodcastConstFactory.CHANNELINFO, true);
                if (dlg.DialogResult)
                {
                    PodcastDBHelper.UpdateChannel(data.Target);
                }
            }
        }

        #endregion

        public void OnBurnCDDataCommand(PodcastCommandArgs e)
        {
            BurnCDDataArgs data = e as BurnCDDataArgs;

            if (data != null)
            { }
        }

        public void OnBurnCDAudioCommand(PodcastCommandArgs e)
        {
            BurnCDAudioArgs data = e as BurnCDAudioArgs;

            if (data != null)
            { }
        }

        public void OnBurnCDOpenCommand(PodcastCommandArgs e)
        {
        }

        public void OnSendToDeviceOpenCommand(PodcastCommandArgs e)
        {
        }

        /// <summary>
        /// Sorts posts into those already on the device and those that must be sent. Posts that
        /// must be sent are added to transferItems, a list owned by the caller that is not cleared
        /// here. With the Podcast app on the device, a post counts as present only when all three
        /// checks pass: the channel's XML exists, the XML mentions the media file name, and the
        /// media file is in the channel folder. Without it, only the media file in the music or
        /// video folder is checked. An empty items list returns ALL.
        /// </summary>
        public ExistMedia ExistMediaInDevice(IEnumerable<PodcastPostItem> items, PodcastDeviceDriveInfo device, List<PodcastPostItem> transferItems)
        {
            IDeviceHelper deviceHelper = Podcast.Plugin.PluginHost.DeviceCenter.GetDeviceHelper(device.DeviceConnectionInfo.Parent);

            bool noneExist = true;
            bool allExist = true;

            // Podcast-app devices keep one folder per channel under the podcast folder. The folder
            // and XML names come from the channel title run through ConvertAvailableFileName.
            if (deviceHelper.CheckSupportApp(DeviceServiceEnum.Podcast))
            {
                var folderEpisode = deviceHelper.GetDefaultFolderFromMediaType(device.DeviceConnectionInfo, EMediaType.Podcast, VolumeInfo.MainSD);
                foreach (var post in items)
                {
                    string channelFolder = folderEpisode + "\\" + PodcastUtil.ConvertAvailableFileName(post.ChannelTitle);
                    string podcastFilePath = deviceHelper.IsExistFileInDevice(device.DeviceConnectionInfo, channelFolder,
                        PodcastUtil.ConvertAvailableFileName(post.ChannelTitle) + ".xml", false, true);

                    // No XML means the channel was never sent, so the post goes to the transfer
                    // list without any further checks.
                    if (podcastFilePath == null)
                    {
                        transferItems.Add(post);
                        allExist = false;
                        continue;
                    }

                    StringBuilder sb = new StringBuilder();
                    // The returned device path is opened with File.OpenText, so it must be
                    // readable from the PC. All lines are lowercased and joined without separators
                    // before searching.
                    StreamReader f = File.OpenText(podcastFilePath);
                    string line = null;

                    while ((line = f.ReadLine()) != null)
                    {
                        sb.Append(line.ToLower());
                    }
                    f.Close();

                    // A plain substring test on the lowercased file name. For example, "ep1.mp3"
                    // also matches XML text containing "ep1.mp3x".
                    if (!sb.ToString().Contains(Path.GetFileName(post.Media.FilePath).ToLower()))
                    {
                        transferItems.Add(post);
                        allExist = false;
                        continue;
                    }

                    // Even when the XML lists the episode, the media file itself must still be in
                    // the channel folder.
                    string mediaPath = deviceHelper.IsExistFileInDevice(device.DeviceConnectionInfo, channelFolder,
                        Path.GetFileName(post.Media.FilePath), false, false);

                    if (string.IsNullOrEmpty(mediaPath))
                    {
                        transferItems.Add(post);
                        allExist = false;
                        continue;
                    }
                    else
                    {
                        noneExist = false;
                        continue;
                    }
                }
            }
            else
            {
                // Without Podcast app support, posts go to the device's default video folder if
                // they are Video and to the music folder otherwise, including audio posts and
                // posts of type Nothing.
                foreach (var post in items)
                {
                    EMediaType selectType = EMediaType.Music;
                    if (post.Media.MediaType == MediaType.Video)
                    {
                        selectType = EMediaType.Video;
                    }

                    var folder = deviceHelper.GetDefaultFolderFromMediaType(device.DeviceConnectionInfo, selectType, VolumeInfo.MainSD);
                    string mediaPath = deviceHelper.IsExistFileInDevice(device.DeviceConnectionInfo, folder,
                        Path.GetFileName(post.Media.FilePath), false, false);

                    if (!string.IsNullOrEmpty(mediaPath))
                    {
                        noneExist = false;
                        continue;
                    }

                    transferItems.Add(post);
                    allExist = false;
                }

            }

            // ALL is checked first, so a list in which every post was found reports ALL, never
            // EXIST.
            if (allExist)
            {
                return ExistMedia.ALL;
            }
            else if (noneExist)
            {
                return ExistMedia.NONE;
            }

            return ExistMedia.EXIST;
        }

        /// <summary>
        /// Sends posts to the device. With the Podcast app, files are grouped into per-channel
        /// folders and the channel XMLs follow. Without it, the media files are sent as one batch.
        /// The argument must be a List&lt;PodcastPostItem&gt;, because any other collection type
        /// makes the method return without sending anything.
        /// </summary>
        private void SendPostToDevice(IEnumerable<PodcastPostItem> requestItems, PodcastDeviceDriveInfo device)
        {
            var items = requestItems as List<PodcastPostItem>;
            if (items == null)
            {
                return;
            }

            IDeviceHelper deviceHelper = Podcast.Plugin.PluginHost.DeviceCenter.GetDeviceHelper(device.DeviceConnectionInfo.Parent);
            // Support for the device's music and video services decides which media files may be
            // sent. A post whose type is not supported is skipped.
            bool bSupportSyncMusic = deviceHelper.CheckSupportApp(DeviceServiceEnum.Music);
            bool bSupportSyncVideo = deviceHelper.CheckSupportApp(DeviceServiceEnum.Video);

            if (deviceHelper.CheckSupportApp(DeviceServiceEnum.Podcast))
            {
                // Posts are grouped by channel title, each as a guid with MergeFlagNone.
                // folderNameOfPodcastItems keeps the titles in the order they first appear,
                // because the transfer loop below relies on that order to know which channel comes
                // last.
                Dictionary<string, List<Interface.Sync.PostItemInfo>> podcastItems = new Dictionary<string, List<Interface.Sync.PostItemInfo>>();
                List<string> folderNameOfPodcastItems = new List<string>();

                foreach (var post in items)
                {
                    if (!podcastItems.ContainsKey(post.ChannelTitle))
                    {
                        podcastItems.Add(post.ChannelTitle, new List<Evvinor.Interface.Sync.PostItemInfo>());
                        folderNameOfPodcastItems.Add(post.ChannelTitle);
                    }

                    podcastItems[post.ChannelTitle].Add(
                       new Evvinor.Interface.Sync.PostItemInfo()
                       {
                           Flag = Interface.Sync.MergeFlag.MergeFlagNone,
                           PostGuid = post.Guid
                       });
                }

                // Asks the device helper for the XML files describing these channels and posts.
                // They are sent later, in the completion callback of the last channel's transfer.
                var xmlList = deviceHelper.GetPodcastXmlFileList(device.DeviceConnectionInfo, podcastItems);

                EMediaType tmpMediaType = default(EMediaType);

                for (int i = 0; i < folderNameOfPodcastItems.Count; i++ )
                {
                    var folderName = folderNameOfPodcastItems[i];

                    // The target folder is the channel title, made safe for file names, under the
                    // device's podcast folder.
                    var folderEpisode = deviceHelper.GetDefaultFolderFromMediaType(device.DeviceConnectionInfo, EMediaType.Podcast, VolumeInfo.MainSD)
                        + "\\" + PodcastUtil.ConvertAvailableFileName(folderName);

                    List<string> mediaFiles = new List<string>();

                    foreach (var post in items)
                    {
                        if (!post.ChannelTitle.Equals(folderName))
                        {
                            continue;
                        }

                        if (post.Media.MediaType == MediaType.Audio && bSupportSyncMusic == true)
                        {
                            mediaFiles.Add(post.Media.FilePath);
                        }
                        else if (post.Media.MediaType == MediaType.Video && bSupportSyncVideo == true)
                        {
                            mediaFiles.Add(post.Media.FilePath);
                        }
                        else if (post.Media.MediaType == MediaType.Nothing)
                        {
                            // When the post's media type is unknown, the file format is detected.
                            // A file flagged as both music and video is added twice when the
                            // device supports both.
                            tmpMediaType = Podcast.Plugin.PluginHost.FileFormatManager.RetrieveFileMediaType(post.Media.FilePath);

                            if ((tmpMediaType & EMediaType.Music) == EMediaType.Music)
                            {
                                if (bSupportSyncMusic)
                                {
                                    mediaFiles.Add(post.Media.FilePath);
                                }
                            }

                            if ((tmpMediaType & EMediaType.Video) == EMediaType.Video)
                            {
                                if (bSupportSyncVideo)
                                {
                                    mediaFiles.Add(post.Media.FilePath);
                                }
                            }
                        }
                    }

                    // A channel with nothing sendable is skipped.
                    if (mediaFiles.Count == 0 || mediaFiles.ToArray() == null)
                    {
                        continue;
                    }

                    // Only the last channel in folderNameOfPodcastItems gets a completion
                    // callback. If that channel has no sendable files, the skip above also skips
                    // the callback, and no XML is sent.
                    if ((folderNameOfPodcastItems.Count - 1) == i)
                    {
                        deviceHelper.TransferToDevice(device.DeviceConnectionInfo, mediaFiles.ToArray(), folderEpisode,
                                (info) =>
                                {
                                    // The XMLs are sent only after a Complete status. Otherwise
                                    // the callback just returns true.
                                    if (info.Status ==  CallStatus.Complete)
                                    {
                                        foreach (var xml in xmlList)
                                        {
                                            List<string> files = new List<string>();
                                            files.Add(xml);

                                            // The channel whose Title equals the XML's base name
                                            // adds its cover image to the same transfer, if the
                                            // image exists locally. If no channel matches, only
                                            // the XML is sent.
                                            foreach (var channel in this.ChannelList.ChannelCollection)
                                            {
                                                if (Path.GetFileNameWithoutExtension(xml).Equals(channel.Title))
                                                {
                                                    if (!File.Exists(channel.LocalImagePath))
                                                    {
                                                        break;
                                                    }
                                                    files.Add(channel.LocalImagePath);
                                                    break;
                                                }
                                            }

                                            var folderChannel = deviceHelper.GetDefaultFolderFromMediaType(device.DeviceConnectionInfo, EMediaType.Podcast, VolumeInfo.MainSD)
                                                + "\\" + Path.GetFileNameWithoutExtension(xml);

                                            var filePath = folderChannel + "\\" + Path.GetFileName(xml);

                                            // On a WLAN connection, an existing XML is deleted
                                            // before the new one is sent. On other connections the
                                            // transfer call handles the existing file.
                                            if (device.DeviceConnectionInfo.ConnectionMode == ConnectionMode.Wlan &&
                                                !string.IsNullOrEmpty(deviceHelper.IsExistFileInDevice(device.DeviceConnectionInfo, folderChannel, Path.GetFileName(xml), false, false)))
                                            {
                                                deviceHelper.Delete(device.DeviceConnectionInfo, filePath, null, null);
                                            }

                                            // The channel folder here comes from the XML file
                                            // name, not from ConvertAvailableFileName of the
                                            // title.
                                            deviceHelper.TransferToDevice(device.DeviceConnectionInfo, files.ToArray(), folderChannel, null, false);
                                        }
                                    }
                                    return true;
                                }, true, UserFileOverwriteDialog.PodCast_EpisodePhoto);
                    }
                    else if (mediaFiles.Count > 0)
                    {
                        // Channels other than the last are sent without a callback, using the
                        // episode-photo overwrite dialog option.
                        deviceHelper.TransferToDevice(device.DeviceConnectionInfo, mediaFiles.ToArray(), folderEpisode, null, true, UserFileOverwriteDialog.PodCast_EpisodePhoto);
                    }
                }
            }
            else
            {
                // Without Podcast app support, posts are filtered by type the same way and sent in
                // one call with no destination folder.
                List<string> mediaFiles = new List<string>();
                EMediaType tmpMediaType = default(EMediaType);

                foreach (var post in items)
                {
                    if (post.Media.MediaType == MediaType.Audio && bSupportSyncMusic == true)
                    {
                        mediaFiles.Add(post.Media.FilePath);
                    }
                    else if (post.Media.MediaType == MediaType.Video && bSupportSyncVideo == true)
                    {
                        mediaFiles.Add(post.Media.FilePath);
                    }
                    else if (post.Media.MediaType == MediaType.Nothing)
                    {
                        tmpMediaType = Podcast.Plugin.PluginHost.FileFormatManager.RetrieveFileMediaType(post.Media.FilePath);

                        if ((tmpMediaType & EMediaType.Music) == EMediaType.Music)
                        {
                            if (bSupportSyncMusic)
                            {
                                mediaFiles.Add(post.Media.FilePath);
                            }
                        }

                        if ((tmpMediaType & EMediaType.Video) == EMediaType.Video)
                        {
                            if (bSupportSyncVideo)
                            {
                                mediaFiles.Add(post.Media.FilePath);
                            }
                        }
                    }
                }

                if (mediaFiles.Count > 0)
                {
                    deviceHelper.TransferToDevice(device.DeviceConnectionInfo, mediaFiles.ToArray(), null, true);
                }
            }
        }

        /// <summary>
        /// Sends the selected posts' downloaded files to data.Device. A first pass checks whether
        /// any selected post has a local file and whether any lacks one. If at least one has a
        /// file, the user is warned when some do not, and the rest are collected and sent.
        /// Otherwise a message says there is nothing to send.
        /// </summary>
        public void OnSendToDeviceCommand(PodcastCommandArgs e)
        {
            SendToDeviceArgs data = e as SendToDeviceArgs;

            if (data != null)
            {
                bool isPostItemExist = false;
                bool isNotDownloadedPostItemExist = false;
                bool isChannel = false;

                // Groups are not inspected in this pass, so a selection holding only groups falls
                // through to the "no post items" message.
                foreach (var target in data.Target)
                {
                    if (target is PodcastPostItem)
                    {
                        isChannel = false;

                        PodcastPostItem postItem = (PodcastPostItem)target;

                        if ((postItem.Media != null) && (postItem.Media.FilePath != null) && (postItem.Media.FilePath.Length > 0))
                        {
                            isPostItemExist = true;
                        }
                        else
                        {
                            isNotDownloadedPostItemExist = true;
                        }
                    }
                    else if (target is PodcastDownloadInfo)
                    {
                        isChannel = false;

                        PodcastDownloadInfo downloadInfo = (PodcastDownloadInfo)target;

                        if ((downloadInfo.PostInfo != null) &&
                            (downloadInfo.PostInfo.Media != null) &&
                            (downloadInfo.PostInfo.Media.FilePath != null) &&
                            (downloadInfo.PostInfo.Media.FilePath.Length > 0))
                        {
                            isPostItemExist = true;
                        }
                        else
                        {
                            isNotDownloadedPostItemExist = true;
                        }
                    }
                    else if (target is PodcastChannelInfo)
                    {
                        // isChannel reflects the last post, download entry or channel examined. It
                        // chooses between the two "nothing to send" messages.
                        isChannel = true;

                        PodcastChannelInfo channelInfo = (PodcastChannelInfo)target;

                        foreach (PodcastPostItem postItem in channelInfo.ChannelItemCollection)
                        {
                            if ((postItem.Media != null) && (postItem.Media.FilePath != null) && (postItem.Media.FilePath.Length > 0))
                            {
                                isPostItemExist = true;
                            }
                            else
                            {
                                isNotDownloadedPostItemExist = true;
                            }
                        }
                    }
                }

                // Sending goes ahead if any post has a file, even when others don't. Posts without
                // files are the ones the warning mentions.
                if (isPostItemExist)
                {
                    if (isNotDownloadedPostItemExist)
                    {
                        string message = Res.MSG_PodcastNotDownloadFile + "\n" +
                                            Res.MSG_PodcastSendDeviceOnlyComplete;
                        PopupHelper.MessageBoxPopup(message, Res.MNU_Notice, MessageBoxOption.OK);
                    }

                    List<PodcastPostItem> targetItems = new List<PodcastPostItem>();

                    foreach (var target in data.Target)
                    {
                        if (target is PodcastPostItem)
                        {
                            PodcastPostItem postItem = (PodcastPostItem)target;

                            // Directly selected posts are picked by status (Default or New), not
                            // by file path. Posts are dropped when another collected post has the
                            // same Title.
                            if ((postItem.Status == PodcastPostItemStatus.Default) || (postItem.Status == PodcastPostItemStatus.New))
                            {
                                if (targetItems.Count > 0)
                                {
                                    // A linear duplicate check by Title, so two different episodes
                                    // with the same title send only the first.
                                    bool isDupItem = false;
                                    foreach (PodcastPostItem item in targetItems)
                                    {
                                        if (postItem.Title.Equals(item.Title))
                                        {
                                            isDupItem = true;
                                            break;
                                        }
                                    }

                                    if (!isDupItem)
                                    {
                                        targetItems.Add(postItem);                                        
                                    }
                                }
                                else
                                {
                                    targetItems.Add(postItem);
                                }
                            }
                        }
                        else if (target is PodcastDownloadInfo)
                        {
                            PodcastDownloadInfo downloadInfo = (PodcastDownloadInfo)target;

                            // Download entries with a local file are added without the Title
                            // check.
                            if ((downloadInfo.PostInfo != null) &&
                                (downloadInfo.PostInfo.Media != null) &&
                                (downloadInfo.PostInfo.Media.FilePath != null) &&
                                (downloadInfo.PostInfo.Media.FilePath.Length > 0))
                            {
                                targetItems.Add(downloadInfo.PostInfo);
                            }
                        }
                        else if (target is PodcastChannelInfo)
                        {
                            PodcastChannelInfo channelInfo = (PodcastChannelInfo)target;

                            foreach (PodcastPostItem postItem in channelInfo.ChannelItemCollection)
                            {
                                if ((postItem.Media != null) && (postItem.Media.FilePath != null) && (postItem.Media.FilePath.Length > 0))
                                {
                                    if (targetItems.Count > 0)
                                    {
                                        bool isDupItem = false;
                                        foreach (PodcastPostItem item in targetItems)
                                        {
                                            if (postItem.Title.Equals(item.Title))
                                            {
                                                isDupItem = true;
                                                break;
                                            }
                                        }

                                        if (!isDupItem)
                                        {
                                            targetItems.Add(postItem);
                                        }
                                    }
                                    else
                                    {
                                        targetItems.Add(postItem);
                                    }
                                }
                            }
                        }
                        else if (target is PodcastGroupInfo)
                        {
                            PodcastGroupInfo groupInfo = (PodcastGroupInfo)target;

                            // Group posts are added whenever they have a file path, with no status
                            // or Title check.
                            foreach (PodcastChannelInfo channelInfo in groupInfo.ChildChannelList)
                            {
                                foreach (PodcastPostItem postItem in channelInfo.ChannelItemCollection)
                                {
                                    if ((postItem.Media != null) && (postItem.Media.FilePath != null) && (postItem.Media.FilePath.Length > 0))
                                    {
                                        targetItems.Add(postItem);
                                    }
                                }
                            }
                        }
                    }

                    // targetItems is a List<PodcastPostItem>, which SendPostToDevice requires
                    // before it sends anything.
                    SendPostToDevice(targetItems, data.Device);
                }
                else if (isChannel)
                {
                    PopupHelper.MessageBoxPopup(PodcastConstFactory.MESSAGE_SENDDEVICE_CHANNELITEMCOUNTZERO, Res.MNU_Notice, MessageBoxOption.OK);
                }
                else
                {
                    PopupHelper.MessageBoxPopup(PodcastConstFactory.MESSAGE_SENDDEVICE_POSTITEMCOUNTZERO, Res.MNU_Notice, MessageBoxOption.OK);
                }
            }
        }

        /// <summary>
        /// Builds a playlist from downloaded posts whose files exist and starts playback at the
        /// chosen post. If the current podcast playlist is identical, the selected item is toggled
        /// between play and pause or moved to. Posts without a file are queued for download and
        /// left out. A file path whose file is missing stops the whole command.
        /// </summary>
        public void OnPlayPostItemCommand(PodcastCommandArgs e)
        {
            PlayPostItemArgs data = e as PlayPostItemArgs;

            if (data == null)
            {
                return;
            }

            // PlayIndex refers to data.PostItems, not to the filtered list. It is converted below.
            int postItemIndex = data.PlayIndex;
            List<PodcastPostItem> playList = new List<PodcastPostItem>();
            foreach (PodcastPostItem podcastItem in data.PostItems)
            {
                if (podcastItem.Media.FilePath != null && podcastItem.Media.FilePath.Length > 0)
                {
                    // A recorded path whose file is gone marks the post NotDownloaded and clears
                    // the path. The user is then asked about downloading it again. The method
                    // returns without playing anything either way.
                    if (System.IO.File.Exists(podcastItem.Media.FilePath) == false)
                    {
                        podcastItem.Status = PodcastPostItemStatus.NotDownloaded;
                        podcastItem.Media.FilePath = null;

                        if (PopupHelper.MessageBoxPopup(Res.MSG_PodcastErrorDeletedDownloadFile + "\n" +  
                        Res.MSG_PodcastDownloadAgain, Res.MNU_Notice, MessageBoxOption.YESNO) == MessageBoxResult.Yes)
                        {
                            DownloadPost(podcastItem);
                        }
                        return;
                    }
                    else
                    {
                        playList.Add(podcastItem);
                    }
                }
                else
                {
                    // Not-yet-downloaded posts are queued for download, and playback continues
                    // with the posts that do have files.
                    DownloadPost(podcastItem);
                }
            }

            // Nothing to play if no post had a file.
            if (playList.Count < 1)
            {
                return;
            }

            // Turns the index into data.PostItems into an index into playList. If that post was
            // filtered out, IndexOf gives -1, which Math.Max turns into 0. For example, PostItems
            // [A (not downloaded), B, C] with PlayIndex 2 selects C, which is at index 1 in
            // playList [B, C]. An out-of-range PlayIndex gives 0.
            postItemIndex = (postItemIndex >= 0 && postItemIndex < data.PostItems.Count) ? Math.Max(playList.IndexOf(data.PostItems[postItemIndex]), 0) : 0;

            // 재생되있는 리스트와 새로 생성된 리스트가 같으면(처음 Podcast를 재생한 경우나 채널이 바뀌면 새로생성) true
            bool isSameList = ((PodcastUtil.ComparePlayList(this._PlayList, playList)) &&
                               (Podcast.Plugin.PluginHost.Player.OwnerPlugin == Podcast.Plugin));
            // If another kind of provider is attached, or none, the list is treated as new, even
            // when the posts match.
            if (Podcast.Plugin.PluginHost.Player.PlayListProvider == null ||
                Podcast.Plugin.PluginHost.Player.PlayListProvider.GetType().Equals(typeof(PodcastPlayListProvider)) == false)
            {
                isSameList = false;
            }

            if (isSameList)
            {
                // Selecting the post that is already loaded toggles pause and play instead of
                // restarting it.
                if (Podcast.Plugin.PluginHost.Player.Source == this._PlayList[postItemIndex].Media.FilePath)
                {
                    if (Podcast.Plugin.PluginHost.Player.CurrentPlayState == PlayStates.Playing)
                    {
                        Podcast.Plugin.PluginHost.Player.Pause();
                    }
                    else
                    {
                        Podcast.Plugin.PluginHost.Player.Play();
                    }
                }
                else
                {
                    // The playlist is unchanged, so the player can jump by index without a new
                    // provider.
                    Podcast.Plugin.PluginHost.Player.PlayAt(postItemIndex);
                }
            }
            else
            {
                //새로운 리스트 처리 부분
                //data.PostItems에서 넘어오지 않고 다시 생성되면서 리스트의 재생되는 순서가 바뀌었기 때문에 재생이 다시 됨
                this._PlayList.Clear();
                // _PlayList now refers to the new list. The player handlers use it from here on to
                // find the playing post by its file path.
                this._PlayList = playList;

                // The player is stopped and closed before this plugin takes ownership and attaches
                // a new provider.
                Podcast.Plugin.PluginHost.Player.Stop();
                Podcast.Plugin.PluginHost.Player.Close();

                // Ownership matters because every player event handler here ignores events while
                // another plugin owns the player.
                if (Podcast.Plugin.PluginHost.Player.OwnerPlugin == null || !Podcast.Plugin.PluginHost.Player.OwnerPlugin.Equals(Podcast.Plugin))
                {
                    Podcast.Plugin.PluginHost.Player.OwnerPlugin = Podcast.Plugin;
                }

                // The provider gets the new play list and the full channel collection. It is
                // attached unless the player's provider already equals it.
                PodcastPlayListProvider plp = new PodcastPlayListProvider(this._PlayList, ChannelList.ChannelCollection);
                if (Podcast.Plugin.PluginHost.Player.PlayListProvider == null || !Podcast.Plugin.PluginHost.Player.PlayListProvider.Equals(plp))
                {
                    Podcast.Plugin.PluginHost.Player.PlayListProvider = plp;
                }

                // A final guard so PlayAt always gets an index inside the list.
                if (postItemIndex < 0 || postItemIndex >= this._PlayList.Count)
                {
                    postItemIndex = 0;
                }

                Podcast.Plugin.PluginHost.Player.PlayAt(postItemIndex);
            }
        }

        /// <summary>
        /// When another plugin owns the player, every post in the last play list is set to Stop.
        /// Otherwise the post whose file is now playing is marked read and saved, its channel's
        /// unread count refreshed, the player caption set and its last-play date stamped. All other
        /// listed posts are set to Stop. Finally the View menu's "move to playing podcast" item is
        /// pointed at MovePlayingPodcastCommand.
        /// </summary>
        private void Player_Played(IMediaPlayControl player)
        {
            if (null == Podcast.Plugin.PluginHost || null == Podcast.Plugin.PluginHost.Player)
            {
                return;
            }

            // Clears the play indicators that would otherwise stay on after playback passes to
            // another plugin.
            if (Podcast.Plugin.PluginHost.Player.OwnerPlugin != Podcast.Plugin)
            {
                foreach (PodcastPostItem postItem in this._PlayList)
                {
                    postItem.PlayStatus = PostPlayStatus.Stop;
                }
                return;
            }

            foreach (PodcastPostItem postItem in this._PlayList)
            {
                if (postItem.Media.FilePath == player.Source)
                {
                    // Starting playback counts as reading the post, so New becomes Default and the
                    // unread count drops.
                    postItem.Status = PodcastPostItemStatus.Default;
                    PodcastDBHelper.UpdatePost(postItem);

                    ChannelList.UpdateUnreadPostCount(postItem.ChannelURL);

                    string title = postItem.Title;
                    string channelTitle = postItem.ChannelTitle;

                    // The caption has the form "episode title | channel title".
                    Podcast.Plugin.PluginHost.Player.DisplayMessageMain = string.Format("{0} | {1}", title, channelTitle);

                    postItem.PlayStatus = PostPlayStatus.Play;

                    postItem.Media.LastPlayDate = DateTime.Now;
                }
                else
                {
                    postItem.PlayStatus = PostPlayStatus.Stop;
                }
            }

            // A null provider gets the menu command unconditionally. With a podcast provider, the
            // command is set only when the menu item exists and does not already hold this
            // command.
            if (Podcast.Plugin.PluginHost.Player.PlayListProvider == null)
            {                
                Podcast.Plugin.PluginHost.MainMenu.SetMenuCommand(Res.MNU_View, Res.MNU_MoveToPlayingPodcast, MovePlayingPodcastCommand);
            }
            else
            {
                if ((Podcast.Plugin.PluginHost.Player.PlayListProvider.GetType().Equals(typeof(PodcastPlayListProvider))))
                {
                    MenuItem menuItem = Podcast.Plugin.PluginHost.MainMenu.GetCategorySubMenu(
                        Res.MNU_View, Res.MNU_MoveToPlayingPodcast);

                    if (menuItem != null)
                    {
                        if (menuItem.Command == null)
                        {
                            Podcast.Plugin.PluginHost.MainMenu.SetMenuCommand(Res.MNU_View, Res.MNU_MoveToPlayingPodcast, MovePlayingPodcastCommand);
                        }
                        else if (menuItem.Command != null)
                        {
                            if (!menuItem.Command.Equals(MovePlayingPodcastCommand))
                            {
                                Podcast.Plugin.PluginHost.MainMenu.SetMenuCommand(Res.MNU_View, Res.MNU_MoveToPlayingPodcast, MovePlayingPodcastCommand);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Only the first post matching the player's source is marked Paused. The rest keep their
        /// status.
        /// </summary>
        private void Player_Paused(IMediaPlayControl player)
        {
            if (null == Podcast.Plugin.PluginHost || null == Podcast.Plugin.PluginHost.Player || Podcast.Plugin.PluginHost.Player.OwnerPlugin != Podcast.Plugin)
            {
                return;
            }

            foreach (PodcastPostItem postItem in this._PlayList)
            {
                if (postItem.Media.FilePath == player.Source)
                {
                    postItem.PlayStatus = PostPlayStatus.Pause;
                    break;
                }
            }
        }

        /// <summary>
        /// Resets every channel's play state and every post's PlayStatus across the whole channel
        /// collection, not just the play list. Only posts not already in Stop are written.
        /// </summary>
        private void Player_Stopped(IMediaPlayControl obj)
        {
            if (null == Podcast.Plugin.PluginHost || null == Podcast.Plugin.PluginHost.Player || Podcast.Plugin.PluginHost.Player.OwnerPlugin != Podcast.Plugin)
            {
                return;
            }

            foreach (PodcastChannelInfo channelInfo in ChannelList.ChannelCollection)
            {
                channelInfo.ChannelPlayState = PostPlayStatus.Stop;

                foreach (PodcastPostItem postItem in channelInfo.ChannelItemCollection)
                {
                    if (postItem.PlayStatus != PostPlayStatus.Stop)
                    {
                        postItem.PlayStatus = PostPlayStatus.Stop;
                    }
                }
            }
        }

        /// <summary>
        /// With a provider, an end at LastIndex stops every listed post, and an end earlier in the
        /// list moves the Play marker from CurrentIndex to CurrentIndex + 1. For example,
        /// CurrentIndex 2 and LastIndex 5 with six posts set post 2 to Stop and post 3 to Play.
        /// Without a provider, the post and channel whose file just ended are set to Stop.
        /// </summary>
        private void Player_Ended(IMediaPlayControl player)
        {
            if (null == Podcast.Plugin.PluginHost || null == Podcast.Plugin.PluginHost.Player || Podcast.Plugin.PluginHost.Player.OwnerPlugin != Podcast.Plugin)
            {
                return;
            }

            if (Podcast.Plugin.PluginHost.Player.PlayListProvider != null)
            {
                if (Podcast.Plugin.PluginHost.Player.PlayListProvider.LastIndex == Podcast.Plugin.PluginHost.Player.PlayListProvider.CurrentIndex)
                {
                    foreach (PodcastPostItem postItem in this._PlayList)
                    {
                        postItem.PlayStatus = PostPlayStatus.Stop;
                    }
                }
                else if (Podcast.Plugin.PluginHost.Player.PlayListProvider.LastIndex > Podcast.Plugin.PluginHost.Player.PlayListProvider.CurrentIndex)
                {
                    // The bounds check keeps both _curIndex and _curIndex + 1 inside _PlayList,
                    // even if the provider's indexes run past the list.
                    int _curIndex = Podcast.Plugin.PluginHost.Player.PlayListProvider.CurrentIndex;
                    if (_curIndex >= 0 && (this._PlayList.Count - 1) > _curIndex)
                    {
                        this._PlayList[_curIndex].PlayStatus = PostPlayStatus.Stop;
                        this._PlayList[_curIndex + 1].PlayStatus = PostPlayStatus.Play;
                    }
                }
            }
            else
            {
                // The outer loop stops at the first channel holding the ended file. Only that
                // channel's ChannelPlayState is changed.
                bool isChannelPlayStopped = false;

                foreach (PodcastChannelInfo channelInfo in ChannelList.ChannelCollection)
                {
                    foreach (PodcastPostItem postItem in channelInfo.ChannelItemCollection)
                    {
                        if (postItem.Media.FilePath == player.Source)
                        {
                            postItem.PlayStatus = PostPlayStatus.Stop;
                            isChannelPlayStopped = true;
                            break;
                        }
                    }
                    if (isChannelPlayStopped)
                    {
                        channelInfo.ChannelPlayState = PostPlayStatus.Stop;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// arg2 is the source path the player moved back to. Its post is handled as in
        /// Player_Played: marked read, saved, captioned, set to Play and stamped. The others are
        /// set to Stop.
        /// </summary>
        private void Player_PrevItemPlayed(IPlayListControl arg1, string arg2)
        {
            if (null == Podcast.Plugin.PluginHost || null == Podcast.Plugin.PluginHost.Player || Podcast.Plugin.PluginHost.Player.OwnerPlugin != Podcast.Plugin)
            {
                return;
            }

            foreach (PodcastPostItem postItem in this._PlayList)
            {
                if (postItem.Media.FilePath == arg2)
                {
                    postItem.Status = PodcastPostItemStatus.Default;
                    PodcastDBHelper.UpdatePost(postItem);

                    ChannelList.UpdateUnreadPostCount(postItem.ChannelURL);

                    string title = postItem.Title;
                    string channelTitle = postItem.ChannelTitle;

                    Podcast.Plugin.PluginHost.Player.DisplayMessageMain = string.Format("{0} | {1}", title, channelTitle);

                    postItem.PlayStatus = PostPlayStatus.Play;

                    postItem.Media.LastPlayDate = DateTime.Now;
                }
                else
                {
                    postItem.PlayStatus = PostPlayStatus.Stop;
                }
            }
        }

        /// <summary>
        /// The same logic as Player_PrevItemPlayed, for a move forward.
        /// </summary>
        private void Player_NextItemPlayed(IPlayListControl arg1, string arg2)
        {
            if (null == Podcast.Plugin.PluginHost || null == Podcast.Plugin.PluginHost.Player || Podcast.Plugin.PluginHost.Player.OwnerPlugin != Podcast.Plugin)
            {
                return;
            }

            foreach (PodcastPostItem postItem in this._PlayList)
            {
                if (postItem.Media.FilePath == arg2)
                {
                    postItem.Status = PodcastPostItemStatus.Default;
                    PodcastDBHelper.UpdatePost(postItem);

                    ChannelList.UpdateUnreadPostCount(postItem.ChannelURL);

                    string title = postItem.Title;
                    string channelTitle = postItem.ChannelTitle;

                    Podcast.Plugin.PluginHost.Player.DisplayMessageMain = string.Format("{0} | {1}", title, channelTitle);

                    postItem.PlayStatus = PostPlayStatus.Play;

                    postItem.Media.LastPlayDate = DateTime.Now;
                }
                else
                {
                    postItem.PlayStatus = PostPlayStatus.Stop;
                }
            }
        }

        /// <summary>
        /// Refreshes the transfer-to-device button on the main view. The main view must be a
        /// PodcastManagerView.
        /// </summary>
        public void OnSelectPostCommand(PodcastCommandArgs e)
        {
            PodcastManagerView view = Podcast.Plugin.MainView as PodcastManagerView;
            view.Update_btnTransferDevice();
        }

        /// <summary>
        /// Saves the channel object carried by the argument. No in-memory collection is changed
        /// here.
        /// </summary>
        public void OnModifyChannelCommand(PodcastCommandArgs e)
        {
            ModifyChannelArgs data = e as ModifyChannelArgs;

            if (data != null)
            {
                PodcastDBHelper.UpdateChannel(data.NewChannelInfo);
            }
        }

        /// <summary>
        /// Adds the channel through the channel list and then records an AddChannel action with the
        /// channel URL through the host's CRM manager.
        /// </summary>
        public void OnAddChannelCommand(PodcastCommandArgs e)
        {
            AddChannelArgs data = e as AddChannelArgs;

            if (data != null)
            {
                ChannelList.AddChannel(data.ChannelInfo);

                ICRMManager crm = Podcast.Plugin.PluginHost.CRMManager;
                crm.AddAction(CRM_Category.Podcast, PCPodcastAction.AddChannel, data.ChannelInfo.ChannelURL, true);
            }
        }

        /// <summary>
        /// Forwards to SelectChannel, which fills the channel info view model and syncs the list
        /// selection.
        /// </summary>
        public void OnSelectChannelCommand(PodcastCommandArgs e)
        {
            SelectChannelArgs data = e as SelectChannelArgs;

            if (data != null)
            {
                SelectChannel(data.ChannelInfo);
            }
        }

        /// <summary>
        /// Creates the add-channel view model and stores it in the argument. The feed field is
        /// pre-filled from the clipboard when the clipboard text starts with "http:", ignoring
        /// case. An "https:" address does not match that prefix and is not pre-filled.
        /// </summary>
        public void OnCreateAddChannelVMCommand(PodcastCommandArgs e)
        {
            CreateAddChannelVMArgs data = e as CreateAddChannelVMArgs;
            PodcastChannelInfo info = null;

            if (data != null)
            {
                try
                {
                    ////[U1SKR-73676] Podcast directry 추가시 클립보드에 카피된 피드 자동입력 Start
                    if(Clipboard.ContainsText() == true && Clipboard.GetText().ToLower().StartsWith("http:") == true)
                    {
                        info = new PodcastChannelInfo();
                        info.ChannelURL = Clipboard.GetText();
                        // Line breaks copied together with a URL are removed, so a URL copied with
                        // a trailing newline still works.
                        info.ChannelURL = info.ChannelURL.Replace("\n", "");
                        info.ChannelURL = info.ChannelURL.Replace("\r", "");
                    }
                    ////[U1SKR-73676] Podcast directry 추가시 클립보드에 카피된 피드 자동입력 End

                    data.AddChannelVM = ChannelList.CreateAddChannelVM(info, false);
                }
                catch (Exception error)
                {
                    // Clipboard access can throw. In that case the error is logged and the view
                    // model is still created, with no pre-filled channel.
                    THNRLogger.Log(error.Message);
                    data.AddChannelVM = ChannelList.CreateAddChannelVM(null, false);
                }
            }            
        }

        /// <summary>
        /// Ignores arguments of any other type. Otherwise it stops the timer and closes the channel
        /// list.
        /// </summary>
        public void OnCloseCommand(PodcastCommandArgs e)
        {
            CloseArgs data = e as CloseArgs;
            if (data != null)
            {
                OnClose();
            }
        }

        /// <summary>
        /// The download box decides through CancelClose whether closing should be blocked.
        /// </summary>
        public void OnPreviewCloseCommand(PodcastCommandArgs e)
        {
            PreviewCloseArgs data = e as PreviewCloseArgs;
            if (data != null)
            {
                data.CancelClose = DownloadBox.OnPreviewClose();
            }
        }

        /// <summary>
        /// Raised by OnSetListViewModeCommand after grouping has been updated.
        /// </summary>
        public event SubViewChanged SubViewChangedEvent;

        /// <summary>
        /// Applies a list-view mode. List mode groups by category and every other mode groups by
        /// podcast. The grouping is copied to the channel info view model before
        /// SubViewChangedEvent fires. Any exception is shown in a message box rather than thrown.
        /// </summary>
        public void OnSetListViewModeCommand(PodcastCommandArgs e)
        {
            try
            {
                SetListViewArgs data = e as SetListViewArgs;

                if (data != null)
                {
                    ChannelList.CurrentListViewStatus = data.Mode;

                    ChannelList.CurrentGroupingType = data.Mode == ListViewKind.List ?
                        GroupingKind.Category : GroupingKind.Podcast;

                    ChannelInfo.CurrentGroupingType = ChannelList.CurrentGroupingType;

                    if (SubViewChangedEvent != null)
                        SubViewChangedEvent(data.Mode);
                }
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(ex.Message);
            }
        }
        
        /// <summary>
        /// The pre-edit copy of an episode whose properties are being applied. provider_Aborted
        /// writes it back through PodcastDataChangeFromEpisode, and both task handlers clear it.
        /// </summary>
        PodcastPostItem PodcastEpisodeRollBackItem = null;

        /// <summary>
        /// Opens the property dialog that fits the selection. More than one item opens the
        /// multi-episode dialog. DataType "Podcast" opens the channel dialog, which expects a
        /// PodcastChannelInfo. DataType "Episode" opens the audio or video episode dialog. Only the
        /// audio dialog applies edits here, inside a progress task that can be aborted. Any
        /// exception is logged and aborts that task, which rolls the edit back.
        /// </summary>
        public void OnOpenPropertyPopupCommand(PodcastCommandArgs e)
        {
            try
            {
                OpenPropertyArgs data = e as OpenPropertyArgs;

                if (data != null)
                {
                    // A multi-item selection takes priority over DataType.
                    if (data.Items.Count > 1)
                    {
                        MultiSelectedEpisodeDlg dlg = new MultiSelectedEpisodeDlg();                        
                        dlg.PostItemList = data.Items;
                        EvvinorPopupFrame.Show(Application.Current.MainWindow, dlg, Res.MNU_FileInfo, true);

                    }
                    else if (data.DataType.Equals("Podcast"))
                    {
                        PodcastPropertyDlg channelProperty = new PodcastPropertyDlg(); 
                        channelProperty.DataContext = (PodcastChannelInfo)data.Item;
                        EvvinorPopupFrame.Show(Application.Current.MainWindow, channelProperty, string.Format("Podcast {0}", Res.MNU_FileInfo), true);
                    }
                    else if (data.DataType.Equals("Episode"))
                    { 
                        if (data.Item is PodcastPostItem && (data.Item as PodcastPostItem) != null)
                        {
                            PodcastPostItem postItem = data.Item as PodcastPostItem;
                            // Audio is detected by a case-sensitive "audio" in the media type's
                            // string form. Everything else uses the video episode dialog, and
                            // edits made there are not applied here.
                            if (postItem.Media.Type.ToString().Contains("audio"))
                            {
                                EpisodePropertiesDlg episodeAudioProperty = new EpisodePropertiesDlg();
                                episodeAudioProperty.DataContext = postItem;
                                bool res = EvvinorPopupFrame.Show(Application.Current.MainWindow, episodeAudioProperty, string.Format("Episode {0}", Res.MNU_FileInfo), true);

                                if (res)
                                {
                                    // The task is created only when the dialog returns true. Its
                                    // abort and complete handlers are attached before it is
                                    // registered, so either outcome can clean it up.
                                    provider = new TaskProvider();
                                    provider.IsShowAbortButton = true;
                                    provider.IsShowValue = false;
                                    provider.Aborted += new Action<ITaskProvider>(provider_Aborted);
                                    provider.Completed += new Action<ITaskProvider>(provider_Completed);
                                    Podcast.Plugin.PluginHost.ProgressManager.RegisterTask(provider);

                                    provider.Title = Res.MSG_PropertiesApplying;
                                    provider.Current = 1;
                                    if (episodeAudioProperty.IsDataChanged)
                                    {
                                        PodcastPostItem ChangedPostItem = episodeAudioProperty.DataContext as PodcastPostItem;
                                        // The old copy is stored before the change is applied, so
                                        // an abort during the apply step can restore it.
                                        PodcastEpisodeRollBackItem = episodeAudioProperty.OldItem;
                                        if (episodeAudioProperty.IsDataChanged)
                                        {
                                            // Writes the edited values into the channel, the post
                                            // and the database.
                                            PodcastDataChangeFromEpisode(ChangedPostItem);
                                        }
                                    }
                                    provider.Current = 100;
                                    // Completing leads to provider_Completed, which discards the
                                    // rollback copy and deregisters the task.
                                    provider.Complete();
                                }
                            }
                            else
                            {
                                EpisodePropertyDlg episodeVideoProperty = new EpisodePropertyDlg();
                                episodeVideoProperty.DataContext = postItem;
                                EvvinorPopupFrame.Show(Application.Current.MainWindow, episodeVideoProperty, string.Format("Episode {0}", Res.MNU_FileInfo), true);
                            }
                        }                        
                    }
                }
            }
            catch (Exception error)
            {
                THNRLogger.Log(error.Message);
                // provider is still non-null if the apply step failed before completing. Aborting
                // it leads to provider_Aborted, which restores the saved copy.
                if (provider != null)
                {
                    provider.Abort();
                }
            }
        }
        #region Save Episodes Information
        /// <summary>
        /// Saves one channel (with all its posts), one post, or every channel and post when
        /// SaveData is null. Errors are logged rather than thrown.
        /// </summary>
        public void OnSaveToDBCommand(PodcastCommandArgs e)
        {
            try
            {
                SaveToDBArgs data = e as SaveToDBArgs;

                if (data == null)
                {
                    return;
                }

                if (data.SaveData == null)
                {
                    //여타 다른 채널의 정보도 기본으로 함께 저장해 준다.
                    //ChannelList에서 오는 DBsave의 경우 개별 채널이 아닌
                    //전체를 DB 저장하기 때문에 이렇게 해줘야함.
                    foreach (PodcastChannelInfo channelInfo in ChannelList.ChannelCollection)
                    {
                        PodcastDBHelper.UpdateChannel(channelInfo);

                        foreach (PodcastPostItem postItem in channelInfo.ChannelItemCollection)
                        {
                            PodcastDBHelper.UpdatePost(postItem);
                        }
                    }
                }
                else
                {
                    // Types are matched exactly with GetType().Equals, so a subclass of either
                    // type is not saved.
                    if (data.SaveData.GetType().Equals(typeof(PodcastChannelInfo)))
                    {
                        PodcastChannelInfo channelInfo = (PodcastChannelInfo)data.SaveData;

                        if (channelInfo != null)
                        {
                            PodcastDBHelper.UpdateChannel(channelInfo);

                            foreach (PodcastPostItem postItem in channelInfo.ChannelItemCollection)
                            {
                                PodcastDBHelper.UpdatePost(postItem);
                            }
                        }
                    }
                    else if (data.SaveData.GetType().Equals(typeof(PodcastPostItem)))
                    {
                        PodcastDBHelper.UpdatePost((PodcastPostItem)data.SaveData);
                    }
                }
            }
            catch (Exception ex)
            {
                // A failure stops the remaining saves of this call. Rows already written stay
                // written.
                THNRLogger.Log(ex.Message);
            }
        }
        #endregion

        public void OnDragStartCommand(PodcastCommandArgs e)
        {
        }

        /// <summary>
        /// Resets the shared player when the plugin unloads, unless music is playing at that
        /// moment. The reset happens when nothing is playing or when the media type lacks the Music
        /// flag.
        /// </summary>
        public void OnPodcastUnloadCommand(PodcastCommandArgs e)
        {
            PodcastUnloadArgs data = e as PodcastUnloadArgs;

            if (data != null)
            {
                if (!Podcast.Plugin.PluginHost.Player.IsPlaying || (Podcast.Plugin.PluginHost.Player.MediaType & EMediaType.Music) != EMediaType.Music)
                {
                    Podcast.Plugin.PluginHost.Player.DisplayMessageMain = string.Empty;

                    // The order of these steps matters: the player is closed before its source is
                    // cleared and its podcast provider is removed, and then it is reset.
                    Podcast.Plugin.PluginHost.Player.Close();
                    Podcast.Plugin.PluginHost.Player.Source = null;
                    Podcast.Plugin.PluginHost.Player.PlayListProvider = null;
                    Podcast.Plugin.PluginHost.Player.ResetMediaPlayControl();
                }
            }
        }

#region Copy & Paste Podcast Channels
       
        /// <summary>
        /// Puts the selected episodes on the clipboard as a PodcastDataObject. Each post of a
        /// selected channel goes through PodcastUtil.GetPodcastDataObjectItem, and null results are
        /// skipped. A directly selected post goes in only when its file exists on disk. The
        /// clipboard is left untouched when nothing was collected.
        /// </summary>
        public void OnCopyPodcastCommand(PodcastCommandArgs e)
        {
            CopyPodcastArgs data = e as CopyPodcastArgs;

            if (data != null)
            {
                PodcastDataObject PodcastdataObject = new PodcastDataObject();
                
                foreach (object clickedObject in data.CopyList)
                {
                    // Exact type matches. The channel check and the post check are separate ifs,
                    // so each object is tested against both.
                    if (clickedObject.GetType().Equals(typeof(PodcastChannelInfo)))
                    {
                        PodcastChannelInfo channelInfo = (PodcastChannelInfo)clickedObject;

                        foreach (PodcastPostItem clickedPodcast in channelInfo.ChannelItemCollection)
                        {
                            PodcastDataObjectItem dataItem = PodcastUtil.GetPodcastDataObjectItem(clickedPodcast);
                            if (dataItem != null)
                            {
                                PodcastdataObject.PodcastDataObjectList.Add(dataItem);
                            }
                        }
                    }
                    
                    if (clickedObject.GetType().Equals(typeof(PodcastPostItem)))
                    {
                        PodcastPostItem clickedPodcast = (PodcastPostItem)clickedObject;

                        if (clickedPodcast.Media != null && clickedPodcast.Media.FilePath != null
                            && clickedPodcast.Media.FilePath.Length > 0 && System.IO.File.Exists(clickedPodcast.Media.FilePath))
                        {
                            PodcastDataObjectItem dataItem = new PodcastDataObjectItem();
                            dataItem.ChannelTitle = clickedPodcast.ChannelTitle;
                            dataItem.EpisodeGUID = clickedPodcast.Guid;
                            dataItem.MediaFilePath = clickedPodcast.Media.FilePath;

                            PodcastdataObject.PodcastDataObjectList.Add(dataItem);
                        }
                    }
                }

                if (PodcastdataObject.PodcastDataObjectList.Count > 0)
                {
                    DataObject dataObject = new DataObject();
                    // Stored under PodcastDataObject.DataObjectKey, so a paste must read it with
                    // that same key.
                    dataObject.SetData(PodcastDataObject.DataObjectKey, PodcastdataObject);

                    Clipboard.SetDataObject(dataObject);
                }
                
            }
        }

        public void OnPastePodcastCommand(PodcastCommandArgs e)
        {
            PastePodcastArgs data = e as PastePodcastArgs;

            if (data != null)
            {
            }
        }

#endregion

        /// <summary>
        /// An argument of the wrong type is answered with Fail. Otherwise the main view's
        /// transfer-to-device button is refreshed, as in OnSelectPostCommand.
        /// </summary>
        public void OnCheckValidPodcastCommand(PodcastCommandArgs e)
        {
            CheckValidPodcastArgs data = e as CheckValidPodcastArgs;

            if (data == null)
            {
                e.Result = CommandResult.Fail;
                return;
            }

            PodcastManagerView view = Podcast.Plugin.MainView as PodcastManagerView;
            view.Update_btnTransferDevice();
        }

        #endregion
    }
}
