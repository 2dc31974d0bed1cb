/*
 * Represents one podcast episode as a bindable item. Each property setter stores its field and
 * raises PropertyChanged, and Description also removes tag-like text and trims. Playback state is
 * tracked by subscribing to a player's Played, Paused and Stopped events and comparing the
 * player's source with Media.FilePath. CancelDownload raises the DownloadCanceled event, and
 * Dispose removes every subscriber from both events and then sets IsDispose. As a tree item it
 * always reports level 1, starts expanded, and Clone returns a shallow copy.
 */
using Evvinor.Interface.MainUI;
using Evvinor.Interface.Multimedia.MediaPlay;
using Evvinor.Common.Util;
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using System.Text.RegularExpressions;

namespace Evvinor.Plugin.Podcast
{
    public class PodcastPostItem : INotifyPropertyChanged, IDisposable, ITreeViewItemVM
    {

        #region variables

        private string _title;
        private string _channelURL;
        private string _subTitle;
        private string _description;
        private string _author;
        /// <summary>
        /// Category starts as an empty string while the other string fields start as null.
        /// </summary>
        private string _Category = string.Empty;
        private string _summary;
        private string _keywords;
        private string _link;
        private string _guid;
        private DateTime _publishDate;
        private PodcastMediaInfo _media;
        private PodcastPostItemStatus _status;
        /// <summary>
        /// A new item is treated as stopped until a matching player event arrives.
        /// </summary>
        private PostPlayStatus _PlayStatus = PostPlayStatus.Stop;
        /// <summary>
        /// Backing delegate for the custom DownloadCanceled accessors; CancelDownload invokes it
        /// and Dispose enumerates it.
        /// </summary>
        private DownloadCancelHandler _DownloadCanceled;
        private string _channelTitle;
        private int _rating;
        private int _nid;
        private int _channelNID;
        private bool _isLastPlayedContinue;
        #endregion

        #region Properties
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

        public int ChannelNID
        {
            get
            {
                return _channelNID;
            }
            set
            {
                _channelNID = value;
                NotifyPropertyChanged("ChannelNID");
            }
        }

        //이벤트는 get set 프로퍼티(자동 구현 속성)을 사용하지 못하기 때문에 변수가 존재해야함
        //이벤트의 접근자는 add, remove로 존재하는게 일반적임
        public event DownloadCancelHandler DownloadCanceled
        {
            // Synchronized locks on the instance, so concurrent add and remove calls cannot lose a
            // subscriber.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                _DownloadCanceled += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove
            {
                _DownloadCanceled -= value;
            }
        }

        public string Category
        {
            get
            {
                return _Category;
            }
            set
            {
                _Category = value;
                NotifyPropertyChanged("Category");
            }
        }

        public String ChannelTitle
        {
            get
            {
                return _channelTitle;
            }
            set
            {
                _channelTitle = value;
                NotifyPropertyChanged("ChannelTitle");
            }
        }

        public string Title
        {
            get
            {
                return _title;
            }
            set
            {
                _title = value;
                NotifyPropertyChanged("Title");
            }
        }

        //제목처럼 만질 이유가 없음
        public string ChannelURL
        {
            get
            {
                return _channelURL;
            }
            set
            {
                _channelURL = value;
                NotifyPropertyChanged("ChannelURL");
            }
        }

        //옵셔널한 정보 = 매니저에서 만지지 않는 편이 좋음
        public string SubTitle
        {
            get
            {
                return _subTitle;
            }
            set
            {
                _subTitle = value;
                NotifyPropertyChanged("SubTitle");
            }
        }

        //옵셔널한 정보 = 매니저에서 만지지 않는 편이 좋음
        public string Description
        {
            get
            {
                return _description;
            }
            set
            {
                // The incoming value must not be null, because Regex.Replace rejects a null input.
                // Example: " <p>New episode</p> " becomes "New episode".
                _description = remove_html_tag(value).Trim();
                NotifyPropertyChanged("Description");
            }
        }

        private string remove_html_tag(string html_str)
        {
            // Matches '<', then one letter, '/' or '|' (pipes inside the class are literal), then
            // the shortest run of any characters including newlines up to '>'. "<br/>Hi" becomes
            // "Hi", but "a < b > c" is kept because a space follows '<'.
            return Regex.Replace(html_str, @"[<][a-z|A-Z|/](.|\n)*?[>]", "");
        }

