/*
 * Defines what a main view model offers the rest of the plugin: switching pages, managing channels
 * and groups, downloading posts, fetching RSS asynchronously and reading audio or video metadata
 * from a file path. Channel, completed-post and download lists are returned as
 * ObservableCollection, so WPF bindings see items being added and removed.
 */
using System;
using Evvinor.Plugin.Podcast.Commands;
using System.Collections.ObjectModel;
using Evvinor.Plugin.Podcast.Common;
using Evvinor.Plugin.Podcast.Model;
using Evvinor.Interface.Multimedia.Metadata;
using Evvinor.Interface.Multimedia;
using System.Windows;

namespace Evvinor.Plugin.Podcast.ViewModel
{
    public interface IMainModule
    {
        void SetPage(PageType page);
        PageType GetPage();
        void AddChannel(PodcastChannelInfo channelInfo);
        ObservableCollection<PodcastChannelInfo> GetAllChannelCollection();
        ObservableCollection<PodcastPostItem> GetDownloadCompletedPostCollection();
        ObservableCollection<PodcastDownloadInfo> GetDownloadInfoCollection();
        void SelectChannel(PodcastChannelInfo channelInfo);
        /// <summary>
        /// The flag chooses whether files already downloaded for the channel are deleted along with
        /// it; DeleteGroup takes the same flag.
        /// </summary>
        void DeleteChannel(PodcastChannelInfo channelInfo, bool deleteDownloadedFile);
        Boolean CheckGroupExist(String newGroupName);
        /// <summary>
        /// A post within a channel is matched by its guid string.
        /// </summary>
        bool CheckPostExist(PodcastChannelInfo channelInfo, string guid);
        void AddGroup(PodcastGroupInfo groupInfo);
        void DeleteGroup(PodcastGroupInfo groupInfo, bool deleteDownloadedFile);
        void MainCommand(PodcastCommandArgs e);
        void DownloadPost(PodcastPostItem postItem);
        /// <summary>
        /// Returns a channel object, not a bool, so the caller receives the matching channel for
        /// the URL.
        /// </summary>
        PodcastChannelInfo CheckChannelExist(String channelURL);
        /// <summary>
        /// Takes a PodcastFeedTask, the same type that the FeedComplete delegate delivers.
        /// </summary>
        void AsyncFeedRss(PodcastFeedTask feedTask);
        AudioMetadata GetAudioMetaData(String filePath);
        VideoMetadata GetVideoMetaData(String filePath);
        void UpdateUnreadPostCount(String channelURL);

    }
}
