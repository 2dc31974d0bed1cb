/*
 * Maintains the podcast library list: channels and groups are loaded from the plugin's database
 * tables into GroupCollection and ChannelCollection, and collection-change handlers mirror them
 * into LibraryAreaItemList. In that list a channel whose GroupNID matches a loaded group goes
 * under that group, and any other channel sits at top level ordered by SortOrder. Adding a channel
 * by URL or refreshing one runs a feed task through the main module, and the completion handlers
 * merge posts into the database and the in-memory channel, then sort, trim and auto-download them
 * in MaintainChannel. Deletions cascade from group to channel to post, stopping playback and
 * removing files and download entries on the way. UpdateChannelListData rebuilds everything from
 * the tables, optionally filtering posts by title, and UpdateSortOrder writes the current list
 * order back as SortOrder values.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using Evvinor.Locale.Resources;
using Evvinor.MVVM;
using Evvinor.Plugin.Podcast.Common;
using Evvinor.Plugin.Podcast.Commands;
using Evvinor.Common.Util;
using Evvinor.Plugin.ContentsManagerLib;
using Evvinor.Interface.Multimedia.MediaPlay;
using System.Windows.Input;
using System.Windows.Threading;
using System.ComponentModel;
using System.Windows.Controls;

namespace Evvinor.Plugin.Podcast.ViewModel
{
    public class ChannelListVM : VMBase
    {
        /// <summary>
        /// Main module supplying selection, page navigation, feed fetching, download lists and the
        /// all-channel list; nearly every operation here dereferences it, so it must be set at
        /// construction.
        /// </summary>
        IMainModule _mainMethods;

        /// <summary>
        /// Top-level display list mixing groups and ungrouped channels; it is filled by the
        /// collection-change handlers below rather than directly.
        /// </summary>
        private ObservableCollection<LibraryAreaItem> _libraryAreaItemList = null;
        private ObservableCollection<PodcastChannelInfo> _channelCollection = null;
        private ObservableCollection<PodcastGroupInfo> _groupCollection = null;
        private LibraryAreaItem _selectedItem = null;
        /// <summary>
        /// Stays null until first set, while the initial and reset loads pass the empty string to
        /// UpdateChannelListData.
        /// </summary>
        private string _searchText = null;
        /// <summary>
        /// Backing delegate for SearchCompleted, raised at the end of each UpdateChannelListData
        /// run that gets past the group table check.
        /// </summary>
        private EventHandler _searchCompleted;

        public IMainModule MainVM
        {
            get { return _mainMethods; }
        }

        public string SearchText
        {
            get { return _searchText; }
            // A new value reloads the whole library synchronously with that filter before bindings
            // are notified, so the list is already rebuilt when the change is announced.
            set
            {
                if (_searchText != value)
                {
                    _searchText = value;
                    UpdateChannelListData(value);
                    OnPropertyChanged("SearchText");
                }
            }
        }

        public event EventHandler SearchCompleted
        {
            // Synchronized makes each accessor lock the instance, so concurrent subscribe and
            // unsubscribe calls cannot overwrite each other's combined delegate.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { _searchCompleted = (EventHandler)Delegate.Combine(_searchCompleted, value); }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { _searchCompleted = (EventHandler)Delegate.Remove(_searchCompleted, value); }
        }

        /// <summary>
        /// Starts collapsed; CurrentListViewStatus collapses it again on every change.
        /// </summary>
        private Visibility _SearchViewVisibility = Visibility.Collapsed;
        public Visibility SearchViewVisibility
        {
            get
            {
                return _SearchViewVisibility;
            }
            set
            {
                _SearchViewVisibility = value;
                OnPropertyChanged("SearchViewVisibility");
            }
        }

        public ObservableCollection<LibraryAreaItem> LibraryAreaItemList
        {
            get
            {
                // Created on first read; later reads return the same instance, so bindings and
                // handlers all work on one list.
                if (_libraryAreaItemList == null)
                {
                    _libraryAreaItemList = new ObservableCollection<LibraryAreaItem>();
                }

                return _libraryAreaItemList;
            }
        }

        public ObservableCollection<PodcastChannelInfo> ChannelCollection
        {
            get
            {
                if (_channelCollection == null)
                {
                    _channelCollection = new ObservableCollection<PodcastChannelInfo>();
                    // The handler is attached once, when the collection is created; since the
                    // field is never reassigned here, every later Add and Remove is mirrored into
                    // the display list or a group.
                    _channelCollection.CollectionChanged += OnChannelCollectionChanged;
                }

                return _channelCollection;
            }
        }

        public ObservableCollection<PodcastGroupInfo> GroupCollection
        {
            get
            {
                if (_groupCollection == null)
                {
                    _groupCollection = new ObservableCollection<PodcastGroupInfo>();
                    // Attached once for the same reason, so group additions and removals always
                    // reach the display list.
                    _groupCollection.CollectionChanged += OnGroupCollectionChanged;
                }

                return _groupCollection;
            }
        }

        /// <summary>
        /// Group additions are appended at the end of the display list, not placed by SortOrder;
        /// UpdateChannelListData sorts afterwards. Reset events from Clear are not handled, which
        /// is why UpdateChannelListData clears LibraryAreaItemList itself.
        /// </summary>
        private void OnGroupCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case System.Collections.Specialized.NotifyCollectionChangedAction.Add:
                    foreach (object item in e.NewItems)
                    {
                        LibraryAreaItemList.Add(item as LibraryAreaItem);
                    }
                    break;

                case System.Collections.Specialized.NotifyCollectionChangedAction.Remove:
                    foreach (object item in e.OldItems)
                    {
                        LibraryAreaItemList.Remove(item as LibraryAreaItem);
                    }
                    break;
            }
        }

        /// <summary>
        /// Each added channel goes into every loaded group whose NID equals its GroupNID, or, when
        /// none matches, into the display list before the first item with a larger SortOrder;
        /// groups must therefore already be in GroupCollection when a channel is added, or it lands
        /// at top level.
        /// </summary>
        private void OnChannelCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case System.Collections.Specialized.NotifyCollectionChangedAction.Add:
                    foreach (object item in e.NewItems)
                    {
                        PodcastChannelInfo info = item as PodcastChannelInfo;
                        if (info != null)
                        {
                            bool isExistGroup = false;
                            foreach (PodcastGroupInfo groupInfo in GroupCollection)
                            {
                                if (groupInfo.NID == info.GroupNID)
                                {
                                    groupInfo.ChildChannelList.Add(info);
                                    isExistGroup = true;
                                }
                            }
                            if (!isExistGroup)
                            {
                                bool isInsert = false;
                                for (int i = 0; i < LibraryAreaItemList.Count; i++)
                                {
                                    LibraryAreaItem currentInfo = LibraryAreaItemList[i];
                                    // Example: display SortOrders 0, 2, 5 and a new channel with 3
                                    // stop at index 2 and insert there, giving 0, 2, 3, 5; a
                                    // channel with Int32.MaxValue finds no larger value and is
                                    // appended.
                                    if (currentInfo.SortOrder > info.SortOrder)
                                    {
                                        LibraryAreaItemList.Insert(i, info);
                                        isInsert = true;
                                        break;
                                    }
                                }
                                if (!isInsert)
                                {
                                    LibraryAreaItemList.Add(info);
                                }
                            }
                        }
                    }
                    break;

                // Removal mirrors the add: a grouped channel leaves its group's ChildChannelList,
                // otherwise it leaves the display list, which depends on the group still being in
                // GroupCollection at that moment.
                case System.Collections.Specialized.NotifyCollectionChangedAction.Remove:
                    foreach (object item in e.OldItems)
                    {
                        PodcastChannelInfo info = item as PodcastChannelInfo;
                        if (info != null)
                        {
                            bool isExistGroup = false;
                            foreach (PodcastGroupInfo groupInfo in GroupCollection)
                            {
                                if (groupInfo.NID == info.GroupNID)
                                {
                                    groupInfo.ChildChannelList.Remove(info);
                                    isExistGroup = true;
                                }
                            }
                            if (!isExistGroup)
                            {
                                LibraryAreaItemList.Remove(info);
                            }
                        }
                    }
                    break;
            }            
        }

        /// <summary>
        /// Reorders the display list by SortOrder in place, one item per outer pass: item i is
        /// moved backward to the first slot whose left neighbour is smaller, or, failing that,
        /// forward to just before the first larger value.
        /// </summary>
        private void SortLibraryAreaList()
        {
            if (LibraryAreaItemList.Count >= 2)
            {
                for (int i = 1; i < LibraryAreaItemList.Count; i++)
                {
                    bool isDone = false;
                    for (int j = i - 1; j >= 0; j--)
                    {
                        // Example: SortOrders 3, 1, 2. For i = 1, j = 0 gives 1 < 3 with j == 0,
                        // so it moves to the front: 1, 3, 2. For i = 2, j = 1 gives 2 < 3 with
                        // left neighbour 1 < 2, so it is inserted at index 1: 1, 2, 3.
                        if (LibraryAreaItemList[i].SortOrder < LibraryAreaItemList[j].SortOrder)
                        {
                            if (j == 0 || LibraryAreaItemList[j - 1].SortOrder < LibraryAreaItemList[i].SortOrder)
                            {
                                LibraryAreaItem tmp = LibraryAreaItemList[i];
                                LibraryAreaItemList.Remove(tmp);
                                LibraryAreaItemList.Insert(j, tmp);
                                isDone = true;
                                break;
                            }
                        }
                    }

                    // Reached only when no earlier slot fits; the forward search looks for a
                    // smaller item followed by a larger one or the end.
                    if (!isDone && i + 1 < LibraryAreaItemList.Count)
                    {
                        for (int j = i + 1; j < LibraryAreaItemList.Count; j++)
                        {
                            if (LibraryAreaItemList[i].SortOrder > LibraryAreaItemList[j].SortOrder)
                            {
                                if (j == LibraryAreaItemList.Count - 1 || LibraryAreaItemList[j + 1].SortOrder > LibraryAreaItemList[i].SortOrder)
                                {
                                    LibraryAreaItem tmp = LibraryAreaItemList[i];
                                    // After Remove the later items shift down one place, so
                                    // Insert(j) puts the item directly after the one originally at
                                    // index j.
                                    LibraryAreaItemList.Remove(tmp);
                                    LibraryAreaItemList.Insert(j, tmp);
                                    isDone = true;
                                    break;
                                }
                            }
                        }
                    }
                }
            }
        }

        public LibraryAreaItem SelectedItem
        {
            get { return _selectedItem; }
            // Only channels are forwarded to the main module's SelectChannel; selecting a group
            // just stores it and notifies.
            set
            {
                _selectedItem = value;
                if (value is PodcastChannelInfo)
                {
                    _mainMethods.SelectChannel((PodcastChannelInfo)value);
                }
                OnPropertyChanged("SelectedItem");
            }
        }

        public object TmpSelectedItem { get; set; }

        /// <summary>
        /// Closing persists the current display order so the next load restores it.
        /// </summary>
        public void OnClose()
        {
            UpdateSortOrder();
        }

        /// <summary>
        /// Renumbers every item from 0 in display order and writes each to the database; a group's
        /// children take the numbers directly after the group. Example: channel A, group G with
        /// children B and C, channel D become A=0, G=1, B=2, C=3, D=4.
        /// </summary>
        public void UpdateSortOrder()
        {
            int sortOrder = 0;
            foreach (LibraryAreaItem item in LibraryAreaItemList)
            {
                item.SortOrder = sortOrder;
                sortOrder++;
                if (item is PodcastChannelInfo)
                {
                    PodcastDBHelper.UpdateChannel((PodcastChannelInfo)item);
                }
                else if (item is PodcastGroupInfo)
                {
                    PodcastGroupInfo groupInfo = (PodcastGroupInfo)item;
                    PodcastDBHelper.UpdateGroup(groupInfo);
                    foreach (PodcastChannelInfo info in groupInfo.ChildChannelList)
                    {
                        info.SortOrder = sortOrder;
                        sortOrder++;
                        PodcastDBHelper.UpdateChannel(info);
                    }
                }
            }
        }

        /// <summary>
        /// A channel with the same Title is treated as the same channel: a subscribed one is
        /// rejected with a notice, while an unsubscribed one is resubscribed and refreshed instead
        /// of added again.
        /// </summary>
        public bool AddChannel(PodcastChannelInfo channelInfo)
        {
            PodcastChannelInfo oldChannelInfo = CheckChannelTitleExist(channelInfo.Title);
            if (oldChannelInfo != null)
            {
                if (oldChannelInfo.SubscriptChannel)
                {
                    PopupHelper.MessageBoxPopup(Res.MSG_PodcastExistChannel, Res.MNU_Notice, MessageBoxOption.OK);
                    return false;
                }
                else
                {
                    // LastUpdateDate is reset to DateTime.MinValue so a later publish-date
                    // comparison in PodcastUpdateFeedCompleted counts every post as newer;
                    // SubscriptChannel must be true before UpdateChannel, which ignores
                    // unsubscribed channels.
                    oldChannelInfo.LastUpdateDate = DateTime.MinValue;
                    oldChannelInfo.SubscriptChannel = true;
                    PodcastDBHelper.UpdateChannel(oldChannelInfo);
                    UpdateChannel(oldChannelInfo);
                    return true;
                }
            }

            // Channels without a URL are not stored and the method returns false.
            if (channelInfo.ChannelURL != null && channelInfo.ChannelURL.Length > 0)
            {
                channelInfo.SubscriptChannel = true;
                channelInfo.UseDefaultSetting = true;

                // Keeps a NotPodcastError or InvalidRssError state from the fetch; any other state
                // becomes Normal.
                if (channelInfo.ChannelState != ChannelStatus.NotPodcastError && channelInfo.ChannelState != ChannelStatus.InvalidRssError)
                {
                    channelInfo.ChannelState = ChannelStatus.Normal;
                }
                
                channelInfo.LastUpdateDate = DateTime.Now;
                // Int32.MaxValue makes the Add handler append the channel after every existing
                // item; UpdateSortOrder below then gives it a real sequential number.
                channelInfo.SortOrder = Int32.MaxValue;

                // Posts are written only after the channel row is added, and each post takes
                // channelInfo.NID as read after that call.
                if (PodcastDBHelper.AddChannel(channelInfo))
                {
                    foreach (PodcastPostItem item in channelInfo.ChannelItemCollection)
                    {
                        item.ChannelNID = channelInfo.NID;
                        PodcastDBHelper.AddPost(item, false);
                    }

                    // Adding to ChannelCollection places the channel in the display list or its
                    // group; MaintainChannel then sorts, trims and queues downloads before the
                    // counts are taken, so the counts reflect the trimmed post list.
                    ChannelCollection.Add(channelInfo);
                    MaintainChannel(channelInfo);

                    UpdateUnreadPostCount(channelInfo);
                    UpdateNotDownloadCount(channelInfo);

                    channelInfo.UpdateLastBuildDate();

                    UpdateSortOrder();

                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Refreshes only the first channel whose URL matches; an unknown URL changes nothing.
        /// </summary>
        public void UpdateUnreadPostCount(string channelURL)
        {
            foreach (PodcastChannelInfo channelInfo in ChannelCollection)
            {
                if (channelInfo.ChannelURL == channelURL)
                {
                    UpdateUnreadPostCount(channelInfo);
                    break;
                }
            }
        }

        /// <summary>
        /// The unread count is the number of posts in New status; Default and every other status
        /// are not counted.
        /// </summary>
        public void UpdateUnreadPostCount(PodcastChannelInfo channelInfo)
        {
            int unreadCount = 0;
            foreach (PodcastPostItem postItem in channelInfo.ChannelItemCollection)
            {
                if (postItem.Status == PodcastPostItemStatus.New)
                {
                    unreadCount++;
                }
            }
            channelInfo.UnreadCount = unreadCount;
        }

        /// <summary>
        /// Counts only posts in NotDownloaded status; Downloading and DownloadStandby posts are
        /// excluded.
        /// </summary>
        public void UpdateNotDownloadCount(PodcastChannelInfo channelInfo)
        {
            int notDownloadCount = 0;
            foreach (PodcastPostItem postItem in channelInfo.ChannelItemCollection)
            {
                if (postItem.Status == PodcastPostItemStatus.NotDownloaded)
                {
                    notDownloadCount++;
                }
            }
            channelInfo.NotDownloadCount = notDownloadCount;
        }

        /// <summary>
        /// Deletes all posts first and removes the channel only when none remain; a post whose file
        /// deletion throws stays in the collection, so the channel row is kept and false is
        /// returned.
        /// </summary>
        public bool DeleteChannel(PodcastChannelInfo channelInfo, bool deleteDownloadedFile)
        {
            // The posts are copied to an array because DeletePost removes them from
            // ChannelItemCollection, and changing an ObservableCollection while enumerating it
            // throws.
            PodcastPostItem[] postItems = new PodcastPostItem[channelInfo.ChannelItemCollection.Count];
            channelInfo.ChannelItemCollection.CopyTo(postItems, 0);
            foreach (PodcastPostItem item in postItems)
            {
                DeletePost(item, deleteDownloadedFile);
            }

            if (channelInfo.ChannelItemCollection.Count == 0 && PodcastDBHelper.DeleteChannel(channelInfo.NID))
            {
                ChannelCollection.Remove(channelInfo);
                // Leaves the single-channel page once its channel is gone, so the page is not left
                // showing a removed channel.
                if (_mainMethods.GetPage() == PageType.Channel)
                {
                    _mainMethods.SetPage(PageType.AllChannel);
                }

                return true;
            }

            return false;
        }
        
        /// <summary>
        /// Requires a non-empty name and a successful database insert; the GroupCollection handler
        /// then appends the group at the end of the display list.
        /// </summary>
        public bool AddGroup(PodcastGroupInfo groupInfo)
        {
            if (groupInfo.Name != null && groupInfo.Name.Length > 0 && PodcastDBHelper.AddGroup(groupInfo))
            {
                GroupCollection.Add(groupInfo);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Exact, case-sensitive name comparison; a null name matches only a group whose Name is
        /// null.
        /// </summary>
        public bool CheckGroupExist(string newGroupName)
        {
            foreach (PodcastGroupInfo info in GroupCollection)
            {
                if (info.Name == newGroupName)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the first channel with exactly the same title, or null; AddChannel uses this as
        /// its duplicate test.
        /// </summary>
        public PodcastChannelInfo CheckChannelTitleExist(string channelTitle)
        {
            foreach(PodcastChannelInfo channelInfo in ChannelCollection)
            {
                if(channelInfo.Title == channelTitle)
                {
                    return channelInfo;
                }
            }
            return null;
        }

        /// <summary>
        /// Renames in place and writes to the database; the same object is returned and no
        /// duplicate-name check happens here.
        /// </summary>
        public PodcastGroupInfo RenameGroup(PodcastGroupInfo oldGroupInfo, string newName)
        {
            oldGroupInfo.Name = newName;
            PodcastDBHelper.UpdateGroup(oldGroupInfo);

            return oldGroupInfo;
        }

        /// <summary>
        /// Channels are deleted before the group is removed so that OnChannelCollectionChanged
        /// still finds the group and detaches them from ChildChannelList; the array copy is needed
        /// because that detaching changes the list during the loop. The group row deletion is
        /// attempted even when a DeleteChannel call returns false.
        /// </summary>
        public void DeleteGroup(PodcastGroupInfo groupInfo, bool deleteDownloadedFile)
        {
            PodcastChannelInfo[] channelInfos = new PodcastChannelInfo[groupInfo.ChildChannelList.Count];
            groupInfo.ChildChannelList.CopyTo(channelInfos, 0);
            foreach (PodcastChannelInfo item in channelInfos)
            {
                DeleteChannel(item, deleteDownloadedFile);
            }

            if (PodcastDBHelper.DeleteGroup(groupInfo.NID))
            {
                GroupCollection.Remove(groupInfo);
            }
        }

        /// <summary>
        /// Removes a post from every loaded channel whose URL equals the post's ChannelURL:
        /// playback is stopped, the file optionally deleted, the download cancelled, and the post
        /// removed from the channel, the database, the download list and the completed-downloads
        /// list.
        /// </summary>
        public void DeletePost(PodcastPostItem postItem, bool deleteDownloadedFile)
        {
            foreach (PodcastChannelInfo channelInfo in ChannelCollection)
            {
                if (postItem.ChannelURL == channelInfo.ChannelURL)
                {
                    // A playing or paused post is closed in the player and the player's source and
                    // playlist are cleared before the post goes away.
                    if (postItem.PlayStatus == PostPlayStatus.Play || postItem.PlayStatus == PostPlayStatus.Pause)
                    {
                        Podcast.Plugin.PluginHost.Player.DisplayMessageMain = string.Empty;
                        Podcast.Plugin.PluginHost.Player.Close();
                        Podcast.Plugin.PluginHost.Player.Source = null;
                        Podcast.Plugin.PluginHost.Player.PlayListProvider = null;
                        Podcast.Plugin.PluginHost.Player.ResetMediaPlayControl();
                    }

                    if (deleteDownloadedFile)
                    {
                        try
                        {
                            if (postItem.Media.FilePath != null && postItem.Media.FilePath.Length > 0 && System.IO.File.Exists(postItem.Media.FilePath))
                            {
                                System.IO.File.Delete(postItem.Media.FilePath);
                            }
                        }
                        catch(Exception)
                        {
                            // If deleting the file throws, the method returns at once and the post
                            // stays everywhere; DeleteChannel relies on this when it checks that
                            // no posts remain.
                            return;
                        }
                    }

                    postItem.CancelDownload();
                    channelInfo.ChannelItemCollection.Remove(postItem);
                    // An emptied channel is collapsed, matching how empty channels are loaded in
                    // UpdateChannelListData.
                    if (channelInfo.ChannelItemCollection.Count == 0)
                    {
                        channelInfo.IsExpanded = false;
                    }
                    PodcastDBHelper.DeletePost(postItem.NID);

                    // Iterates a snapshot because the same download collection is modified inside
                    // the loop.
                    PodcastDownloadInfo[] downloadInfoArr = _mainMethods.GetDownloadInfoCollection().ToArray();
                    foreach (PodcastDownloadInfo info in downloadInfoArr)
                    {
                        if (info != null && info.PostInfo == postItem)
                        {
                            _mainMethods.GetDownloadInfoCollection().Remove(info);
                        }
                    }

                    _mainMethods.GetDownloadCompletedPostCollection().Remove(postItem);
                }
            }

            // After all removals, channel state is refreshed on the main module's channel objects
            // that share the post's URL.
            foreach (PodcastChannelInfo channelInfo in _mainMethods.GetAllChannelCollection())
            {
                if (channelInfo.ChannelURL == postItem.ChannelURL)
                {
                    channelInfo.UpdateChannelState();
                }
            }
        }

        /// <summary>
        /// Handles the fetch started by AddChannel(string). The handler unsubscribes itself first
        /// so the task no longer references this view model; results other than Success and
        /// NotPodcast are dropped without a message.
        /// </summary>
        public void PodcastAddFeedCompleted(object obj, PodcastFeedTask args)
        {
            args.Completed -= PodcastAddFeedCompleted;
            if (args.IsSuccess == UpdateResult.Success)
            {
                AddChannel(args.ChannelInfo);
            }
            else if (args.IsSuccess == UpdateResult.NotPodcast)
            {
                PopupHelper.MessageBoxPopup(Res.MSG_PodcastNotPodcastChannel, Res.MNU_Notice, MessageBoxOption.OK);
            }
        }

        /// <summary>
        /// Merges a refresh into the existing channel object. Without the publish-date check every
        /// post whose Guid the channel lacks is added; with it the post must also be published
        /// after the stored LastUpdateDate. Example: with LastUpdateDate 10:00, a new-Guid post
        /// published at 09:30 is skipped only when IsCheckPublishDate is true.
        /// </summary>
        public void PodcastUpdateFeedCompleted(object obj, PodcastFeedTask args)
        {
            args.Completed -= PodcastUpdateFeedCompleted;
            if (args.IsSuccess == UpdateResult.Success)
            {
                DateTime oldLastUpdate, currLastUpdate;
                try
                {
                    oldLastUpdate = args.OldChannelInfo.LastUpdateDate;
                    foreach (PodcastPostItem info in args.ChannelInfo.ChannelItemCollection)
                    {
                        if (!args.IsCheckPublishDate)
                        {
                            if (!_mainMethods.CheckPostExist(args.OldChannelInfo, info.Guid))
                            {
                                info.ChannelNID = args.OldChannelInfo.NID;
                                PodcastDBHelper.AddPost(info, false);
                                args.OldChannelInfo.ChannelItemCollection.Add(info);
                            }
                        }
                        else
                        {
                            currLastUpdate = info.PublishDate;

                            if (currLastUpdate > oldLastUpdate && !_mainMethods.CheckPostExist(args.OldChannelInfo, info.Guid))
                            {
                                info.ChannelNID = args.OldChannelInfo.NID;
                                PodcastDBHelper.AddPost(info, false);
                                args.OldChannelInfo.ChannelItemCollection.Add(info);
                            }
                        }
                    }

                    // The stored update time moves to now, so the next publish-date check accepts
                    // only posts newer than this refresh.
                    args.OldChannelInfo.LastUpdateDate = DateTime.Now;
                    PodcastDBHelper.UpdateChannel(args.OldChannelInfo);
                    args.OldChannelInfo.UpdateChannelState();
                    
                    // MaintainChannel runs after the new posts are in, so sorting, trimming and
                    // auto-download see all of them; the counts come after trimming.
                    MaintainChannel(args.OldChannelInfo);

                    UpdateUnreadPostCount(args.OldChannelInfo);
                    UpdateNotDownloadCount(args.OldChannelInfo);
                }
                catch(Exception ex)
                {
                    // Failures are appended to a log file under the user's application data
                    // folder, and the merge stops where it failed.
                    string logFile = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData) + @"\Samsung";
                    System.IO.File.AppendAllText(logFile + @"\Log_Exception.log", "\r\n" + DateTime.Now.ToString() + " :\r" + "(Podcast:WebClient_DownloadFileAsyncCompleted)" + ex.Source + ex.Message + "\r\n", System.Text.Encoding.Unicode);
                }
            }

            // InUpdateProcess is cleared on every outcome, including failed fetches, because
            // UpdateChannel refuses to start a refresh while it is set.
            if (args.OldChannelInfo != null)
            {
                args.OldChannelInfo.InUpdateProcess = false;
            }
        }

        /// <summary>
        /// Runs when the manager view reports a service call with episode details: the channel is
        /// unsubscribed, posts whose title equals the requested episode title are downloaded, and
        /// posts with no file path are deleted. The service flag and episode info are reset
        /// afterwards.
        /// </summary>
        private void CancelSubscriptChannelForService(PodcastChannelInfo channel)
        {
            PodcastManagerView managerView = Podcast.Plugin.MainView as PodcastManagerView;
            if (managerView != null && managerView.ServiceCallPodcast == true)
            {
                managerView.ServiceCallPodcast = false;
                if (managerView.ServiceEpisodeInfo != null)
                {
                    channel.SubscriptChannel = false;
                    PodcastDBHelper.UpdateChannel(channel);
                
                    PodcastPostItem[] postItemArr = channel.ChannelItemCollection.ToArray();
                    foreach (PodcastPostItem post in postItemArr)
                    {
                        if (post.Title.Equals(managerView.ServiceEpisodeInfo.ServiceEpisodeTitle))
                        {
                            _mainMethods.DownloadPost(post);
                        }
                        else if (post.Media.FilePath == null || post.Media.FilePath.Length == 0)
                        {
                            DeletePost(post, false);
                        }
                    }
                    managerView.ServiceCallPodcast = false;
                    managerView.ServiceEpisodeInfo = null;
                }
            }
        }

        /// <summary>
        /// Normalises a channel after its posts change: orders posts newest first, trims to the
        /// retained count, queues auto-downloads for the newest posts, makes sure the channel
        /// folder exists, then writes the channel file and database row.
        /// </summary>
        private void MaintainChannel(PodcastChannelInfo channelInfo)
        {
            try
            {
                List<PodcastPostItem> sortPostItems = channelInfo.ChannelItemCollection.OrderByDescending(p => p.PublishDate).ToList();
                for (int idx = 0; idx < sortPostItems.Count(); idx++)
                {
                    // Each step moves the item belonging at idx from its current index to idx;
                    // earlier positions are already final. Example: dates Mon, Wed, Tue sort to
                    // Wed, Tue, Mon; Wed moves 1 to 0 giving Wed, Mon, Tue, then Tue moves 2 to 1.
                    channelInfo.ChannelItemCollection.Move(channelInfo.ChannelItemCollection.IndexOf(sortPostItems[idx]), idx);
                }
            }
            catch(Exception e)
            {
                // A sort failure is only logged; trimming then works on whatever order the posts
                // are in.
                THNRLogger.Log(e.StackTrace);
            }
            
            // UseDefaultSetting selects the registry defaults over the channel's own values; a
            // retained count of zero or less keeps every post.
            int maintainCount = 0;
            if (channelInfo.UseDefaultSetting)
            {
                maintainCount = PodcastRegistryHelper.DefaultMaintainPostCount;
            }
            else
            {
                maintainCount = channelInfo.MaintainedPostCount;
            }

            if (maintainCount > 0)
            {
                // Posts are taken from the end, which after the sort holds the oldest; 12 posts
                // with a limit of 10 delete the two oldest, and their files are kept.
                while (channelInfo.ChannelItemCollection.Count > maintainCount)
                {
                    PodcastPostItem oldestPost = channelInfo.ChannelItemCollection[channelInfo.ChannelItemCollection.Count - 1];
                    DeletePost(oldestPost, false);
                    channelInfo.ChannelItemCollection.Remove(oldestPost);
                }
            }

            int autoDownCount = 0;
            if (channelInfo.UseDefaultSetting)
            {
                autoDownCount = PodcastRegistryHelper.DefaultAutoDownloadCount;
            }
            else
            {
                autoDownCount = channelInfo.AutoDownloadPostCount;
            }

            // The auto-download count is clamped to the number of posts, so a setting of 5 with 3
            // posts downloads 3.
            if (autoDownCount > channelInfo.ChannelItemCollection.Count)
            {
                autoDownCount = channelInfo.ChannelItemCollection.Count;
            }

            // Channels loaded as search results never trigger downloads; the service-call handling
            // only runs when at least one download was queued.
            if (autoDownCount > 0 && channelInfo.IsSearchedChannel == false)
            {
                for (int idx = 0; idx < autoDownCount; idx++)
                {
                    _mainMethods.DownloadPost(channelInfo.ChannelItemCollection[idx]);
                }

                CancelSubscriptChannelForService(channelInfo);
            }

            // Channels with invalid RSS get no folder; the folder name is the title passed through
            // ConvertAvailableFileName under the default podcast folder.
            if(channelInfo.ChannelState != ChannelStatus.InvalidRssError)
            {
                string channelPath = Podcast.Plugin.PluginHost.EnvironVar.DefaultPodcastFolder + "\\" + PodcastUtil.ConvertAvailableFileName(channelInfo.Title);
                if (!Directory.Exists(channelPath))
                {
                    Directory.CreateDirectory(channelPath);
                }
            }

            PodcastUtil.WriteChannelFileFromChannelInfo(channelInfo);
            PodcastDBHelper.UpdateChannel(channelInfo);
        }

        /// <summary>
        /// Starts an asynchronous refresh for each loaded channel without the publish-date check;
        /// UpdateChannel skips unsubscribed channels and those already updating.
        /// </summary>
        public void UpdateAllChannel()
        {
            foreach (PodcastChannelInfo channelInfo in ChannelCollection)
            {
                UpdateChannel(channelInfo);
            }
        }

        public AddChannelVM CreateAddChannelVM(PodcastChannelInfo channelInfo, bool isModify)
        {
            // The new view model receives this instance's GroupCollection object itself, not a
            // copy.
            return new AddChannelVM(_mainMethods) {            
                OldChannelInfo = channelInfo,
                IsModify = isModify,
                GroupCollection = GroupCollection
            };
        }

        public void UpdateChannel(PodcastChannelInfo channelInfo)
        {
            UpdateChannel(channelInfo, false);
        }

        /// <summary>
        /// Starts a refresh whose merge happens later in PodcastUpdateFeedCompleted; null channels,
        /// channels already updating and unsubscribed channels are ignored.
        /// </summary>
        public void UpdateChannel(PodcastChannelInfo channelInfo, bool isCheckPublishDate)
        {
            if (channelInfo == null || channelInfo.InUpdateProcess || channelInfo.SubscriptChannel == false)
                return;
            PodcastFeedTask feedTask = new PodcastFeedTask(channelInfo, isCheckPublishDate); 
            feedTask.Url = channelInfo.ChannelURL;
            feedTask.Completed += PodcastUpdateFeedCompleted;

            _mainMethods.AsyncFeedRss(feedTask);
        }


        /// <summary>
        /// Returns true once the fetch is queued, not when the channel is added;
        /// PodcastAddFeedCompleted does the adding and may still refuse a duplicate title. An empty
        /// URL, or one the main module already knows, returns false.
        /// </summary>
        public bool AddChannel(string channelURL)
        {
            if (channelURL == null || channelURL.Length == 0 || _mainMethods.CheckChannelExist(channelURL) != null)
                return false;

            PodcastFeedTask feedTask = new PodcastFeedTask(null, false);
            feedTask.Url = channelURL;
            feedTask.Completed += PodcastAddFeedCompleted;

            _mainMethods.AsyncFeedRss(feedTask);

            return true;
        }

        /// <summary>
        /// Loads the library at once and reloads it whenever ContentsManagerBaseVM raises
        /// CallPodcastCompleted; that static event holds a reference to this instance.
        /// </summary>
        public ChannelListVM(IMainModule mainMethods)
        {
            _mainMethods = mainMethods;            
            InitializeChannelListData();

            ContentsManagerBaseVM.CallPodcastCompleted += this.InitializeChannelListData;
        }

        /// <summary>
        /// Reloads with no filter but leaves SearchText as it is; UpdateChannelListData's channel
        /// inclusion rule reads SearchText, not its argument.
        /// </summary>
        public void InitializeChannelListData()
        {
            UpdateChannelListData(string.Empty);
        }

        /// <summary>
        /// Escapes text for a DataTable LIKE pattern: bracket and wildcard characters are wrapped
        /// in brackets so they match literally, and a single quote is doubled for the quoted
        /// literal. Example: a%b'c becomes a[%]b''c.
        /// </summary>
        private static string EscapeFilterLikeValue(string value)
        {
            System.Text.StringBuilder escaped = new System.Text.StringBuilder(value.Length);
            foreach (char c in value)
            {
                switch (c)
                {
                    case '[':
                    case ']':
                    case '%':
                    case '*':
                        escaped.Append('[').Append(c).Append(']');
                        break;
                    case '\'':
                        escaped.Append("''");
                        break;
                    default:
                        escaped.Append(c);
                        break;
                }
            }
            return escaped.ToString();
        }

        /// <summary>
        /// Rebuilds the library from the database tables. searchText must be non-null; its spaces
        /// are removed, and a non-empty result keeps only posts whose Title contains it.
        /// </summary>
        public void UpdateChannelListData(string searchText)
        {
            // Clear raises Reset events that the handlers ignore, so LibraryAreaItemList is
            // cleared separately; groups are added before channels later so the channel handler
            // can place grouped channels.
            GroupCollection.Clear();
            ChannelCollection.Clear();
            LibraryAreaItemList.Clear();
            searchText = searchText.Replace(" ", "");

            string postFilter = string.Empty;
            bool isSearchWindow = false;
            if(searchText.Length > 0)
            {
                // Example: the search "my show" becomes "myshow" and the filter Title LIKE
                // '%myshow%'.
                postFilter = string.Format("{0} LIKE '%{1}%'", "Title", EscapeFilterLikeValue(searchText));
                isSearchWindow = true;
            }
            DataTable groupTable = Podcast.Plugin.PluginHost.PodcastDB.GroupsTable;
            // Without a groups table nothing is loaded, the lists stay empty, no feed check is
            // queued and SearchCompleted is not raised.
            if (groupTable == null)
            {
                return;
            }

            // Rows come ordered by SortOrder so groups and channels are added in their saved
            // order.
            DataRow[] groupRows = groupTable.Select(string.Empty, "SortOrder");
            DataTable channelTable = Podcast.Plugin.PluginHost.PodcastDB.ChannelsTable;
            if (channelTable != null)
            {
                DataRow[] channelRows = channelTable.Select(string.Empty, "SortOrder");
                DataTable mediaTable = Podcast.Plugin.PluginHost.PodcastDB.MediasTable;

                if (groupRows != null)
                {
                    foreach (DataRow groupRow in groupRows)
                    {
                        try
                        {
                            PodcastGroupInfo groupInfo = PodcastDBHelper.GetGroupInfoFromRow(groupRow);
                            if (groupInfo != null)
                            {
                                GroupCollection.Add(groupInfo);
                            }
                        }
                        catch (Exception)
                        {
                            Podcast.Plugin.PluginHost.EvvinorLogger.Log("[InitializeChannelListData] GroupCollection Add Failed");
                        }
                    }
                }

                foreach (DataRow channelRow in channelRows)
                {
                    PodcastChannelInfo channelInfo = PodcastDBHelper.GetChannelInfoFromRow(channelRow);
                    if (channelInfo != null)
                    {
                        channelInfo.IsSearchedChannel = isSearchWindow;
                        channelInfo.ChannelItemCollection = new ObservableCollection<PodcastPostItem>();

                        DataTable postTable = Podcast.Plugin.PluginHost.PodcastDB.PostsTable;
                        if (postTable != null)
                        {
                            // Each channel runs the title filter over the whole posts table and
                            // keeps only rows whose ChannelURL equals its own.
                            DataRow[] postRows = postTable.Select(postFilter, string.Empty);
                            foreach (DataRow postRow in postRows)
                            {
                                try
                                {
                                    bool isExistMedia = false;
                                    PodcastPostItem postItem = PodcastDBHelper.GetPostFromRow(postRow);
                                    postItem.ChannelNID = channelInfo.NID;
                                    if (postItem.ChannelURL == channelInfo.ChannelURL)
                                    {
                                        try
                                        {
                                            // A post is kept only if at least one media row exists
                                            // for it; with several rows, the last one read becomes
                                            // its Media.
                                            DataRow[] mediaRows = mediaTable.Select(string.Concat("PostNID=", postItem.NID));
                                            foreach (DataRow mediaRow in mediaRows)
                                            {
                                                PodcastMediaInfo mediaInfo = PodcastDBHelper.GetMediaFromRow(mediaRow);
                                                if (mediaInfo != null)
                                                {
                                                    postItem.Media = mediaInfo;
                                                    // A NotDownloaded post whose media file is on disk
                                                    // becomes New. This runs before the Downloading
                                                    // reset below, so a Downloading post with a file
                                                    // ends up NotDownloaded.
                                                    if (postItem.Status == PodcastPostItemStatus.NotDownloaded && File.Exists(postItem.Media.FilePath))
                                                    {
                                                        postItem.Status = PodcastPostItemStatus.New;
                                                    }
                                                    isExistMedia = true;
                                                }
                                            }
                                        }
                                        catch(Exception)
                                        {
                                            Podcast.Plugin.PluginHost.EvvinorLogger.Log("[InitializeChannelListData] PodcastMediaInfo Add Failed");
                                        }

                                        postItem.ChannelTitle = channelInfo.Title;
                                        postItem.Category = channelInfo.Category;

                                        // Posts stored as Downloading or DownloadStandby are
                                        // loaded as NotDownloaded.
                                        if (postItem.Status == PodcastPostItemStatus.Downloading || postItem.Status == PodcastPostItemStatus.DownloadStandby)
                                        {
                                            postItem.Status = PodcastPostItemStatus.NotDownloaded;
                                        }

                                        if (isExistMedia)
                                        {
                                            channelInfo.ChannelItemCollection.Add(postItem);
                                            // New and Default posts are registered with the main
                                            // module as completed downloads.
                                            if (postItem.Status == PodcastPostItemStatus.New || postItem.Status == PodcastPostItemStatus.Default)
                                            {
                                                _mainMethods.GetDownloadCompletedPostCollection().Add(postItem);
                                            }
                                        }
                                    }
                                }
                                catch (Exception)
                                {
                                    Podcast.Plugin.PluginHost.EvvinorLogger.Log("[InitializeChannelListData] ChannelItemCollection Add Failed");
                                }
                            }
                        }
                        channelInfo.UpdateChannelState();
                        channelInfo.UpdateLastBuildDate();
                        if (channelInfo.ChannelState != ChannelStatus.InvalidRssError)
                        {
                            string channelPath = Podcast.Plugin.PluginHost.EnvironVar.DefaultPodcastFolder + "\\" + PodcastUtil.ConvertAvailableFileName(channelInfo.Title);
                            if (!Directory.Exists(channelPath))
                            {
                                Directory.CreateDirectory(channelPath);
                            }
                        }

                        // Without search text every channel is listed, collapsed when empty;
                        // during a search only channels with matching posts appear.
                        if (string.IsNullOrEmpty(SearchText))
                        {
                            if (channelInfo.ChannelItemCollection.Count == 0)
                            {
                                channelInfo.IsExpanded = false;
                            }
                            ChannelCollection.Add(channelInfo);
                        }
                        else if (channelInfo.ChannelItemCollection.Count > 0)
                        {
                            ChannelCollection.Add(channelInfo);
                        }
                    }
                }
            }

            // Groups were appended in load order while channels were inserted by SortOrder, so the
            // mixed list is sorted once here.
            SortLibraryAreaList();

            // The feed check is queued at ContextIdle, so it runs after the dispatcher has handled
            // higher-priority work instead of inside this reload.
            System.Windows.Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.ContextIdle, new Action(() =>
            {
                SubscribeChannelCheck();
            }
            ));

            // Listeners are notified synchronously once the lists are rebuilt.
            if (_searchCompleted != null)
            {
                _searchCompleted(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Refreshes each subscribed channel with the publish-date check, so only posts newer than
        /// the stored LastUpdateDate are merged.
        /// </summary>
        public void SubscribeChannelCheck()
        {
            foreach (PodcastChannelInfo oldChannelInfo in ChannelCollection)
            {
                if (oldChannelInfo.SubscriptChannel)
                {
                    UpdateChannel(oldChannelInfo, true);
                }
            }
        }

        protected override bool Command_CanExecute(object arg)
        {
            return true;
        }

        protected override void Command_Executed(object arg)
        {
            // Any argument that is not PodcastCommandArgs is ignored; the rest goes to the main
            // module.
            PodcastCommandArgs args = arg as PodcastCommandArgs;

            if (args != null)
            {
                _mainMethods.MainCommand(args);
            }
        }

        private ListViewKind _CurrentListViewType;
        public ListViewKind CurrentListViewType
        {
            get { return _CurrentListViewType; }
            set
            {
                _CurrentListViewType = value;
                OnPropertyChanged( "CurrentListViewType");
            }
        }

        private ListViewKind _CurrentViewStatus;
        public ListViewKind CurrentListViewStatus
        {
            get { return _CurrentViewStatus; }
            // Setting the status also sets CurrentListViewType to the same value and hides the
            // search view; there is no equality check, so every set raises notifications.
            set
            {
                CurrentListViewType = value;

                SearchViewVisibility = Visibility.Collapsed;
                _CurrentViewStatus = value;
                OnPropertyChanged("CurrentListViewStatus");
            }
        }

        private GroupingKind _CurrentGroupingType;
        public GroupingKind CurrentGroupingType
        {
            get { return _CurrentGroupingType; }
            set
            {
                _CurrentGroupingType = value;
                OnPropertyChanged("CurrentGroupingType");
            }
        }

        private double _ScaleValue = 1.0;

        public double ScaleValue
        {
            get { return _ScaleValue; }
            // Notifies only when the value actually changes.
            set { if (_ScaleValue != value) { _ScaleValue = value; OnPropertyChanged("ScaleValue"); } }
        }

        private RelayCommand _SortingCommand;
        public ICommand SortingCommand
        {
            get
            {
                // Created on first read and reused for every later read.
                if (_SortingCommand == null)
                    _SortingCommand = new RelayCommand(this.OnSortingCommand_Execute);
                return _SortingCommand;
            }
        }

        /// <summary>
        /// Reorders every channel's posts by PublishDate; the argument is compared with boxed
        /// ListSortDirection values, so anything other than Ascending, a string included, sorts
        /// newest first, and null does nothing.
        /// </summary>
        private void OnSortingCommand_Execute(object direction)
        {

            if (direction == null)
                return;

            foreach (PodcastChannelInfo channelInfo in this.ChannelCollection)
            {
                List<PodcastPostItem> sortPostItems = null;
                if (direction.Equals(ListSortDirection.Ascending))
                        sortPostItems = channelInfo.ChannelItemCollection.OrderBy(p => p.PublishDate).ToList();
                else if (direction.Equals(ListSortDirection.Descending))
                    sortPostItems = channelInfo.ChannelItemCollection.OrderByDescending(p => p.PublishDate).ToList();
                else
                    sortPostItems = channelInfo.ChannelItemCollection.OrderByDescending(p => p.PublishDate).ToList();

                // Same Move technique as MaintainChannel: each pass places the next sorted post at
                // its final index.
                for (int idx = 0; idx < sortPostItems.Count(); idx++)
                {
                    channelInfo.ChannelItemCollection.Move(channelInfo.ChannelItemCollection.IndexOf(sortPostItems[idx]), idx);
                }
            }
        }
                
    }
}
