/*
 * Holds the state the channel page binds to: the channel shown, its episode list, the grouping,
 * the zoom value and the previous and next flags, each setter raising PropertyChanged under its
 * own name. NewEpisodeCount and NotDownloadedCount have no setters and are read straight from the
 * channel. The view model therefore announces both again whenever the channel or the episode
 * collection is replaced, and whenever the channel reports a change to any property. A command
 * parameter of type PodcastCommandArgs, sent through VMBase's Command, is passed on unchanged to
 * the main module.
 */
using System.Collections.ObjectModel;
using Evvinor.Plugin.Podcast.Commands;

namespace Evvinor.Plugin.Podcast.ViewModel
{
    /// <summary>
    /// View model of the channel page (ChannelView): the selected channel and its episodes.
    /// </summary>
    public class ChannelInfoVM : VMBase
    {
        private readonly IMainModule _mainMethods;
        private PodcastChannelInfo _channelInfo;
        private ObservableCollection<PodcastPostItem> _podcastItemCollection;
        private GroupingKind _currentGroupingType;
        private double _scaleValue = 1.0;
        private bool _isPreviousMovable;
        private bool _isNextMovable;

        public ChannelInfoVM(IMainModule mainMethods)
        {
            _mainMethods = mainMethods;
        }

        public string ViewName
        {
            get { return "ChannelView"; }
        }

        public PodcastChannelInfo ChannelInfo
        {
            get { return _channelInfo; }
            set
            {
                // The handler is taken off the old channel first; otherwise a channel no longer
                // shown would keep raising count changes here, and its event would keep this view
                // model referenced.
                if (_channelInfo != null)
                    _channelInfo.PropertyChanged -= ChannelInfo_PropertyChanged;
                _channelInfo = value;
                if (_channelInfo != null)
                    _channelInfo.PropertyChanged += ChannelInfo_PropertyChanged;
                OnPropertyChanged("ChannelInfo");
                // Both counts are derived from the channel, so replacing it, including with null,
                // must tell bindings to read them again.
                OnCountsChanged();
            }
        }

        public ObservableCollection<PodcastPostItem> PodcastItemCollection
        {
            get { return _podcastItemCollection; }
            set
            {
                _podcastItemCollection = value;
                OnPropertyChanged("PodcastItemCollection");
                OnCountsChanged();
            }
        }

        public GroupingKind CurrentGroupingType
        {
            get { return _currentGroupingType; }
            set
            {
                _currentGroupingType = value;
                OnPropertyChanged("CurrentGroupingType");
            }
        }

        public double ScaleValue
        {
            get { return _scaleValue; }
            set
            {
                _scaleValue = value;
                OnPropertyChanged("ScaleValue");
            }
        }

        public bool IsPreviousMovable
        {
            get { return _isPreviousMovable; }
            set
            {
                _isPreviousMovable = value;
                OnPropertyChanged("IsPreviousMovable");
            }
        }

        public bool IsNextMovable
        {
            get { return _isNextMovable; }
            set
            {
                _isNextMovable = value;
                OnPropertyChanged("IsNextMovable");
            }
        }

        public int NewEpisodeCount
        {
            // With no channel the counts read 0 instead of throwing, so the page can bind before a
            // channel is chosen.
            get { return _channelInfo == null ? 0 : _channelInfo.UnreadCount; }
        }

        public int NotDownloadedCount
        {
            get { return _channelInfo == null ? 0 : _channelInfo.NotDownloadCount; }
        }

        /// <summary>
        /// Any property change of the channel, whether or not it concerns the counts, announces
        /// both counts again, so no property names need to be tracked.
        /// </summary>
        private void ChannelInfo_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            OnCountsChanged();
        }

        private void OnCountsChanged()
        {
            OnPropertyChanged("NewEpisodeCount");
            OnPropertyChanged("NotDownloadedCount");
        }

        /// <summary>
        /// Reached when a view executes the Command inherited from VMBase.
        /// </summary>
        protected override void Command_Executed(object arg)
        {
            // A null parameter, or one of any other type, is ignored.
            PodcastCommandArgs args = arg as PodcastCommandArgs;

            if (args != null)
            {
                _mainMethods.MainCommand(args);
            }
        }
    }
}
