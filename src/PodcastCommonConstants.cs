/*
 * Declares plugin-wide enums for the state of channels, posts, downloads and playback, for page
 * and list display modes and for grouping, plus a callback type for cancelling a download.
 */
using System;
using System.Collections.Generic;

namespace Evvinor.Plugin.Podcast
{
    public delegate void DownloadCancelHandler(object obj, EventArgs args);

    /// <summary>
    /// The error members tell a general failure apart from a feed that is not a podcast and one
    /// whose RSS is invalid.
    /// </summary>
    public enum ChannelStatus
    {
        Normal,
        New,
        Downloading,
        Updating,
        Error,
        Cancel,
        NotPodcastError,
        InvalidRssError
    }

    // MainModule PageType
    public enum PageType
    {
        Empty,
        DownloadContents,
        AllChannel,
        Channel,
        Search
    }

    public enum MediaType
    {
        Audio,
        Video,
        /// <summary>
        /// Nothing marks an item that is neither audio nor video.
        /// </summary>
        Nothing
    }

    public enum GroupReadState
    {
        Read,
        New
    }

    public enum PodcastPostItemStatus
    {
        Default,
        New,
        Downloading,
        DownloadStandby,
        NotDownloaded
    }

    public enum PostPlayStatus
    {
        Play,
        Stop,
        Pause
    }

    /// <summary>
    /// Has four outcome states only; unlike PodcastDownloadStatus it has no state for not yet
    /// started or waiting.
    /// </summary>
    public enum PostDownloadStatus
    {
        Running,
        Cancel,
        Error,
        Success
    }

    public enum ListViewKind
    {
        List,
        Thumbnail
    }

    public enum GroupingKind
    {
        None,
        Podcast,
        Category
    }

    public enum ChannelType
    {
        Group,
        Channel,
        Error
    }

    public enum PodcastDownloadStatus
    {
        NoDownload,  // 다운로드 하지 않은 상태
        StandBy,     // 다운로드 대기 상태
        Downloading, // 다운로드 중
        Cancel,      // 다운로드 중 취소 됨
        Success,      // 다운로드 성공
        /// <summary>
        /// This is the only member without an inline note; it is a state of its own, apart from
        /// Cancel.
        /// </summary>
        Error
    }
}
