/*
 * Holds one podcast channel's feed data and settings for binding, and derives channel-level state
 * from its post items. Assigning ChannelItemCollection subscribes this channel to the collection,
 * and through OnChannelItemCollectionChanged to each post and its Media. OnPostItemPropertyChanged
 * then sends each post change to UpdateChannelState, UpdateTotalFileLength, UpdateTotalDuration or
 * GetChannelPlayState. Each of these rescans the whole collection and sets notifying properties.
 * Most update methods loop over ChannelItemCollection without a null check, so it has to be
 * assigned before they run.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.ComponentModel;
using System.Collections.Specialized;
using System.Windows;
using Evvinor.Interface.MainUI;
using Evvinor.Interface.Multimedia;

namespace Evvinor.Plugin.Podcast
{       
       	public class PodcastChannelInfo : LibraryAreaItem, INotifyPropertyChanged,ITreeViewItemVM
	{
		#region Properties

		#region TreeViewItemVM 전용 Property
		/// <summary>
		/// Fixed at 0 for every channel and has no setter.
		/// </summary>
		public int Level
		{
			get { return 0; }
		}
		/// <summary>
		/// Channels start expanded.
		/// </summary>
		private bool _IsExpanded = true;
		public bool IsExpanded
		{
			get { return _IsExpanded; }
			set
			{
				_IsExpanded = value;
				NotifyPropertyChanged("IsExpanded");
			}
		}
		private bool _IsSelected = false;
		public bool IsSelected
		{
			get { return _IsSelected; }
			set
			{
				if (_IsSelected != value)
				{
					_IsSelected = value;
					NotifyPropertyChanged("IsSelected");
				}
			}
		}
		private ITreeViewItemVM _Parent = null;
		public ITreeViewItemVM Parent
		{
			get { return _Parent; }
			set
			{
				if (_Parent != value)
				{
					_Parent = value;
					NotifyPropertyChanged("Parent");
				}
			}
		}
		#endregion
		public bool IsSearchedChannel
		{
			get; set;
		}
		
		public string LocalImagePath
		{
			get
			{
				return _localImagePath;
			}
			set
			{
				_localImagePath = value;
				NotifyPropertyChanged("LocalImagePath");
			}
		}
		public bool InUpdateProcess
		{
			get
			{
				return _inUpdateProcess;
			}

			set
			{
				_inUpdateProcess = value;
				NotifyPropertyChanged("InUpdateProcess");
			}
		}		
		public int NID
		{
			get
			{
				return _nid;
			}
			set
			{
				_nid = value;
				NotifyPropertyChanged("NID");
			}
		}
		public bool SubscriptChannel
		{
			get
			{
				return _subscriptChannel;
			}

			set
			{
				_subscriptChannel = value;
				NotifyPropertyChanged("SubscriptChannel");
			}
		}
		public bool UseDefaultSetting
		{
			get
			{
				return _useDefaultSetting;
			}

			set
			{
				_useDefaultSetting = value;
				NotifyPropertyChanged("UseDefaultSetting");
			}
		}
		public int MaintainedPostCount
		{
			get { return _maintainedPostCount; }
			set
			{
				_maintainedPostCount = value;
				NotifyPropertyChanged("MaintainedPostCount");
			}
		}		
		public int AutoDownloadPostCount
		{
			get { return _autoDownloadPostCount; }
			set
			{
				_autoDownloadPostCount = value;
				NotifyPropertyChanged("AutoDownloadPostCount");
			}
		}		
		public int Rating
		{
			get
			{
				return _rating;
			}
			set
			{
				_rating = value;
				NotifyPropertyChanged("Rating");
				// Runs after the notification and overwrites Rating on every post, so a channel
				// rating replaces any per-post rating. When the collection is null the posts are
				// left alone.
				ApplyRatingOfAllPostItem(value);
			}
		}
		public bool IsExistUpdatePostItem
		{
			get { return _IsExistUpdatePostItem; }
			set
			{
				if (_IsExistUpdatePostItem != value)
				{
					_IsExistUpdatePostItem = value;
					NotifyPropertyChanged("IsExistUpdatePostItem");
				}
			}
		}
		public bool IsDownloading
		{
			get { return _IsDownloading; }
			set
			{
				if (_IsDownloading != value)
				{
					_IsDownloading = value;
					NotifyPropertyChanged("IsDownloading");
				}
			}
		}
		public PostPlayStatus ChannelPlayState
		{
			get { return _ChannelPlayState; }
			set
			{
				if (_ChannelPlayState != value)
				{
					_ChannelPlayState = value;
					NotifyPropertyChanged("ChannelPlayState");
				}
			}
		}
		public long TotalFileLength
		{
			get { return _TotalFileLength; }
			set
			{
				_TotalFileLength = value;
				NotifyPropertyChanged("TotalFileLength");
			}
		}
		public TimeSpan TotalDuration
		{
			get { return _TotalDuration; }
			set
			{
				_TotalDuration = value;
				NotifyPropertyChanged("TotalDuration");
			}
		}		
		
		public ObservableCollection<PodcastPostItem> ChannelItemCollection
		{
			get
			{
				return _channelItemCollection;
			}

			set
			{
				// Detaches the old collection, then replays its contents as a synthetic Remove so
				// that each old post and its Media stop reporting to this channel.
				if (_channelItemCollection != null)
				{
					_channelItemCollection.CollectionChanged -= OnChannelItemCollectionChanged;
					OnChannelItemCollectionChanged(_channelItemCollection, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, _channelItemCollection.ToList()));
				}

				// The new value must not be null, because its CollectionChanged is hooked
				// immediately. Replaying it as a synthetic Add subscribes every existing post and
				// recomputes duration and file length before ChannelItemCollection is announced.
				_channelItemCollection = value;
				_channelItemCollection.CollectionChanged += OnChannelItemCollectionChanged;
				OnChannelItemCollectionChanged(_channelItemCollection, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, _channelItemCollection.ToList()));
				NotifyPropertyChanged("ChannelItemCollection");
			}
		}

		#endregion Properties

		#region 탐색기에서 drag & drop시 해당 허용 정보를 관리하는 변수
		/// <summary>
		/// Returns the runtime type name, so a subclass reports its own name.
		/// </summary>
		public string ClassName
		{
			get
			{
				return this.GetType().Name;
			}
		}
		private string _category = string.Empty;
		/// <summary>
		/// A channel starts in Stop until a post reports a PlayStatus change.
		/// </summary>
		PostPlayStatus _ChannelPlayState = PostPlayStatus.Stop;
		#endregion

		#region Event Handler
		/// <summary>
		/// Keeps post subscriptions in step with the collection, then recomputes TotalDuration and
		/// TotalFileLength whatever the action was. Each post gets the same handler on itself and
		/// on its Media, so Media's Length and Duration changes also arrive in
		/// OnPostItemPropertyChanged. Null entries are skipped.
		/// </summary>
		private void OnChannelItemCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			switch (e.Action)
			{
				case NotifyCollectionChangedAction.Add:
					foreach (var targetItem in e.NewItems)
					{
						var podcastPost = targetItem as PodcastPostItem;
						if (podcastPost != null)
						{
							podcastPost.PropertyChanged += OnPostItemPropertyChanged;
							podcastPost.Media.PropertyChanged += OnPostItemPropertyChanged;
						}
					}
					break;
				case NotifyCollectionChangedAction.Remove:
				case NotifyCollectionChangedAction.Replace:
					foreach (var targetItem in e.OldItems)
					{
						var podcastPost = targetItem as PodcastPostItem;
						if (podcastPost != null)
						{
							podcastPost.PropertyChanged -= OnPostItemPropertyChanged;
							podcastPost.Media.PropertyChanged -= OnPostItemPropertyChanged;
						}
					}
					// A Replace first unsubscribes the old items, then jumps to the Add case to
					// subscribe the new ones. Other actions, such as Reset or Move, change no
					// subscriptions but still recompute the totals.
					if (e.Action == NotifyCollectionChangedAction.Replace)
						goto case NotifyCollectionChangedAction.Add;
					break;
				default:
					break;
			}

			UpdateTotalDuration();
			UpdateTotalFileLength();
		}

		/// <summary>
		/// Dispatches on the property name and runs one group of recalculations per event. Status,
		/// SubscriptChannel and InUpdateProcess refresh the channel state and also the file total,
		/// because that total depends on Status. Duration and Length are the names PodcastMediaInfo
		/// raises. PlayStatus recomputes the aggregated play state.
		/// </summary>
		private void OnPostItemPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (ChannelItemCollection == null)
			{
				return;
			}

			if (e.PropertyName == "Status" || e.PropertyName == "SubscriptChannel" || e.PropertyName == "InUpdateProcess")
			{
				UpdateChannelState();
				UpdateTotalFileLength();
				return;
			}

			if (e.PropertyName.Equals("Duration"))
			{
				UpdateTotalDuration();
				return;
			}

			if (e.PropertyName.Equals("Length"))
			{
				UpdateTotalFileLength();
				return;
			}

			if(e.PropertyName.Equals("PlayStatus"))
			{
				ChannelPlayState = GetChannelPlayState();
			}
		}

		#endregion

		#region Function
		public void ApplyRatingOfAllPostItem(int rating)
		{
			if (ChannelItemCollection == null)
			{
				return;
			}

			foreach (var postItem in ChannelItemCollection)
			{
				postItem.Rating = rating;
			}
		}

		/// <summary>
		/// Scans the posts once for New and for Downloading or DownloadStandby. It then picks
		/// ChannelState by priority: Downloading, then Updating while InUpdateProcess, then Cancel
		/// when not subscribed, then New, otherwise Normal. In that last case an existing
		/// NotPodcastError or InvalidRssError is kept. Example: a subscribed channel with one New
		/// post and one Downloading post becomes Downloading.
		/// </summary>
		public void UpdateChannelState()
		{
			bool changedStatus = false;
			bool isDownloading = false;
			foreach (PodcastPostItem postItem in ChannelItemCollection)
			{
				if (postItem.Status == PodcastPostItemStatus.New)
				{
					changedStatus = true;
				}
				else if (postItem.Status == PodcastPostItemStatus.Downloading || postItem.Status == PodcastPostItemStatus.DownloadStandby)
				{
					isDownloading = true;
				}
			}

			if (isDownloading)
			{
				ChannelState = ChannelStatus.Downloading;
			}
			else if (this.InUpdateProcess)
			{
				ChannelState = ChannelStatus.Updating;
			}
			else if (!this.SubscriptChannel)
			{
				ChannelState = ChannelStatus.Cancel;
			}
			else if (changedStatus)
			{
				ChannelState = ChannelStatus.New;
			}
			else if (ChannelState != ChannelStatus.NotPodcastError &&
					ChannelState != ChannelStatus.InvalidRssError)
			{
				ChannelState = ChannelStatus.Normal;
			}

			// NotDownloadCount must be refreshed here, before the comparison below reads it.
			IsExistUpdatePostItem = CheckPostItemsDownloadState();
			IsDownloading = GetPostItemsDownloadingState();
			UpdateNotDownloadCount();

            // Play is disabled when the collection is empty or when every post is counted as not
            // downloaded. Example: 3 posts with 1 in Default status give NotDownloadCount 2, so
            // play is enabled.
            bool noneDownloaded = (NotDownloadCount == ChannelItemCollection.Count);
            if (noneDownloaded || ChannelItemCollection.Count <= 0)
            {
                IsPlayEnabled = false;
            }
            else
            {
                IsPlayEnabled = true;
            }

		}

		/// <summary>
		/// Sums Media.Length over posts in New or Default status only. An empty collection gives 0.
		/// </summary>
		public void UpdateTotalFileLength()
		{
			long fileSize = 0;
			foreach (PodcastPostItem postItem in ChannelItemCollection)
			{
				if (postItem.Status == PodcastPostItemStatus.New || postItem.Status == PodcastPostItemStatus.Default)
				{
					fileSize += postItem.Media.Length;
				}
			}

			TotalFileLength = fileSize;
		}
		/// <summary>
		/// Adds every post's Media.Duration regardless of status, starting from zero.
		/// </summary>
		public void UpdateTotalDuration()
		{
			TimeSpan totalDuration = new TimeSpan();
			foreach (PodcastPostItem postItem in ChannelItemCollection)
			{
				totalDuration = totalDuration + postItem.Media.Duration;
			}

			TotalDuration = totalDuration;
		}

		/// <summary>
		/// True as soon as any post is NotDownloaded, Downloading or DownloadStandby; the result
		/// feeds IsExistUpdatePostItem.
		/// </summary>
		private bool CheckPostItemsDownloadState()
		{
			bool CheckPostItemsDownload = false;
			foreach (PodcastPostItem pItem in ChannelItemCollection)
			{
				if (pItem.Status == PodcastPostItemStatus.NotDownloaded || pItem.Status == PodcastPostItemStatus.Downloading
					|| pItem.Status == PodcastPostItemStatus.DownloadStandby)
				{
					CheckPostItemsDownload = true;
					break;
				}
			}
			return CheckPostItemsDownload;
		}
		/// <summary>
		/// Uses the same Downloading or DownloadStandby test that UpdateChannelState uses to choose
		/// ChannelStatus.Downloading; the result feeds IsDownloading.
		/// </summary>
		private bool GetPostItemsDownloadingState()
		{
			bool CheckPostItemsDownload = false;
			foreach (PodcastPostItem pItem in ChannelItemCollection)
			{
				if (pItem.Status == PodcastPostItemStatus.Downloading || pItem.Status == PodcastPostItemStatus.DownloadStandby)
				{
					CheckPostItemsDownload = true;
					break;
				}
			}
			return CheckPostItemsDownload;
		}

		/// <summary>
		/// Any playing post makes the channel Play. Otherwise any paused post makes it Pause, and
		/// otherwise it is Stop. Example: one paused post plus one playing post gives Play, and a
		/// paused post alone gives Pause.
		/// </summary>
		private PostPlayStatus GetChannelPlayState()
		{
			PostPlayStatus playState = PostPlayStatus.Stop;
			bool isPlaying = false;
			bool isPausing = false;
			foreach (PodcastPostItem pItem in ChannelItemCollection)
			{
				if (pItem.PlayStatus == PostPlayStatus.Play)
				{
					isPlaying = true;
					break;
				}
			}
			foreach (PodcastPostItem pItem in ChannelItemCollection)
			{
				if (pItem.PlayStatus == PostPlayStatus.Pause)
				{
					isPausing = true;
					break;
				}
			}
			if (isPausing && isPlaying != false)
			{
				playState = PostPlayStatus.Play;
			}
			else if (isPausing && isPlaying == false)
			{
				playState = PostPlayStatus.Pause;
			}
			else if (isPausing == false)
			{
				if (isPlaying)
				{
					playState = PostPlayStatus.Play;
				}
			}
			return playState;
		}

		/// <summary>
		/// Counts posts whose status is neither Default nor New.
		/// </summary>
		public void UpdateNotDownloadCount()
		{
			int count = 0;

			foreach (PodcastPostItem postItem in ChannelItemCollection)
			{
				if (postItem.Status != PodcastPostItemStatus.Default && postItem.Status != PodcastPostItemStatus.New)
				{
					count++;
				}
			}

			NotDownloadCount = count;
		}

		#endregion Function

		#region 외부 서비스 Property
		// Basic RSS Info
		public string ChannelURL
		{
			get { return _channelURL; }
			set
			{
				// Stored trimmed, so the value must not be null.
				_channelURL = value.Trim();
				NotifyPropertyChanged("ChannelURL");
			}
		}
		public string Title
		{
			get { return _title; }
			set
			{
				_title = value;
				NotifyPropertyChanged("Title");
			}
		}
		public string Description
		{
			get { return _description; }
			set
			{
				// Markup tags are stripped before storing, so the getter never returns them.
				_description = remove_html_tag(value);
				NotifyPropertyChanged("Description");
			}
		}

        /// <summary>
        /// Removes each run that starts with '&lt;' followed by a letter, '/' or '|' and ends at
        /// the nearest '&gt;', newlines included. Example: "&lt;p&gt;Hi&lt;/p&gt; a &lt; b" becomes
        /// "Hi a &lt; b", because a '&lt;' followed by a space does not start a match.
        /// </summary>
        private string remove_html_tag(string html_str) {
            
            System.Text.RegularExpressions.Regex regex_html_tag = new System.Text.RegularExpressions.Regex("[<][a-z|A-Z|/](.|\\n)*?[>]");

            string remove_html_tag_string = regex_html_tag.Replace(html_str, "");
            
                        
            return remove_html_tag_string;
        }

		public string Summary
		{
			get { return _summary; }
			set
			{
				_summary = value;
				NotifyPropertyChanged("Summary");
			}
		}
		public string Link
		{
			get { return _link; }
			set
			{
				_link = value;
				NotifyPropertyChanged("Link");
			}
		}
		public string Language
		{
			get { return _language; }
			set
			{
				_language = value;
				NotifyPropertyChanged("Language");
			}
		}
		public string Category
		{
			get { return _category; }
			set
			{
				_category = value;
				NotifyPropertyChanged("Category");
			}
		}

		/// <summary>
		/// Sets LastBuildDate to the newest PublishDate among the posts, with one notification per
		/// improvement. With no posts it stays at DateTime.MinValue.
		/// </summary>
		public void UpdateLastBuildDate()
		{
			LastBuildDate = DateTime.MinValue;

			foreach (PodcastPostItem pItem in ChannelItemCollection)
			{
				if (LastBuildDate < pItem.PublishDate)
				{
					LastBuildDate = pItem.PublishDate;
				}
			}
		}
		public DateTime LastBuildDate
		{
			get { return _lastBuildDate; }
			set
			{
				_lastBuildDate = value;
				NotifyPropertyChanged("LastBuildDate");
			}
		}

		public DateTime LastUpdateDate
		{
			get { return _lastUpdateDate; }
			set
			{
				_lastUpdateDate = value;
				NotifyPropertyChanged("LastUpdateDate");
			}
		}
		public string WebMaster
		{
			get { return _webMaster; }
			set
			{
				_webMaster = value;
				NotifyPropertyChanged("WebMaster");
			}
		}
		public string ImageUrl
		{
			get { return _imageUrl; }
			set
			{
				_imageUrl = value;
				NotifyPropertyChanged("ImageUrl");
			}
		}
		public int GroupNID
		{
			get { return _groupNID; }
			set
			{
				_groupNID = value;
				NotifyPropertyChanged("GroupNID");
			}
		}
		public ChannelStatus ChannelState
		{
			get { return _channelState; }
			set
			{
				_channelState = value;
				NotifyPropertyChanged("ChannelState");
			}
		}
		public int UnreadCount
		{
			get
			{
				return _unreadCount;
			}
			set
			{
				_unreadCount = value;
				NotifyPropertyChanged("UnreadCount");
			}
		}
		public int NotDownloadCount
		{
			get
			{
				return _NotDownloadCount;
			}
			set
			{
				_NotDownloadCount = value;
				NotifyPropertyChanged("NotDownloadCount");
			}
		}
		public bool IsPlayEnabled
		{
			get { return _IsPlayEnabled; }
			set
			{
				if (_IsPlayEnabled != value)
				{
					_IsPlayEnabled = value;
					NotifyPropertyChanged("IsPlayEnabled");
				}
			}
		}
		#endregion		
		#region Member ( Channel Work )
		
		private ChannelStatus _channelState;
		private string _channelURL;
		private string _title;
		private string _description;
		private string _summary;
		private string _link;
		private string _language;
		private DateTime _lastBuildDate;
		private DateTime _lastUpdateDate;
		private string _webMaster;
		private string _imageUrl;
		private int _groupNID;
		private int _unreadCount;
		private string _localImagePath;
		private bool _inUpdateProcess;
		private bool _subscriptChannel;
		private bool _useDefaultSetting;
		private int _maintainedPostCount;
		private int _autoDownloadPostCount;
		private ObservableCollection<PodcastPostItem> _channelItemCollection;
		private int _nid;
		private int _rating;
		private bool _IsExistUpdatePostItem;
		private bool _IsDownloading;
		private long _TotalFileLength;
		private TimeSpan _TotalDuration;
		private int _NotDownloadCount;
		private bool _IsPlayEnabled;
		#endregion

		#region INotifyPropertyChanged 멤버

		public event PropertyChangedEventHandler PropertyChanged;

		protected void NotifyPropertyChanged(string strProperty)
		{
			if (PropertyChanged == null)
			{
				return;
			}
			PropertyChanged(this, new PropertyChangedEventArgs(strProperty));
		}
		#endregion

		public PodcastChannelInfo() { }
	}
}
