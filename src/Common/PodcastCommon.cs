/*
 * Declares shared podcast callbacks for a finished feed task, a finished post download and a WPF
 * drag check, plus enums for feed format, update outcomes and message box button sets.
 */
using System.Windows;
using Evvinor.Plugin.Podcast;

namespace Evvinor.Plugin.Podcast.Common
{
    public delegate void FeedComplete(object obj, PodcastFeedTask args);
    public delegate void DownloadPostCompletedHandler(object obj, DownloadPostCompletedArgs args);
    public delegate bool IsDraggable(FrameworkElement element);

    internal enum RSSMode
    {
        RSS,
        RDF
    }

    public enum UpdateResult
    {
        Fail,
        Success,
        NetworkError,
        NotPodcast
    }

    public enum MessageBoxOption
    {
        OK, OKCANCEL, YESNO, YESNOCANCEL, ALLYESNO
    }
}