        //옵셔널한 정보 = 매니저에서 만지지 않는 편이 좋음
        public string Author
        {
            get
            {
                return _author;
            }
            set
            {
                _author = value;
                NotifyPropertyChanged("Author");
            }
        }

        //옵셔널한 정보 = 매니저에서 만지지 않는 편이 좋음
        public string Summary
        {
            get
            {
                return _summary;
            }
            set
            {
                _summary = value;
                NotifyPropertyChanged("Summary");
            }
        }

        //옵셔널한 정보 = 매니저에서 만지지 않는 편이 좋음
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
            }
        }

        //옵셔널한 정보 = 매니저에서 만지지 않는 편이 좋음
        public string Keywords
        {
            get
            {
                return _keywords;
            }
            set
            {
                _keywords = value;
                NotifyPropertyChanged("Keywords");
            }
        }

        //옵셔널한 정보 = 매니저에서 만지지 않는 편이 좋음
        public string Link
        {
            get
            {
                return _link;
            }
            set
            {
                _link = value;
                NotifyPropertyChanged("Link");
            }
        }

        //제목처럼 만질 이유가 없음
        public string Guid
        {
            get
            {
                return _guid;
            }
            set
            {
                _guid = value;
                NotifyPropertyChanged("Guid");
            }
        }

        public DateTime PublishDate
        {
            get
            {
                return _publishDate;
            }
            set
            {
                _publishDate = value;
                NotifyPropertyChanged("PublishDate");
            }
        }

        //제목처럼 만질 이유가 없음
        public PodcastMediaInfo Media
        {
            get
            {
                return _media;
            }
            set
            {
                _media = value;
                NotifyPropertyChanged("Media");
            }
        }

        public PodcastPostItemStatus Status
        {
            get
            {
                return _status;
            }
            set
            {
                _status = value;
                NotifyPropertyChanged("Status");
            }
        }

        public PostPlayStatus PlayStatus
        {
            get
            {
                return _PlayStatus;
            }
            set
            {
                // Raises PropertyChanged only on a real change; most other setters raise it even
                // when the value is unchanged.
                if (value != _PlayStatus)
                {
                    _PlayStatus = value;
                    NotifyPropertyChanged("PlayStatus");
                }
            }
        }

        //파서에서 넘어오는 정보
        public bool IsLastPlayedContinue
        {
            get
            {
                return _isLastPlayedContinue;
            }
            set
            {
                _isLastPlayedContinue = value;
                NotifyPropertyChanged("IsLastPlayedContinue");
            }
        }

        /// <summary>
        /// Uses the runtime type, so a subclass reports its own name.
        /// </summary>
        public string ClassName
        {
            get
            {
                return GetType().Name;
            }
        }

        #endregion

        public PodcastPostItem()
        {
            // Media is created here so the player handlers and the audio/video visibility
            // properties can read it straight after construction.
            Media = new PodcastMediaInfo();
        }

        /// <summary>
        /// Raises DownloadCanceled with this item as sender; does nothing when there are no
        /// subscribers.
        /// </summary>
        public void CancelDownload()
        {
            if (_DownloadCanceled != null)
            {
                _DownloadCanceled(this, new EventArgs());
            }
        }

        #region PropertyChangedEventHandler
        //이벤트는 get set 프로퍼티(자동 구현 속성)을 사용하지 못하기 때문에 변수가 존재해야함
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Shared by every setter; with no subscribers the notification is simply skipped.
        /// </summary>
        protected void NotifyPropertyChanged(string strProperty)
        {
            if (PropertyChanged == null)
            {
                return;
            }

            PropertyChanged(this, new PropertyChangedEventArgs(strProperty));
        }
        #endregion

        /// <summary>
        /// Many items can be subscribed to one player; comparing the player's Source with this
        /// item's file path lets only the matching item change state.
        /// </summary>
        private void Player_Played(IMediaPlayControl obj)
        {
            if (obj.Source == Media.FilePath)
            {
                PlayStatus = PostPlayStatus.Play;
            }
        }

        /// <summary>
        /// Only the matching item unsubscribes on stop, so it must call SetPlayerEvent again to
        /// track later playback; items that do not match stay subscribed.
        /// </summary>
        private void Player_Stopped(IMediaPlayControl obj)
        {
            if (obj.Source == Media.FilePath)
            {
                PlayStatus = PostPlayStatus.Stop;
                obj.Played -= Player_Played;
                obj.Paused -= Player_Paused;
                obj.Stopped -= Player_Stopped;
            }
        }

        private void Player_Paused(IMediaPlayControl obj)
        {
            if (obj.Source == Media.FilePath)
            {
                PlayStatus = PostPlayStatus.Pause;
            }
        }

        /// <summary>
        /// Removes each handler before adding it, so repeated calls leave exactly one subscription
        /// per event.
        /// </summary>
        public void SetPlayerEvent(IPlayerControl player)
        {
            player.Played -= Player_Played;
            player.Paused -= Player_Paused;
            player.Stopped -= Player_Stopped;
            player.Played += Player_Played;
            player.Paused += Player_Paused;
            player.Stopped += Player_Stopped;
        }


        /// <summary>
        /// Visible when the string form of Media.Type contains "audio", case-sensitively; a type of
        /// "audio/mpeg" shows, "Audio/MPEG" does not.
        /// </summary>
        public Visibility selecttypeaudio
        {
            get
            {
                if (Media.Type.ToString().Contains("audio"))
                {
                    return Visibility.Visible;
                }
                else return Visibility.Collapsed;
            }
        }
        /// <summary>
        /// The same test as selecttypeaudio, looking for "video".
        /// </summary>
        public Visibility selecttypevideo
        {
            get
            {
                if (Media.Type.ToString().Contains("video"))
                {
                    return Visibility.Visible;
                }
                else return Visibility.Collapsed;
            }
        }

        private bool _IsDispose;
        public bool IsDispose
        {
            get { return _IsDispose; }
            private set { _IsDispose = value; }
        }

        /// <summary>
        /// Removes every subscriber from DownloadCanceled and PropertyChanged and then sets
        /// IsDispose. Player event subscriptions are not touched. If a removal throws, the
        /// exception is logged and IsDispose stays false.
        /// </summary>
        public void Dispose()
        {

            try
            {
                var invocationList = _DownloadCanceled != null ? _DownloadCanceled.GetInvocationList() : new Delegate[0];
                DownloadCancelHandler h;
                if (invocationList.Length > 0)
                {
                    foreach (var dg in invocationList)
                    {
                        h = (DownloadCancelHandler)dg;
                        _DownloadCanceled -= h;
                    }
                }

                // GetInvocationList returns a separate array, so removing delegates while looping
                // over it is allowed.
                invocationList = PropertyChanged != null ? PropertyChanged.GetInvocationList() : null;
                PropertyChangedEventHandler d;
                if (invocationList != null && invocationList.Length > 0)
                {
                    foreach (var a in invocationList)
                    {
                        d = (PropertyChangedEventHandler)a;
                        PropertyChanged -= d;
                    }
                }
                IsDispose = true;
            }
            catch (Exception ex)
            {
                THNRLogger.Log(ex.Message);
            }
        }

        #region ITreeViewItemVM
        /// <summary>
        /// Episodes sit at tree level 1 whatever their Parent.
        /// </summary>
        public int Level
        {
            get { return 1; }
        }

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

        private bool _IsSelected;

        public bool IsSelected
        {
            get { return _IsSelected; }
            set
            {
                // IsSelected and Parent raise PropertyChanged only when the value actually
                // changes.
                if (_IsSelected != value)
                {
                    _IsSelected = value;
                    NotifyPropertyChanged("IsSelected");
                }
            }
        }

        private ITreeViewItemVM _Parent;

        public ITreeViewItemVM Parent
        {
            get { return _Parent; }
            set
            {
                if (Parent != value)
                {
                    _Parent = value;
                    NotifyPropertyChanged("Parent");
                }
            }
        }
        #endregion

        //단순 복사의 경우 구독 및 Item 비교 등에 문제가 생겨 분리함(Clone시 멤버복사 가능)
        public PodcastPostItem Clone()
        {
            // MemberwiseClone copies every field, so the copy shares the same Media object and
            // starts with the same DownloadCanceled and PropertyChanged subscribers as the
            // original.
            return (PodcastPostItem)MemberwiseClone();
        }
    }
}
