using System;
using System.Collections.ObjectModel;
using Evvinor.Locale.Resources;
using Evvinor.Plugin.Podcast.Commands;
using Evvinor.Plugin.Podcast.Common;

namespace Evvinor.Plugin.Podcast.ViewModel
{
    /// <summary>
    /// View model of the add-channel dialog (AddressDlg): checks the address, fetches the feed,
    /// and adds (or, with IsModify, modifies) the channel through the main module.
    /// </summary>
    public class AddChannelVM : VMBase
    {
        /// <summary>
        /// Kept for the dialog's lifetime; every fetch and the add or modify command go through it.
        /// </summary>
        private readonly IMainModule _mainMethods;
        private PodcastChannelInfo _oldChannelInfo;
        private string _url;

        public AddChannelVM(IMainModule mainMethods)
        {
            _mainMethods = mainMethods;
        }

        /// <summary>Raised when the channel has been added or modified.</summary>
        public event EventHandler Completed;

        public PodcastChannelInfo OldChannelInfo
        {
            get { return _oldChannelInfo; }
            set
            {
                _oldChannelInfo = value;
                // Setting the channel pre-fills the address box from it; null clears it.
                URL = value == null ? null : value.ChannelURL;
            }
        }

        public bool IsModify { get; set; }

        public ObservableCollection<PodcastGroupInfo> GroupCollection { get; set; }

        public string URL
        {
            get { return _url; }
            set
            {
                _url = value;
                OnPropertyChanged("URL");
            }
        }

        public void Next()
        {
            // A null address counts as empty; surrounding spaces are ignored for both the check
            // and the fetch.
            string url = URL == null ? string.Empty : URL.Trim();
            if (url.Length == 0)
            {
                Refuse(Res.MSG_PodcastAddChannel);
                return;
            }

            // An unsubscribed channel goes on to the feed: adding it subscribes it again (ChannelListVM.AddChannel).
            // So does the channel being modified, which finds itself under its own address.
            PodcastChannelInfo existing = _mainMethods.CheckChannelExist(url);
            if (existing != null && existing.SubscriptChannel && existing != OldChannelInfo)
            {
                Refuse(Res.MSG_PodcastExistChannel);
                return;
            }

            // No old channel and no publish-date check: this is a fresh fetch, answered by
            // FeedCompleted rather than by ChannelListVM's feed handlers.
            PodcastFeedTask feedTask = new PodcastFeedTask(null, false);
            feedTask.Url = url;
            feedTask.Completed += FeedCompleted;
            _mainMethods.AsyncFeedRss(feedTask);
        }

        private void FeedCompleted(object obj, PodcastFeedTask task)
        {
            // Detached first so the handler runs once per task and the task's event no longer
            // holds a reference to this view model.
            task.Completed -= FeedCompleted;

            if (task.IsSuccess == UpdateResult.Success)
            {
                if (IsModify && OldChannelInfo != null)
                {
                    // A modify keeps the existing channel object and replaces only its address
                    // with the fetched one. The fetched ChannelInfo is not used on this path.
                    OldChannelInfo.ChannelURL = task.Url;
                    _mainMethods.MainCommand(new ModifyChannelArgs(OldChannelInfo));
                }
                else
                {
                    _mainMethods.MainCommand(new AddChannelArgs(task.ChannelInfo));
                }

                // Completed fires only on success; every other result goes through Refuse.
                if (Completed != null)
                    Completed(this, EventArgs.Empty);
            }
            else if (task.IsSuccess == UpdateResult.NotPodcast)
            {
                Refuse(Res.MSG_PodcastNotPodcastChannel);
            }
            else
            {
                // Any result other than Success or NotPodcast is reported as a network error.
                Refuse(Res.MSG_PodcastNetworkError);
            }
        }

        // Tells why no channel is added. A podcast-service request ends here too, so that no later update
        // of another channel takes it up.
        private static void Refuse(string message)
        {
            // Static, so refusing changes no state of this view model; only the service flags on
            // the main view are reset.
            PopupHelper.MessageBoxPopup(message, Res.MNU_Notice, MessageBoxOption.OK);
            PodcastManagerView view = Podcast.Plugin.MainView as PodcastManagerView;
            if (view != null)
            {
                view.ServiceCallPodcast = false;
                view.ServiceEpisodeInfo = null;
            }
        }
    }
}
