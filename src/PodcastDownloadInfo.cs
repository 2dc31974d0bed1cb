/*
 * Tracks one post's download progress and status for binding, and also handles cleanup of that
 * post. Setting CurrentDownloadPercent raises ChangedCurrentDownloadPercent first and
 * PropertyChanged second. Dispose detaches the listeners of that event and disposes PostInfo.
 */
using System;
using System.ComponentModel;

namespace Evvinor.Plugin.Podcast
{
	public class PodcastDownloadInfo : INotifyPropertyChanged, IDisposable
	{
		#region Properties

		public PodcastPostItem PostInfo
		{
			get { return _postInfo; }
			set
			{
				_postInfo = value;
				NotifyPropertyChanged("PostInfo");
			}
		}

		public long CurrentDownloadLength
		{
			get { return _currentDownloadLength; }
			set
			{
				_currentDownloadLength = value;
				NotifyPropertyChanged("CurrentDownloadLength");
			}
		}

		public double CurrentDownloadPercent
		{
			get { return _currentDownloadPercent; }
			set
			{
				// Both events fire on every assignment, even when the value has not changed.
				_currentDownloadPercent = value;
				if(ChangedCurrentDownloadPercent != null)
				{
					ChangedCurrentDownloadPercent(this, EventArgs.Empty);
				}
				NotifyPropertyChanged("CurrentDownloadPercent");
			}
		}

		public event EventHandler ChangedCurrentDownloadPercent;
		public PodcastDownloadStatus DownloadStatus
		{
			get { return _downloadStatus; }
			set
			{
				_downloadStatus = value;
				NotifyPropertyChanged("DownloadStatus");
			}
		}
		#endregion Properties

		#region Member

		private PodcastPostItem _postInfo;
		private long _currentDownloadLength;
		private PodcastDownloadStatus _downloadStatus;
		private double _currentDownloadPercent;

		#endregion Member

		#region Event

		#region INotifyPropertyChanged Member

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

		#endregion Event
		#region IDisposable Member
		private bool _IsDispose = false;
		public bool IsDispose
		{
			get { return _IsDispose; }
			private set
			{
				_IsDispose = value;
			}
		}
		/// <summary>
		/// Unsubscribes each handler taken from a snapshot of the invocation list, so later percent
		/// updates reach no listener. It then disposes PostInfo unless that post already reports
		/// IsDispose, and marks this object disposed. A null PostInfo is skipped.
		/// </summary>
		public void Dispose()
		{
			try
			{
				var deli = ChangedCurrentDownloadPercent != null ? ChangedCurrentDownloadPercent.GetInvocationList() : null;
				if (deli != null && deli.Length > 0)
				{
					foreach (var del in deli)
					{
						EventHandler ev = (EventHandler)del;
						ChangedCurrentDownloadPercent -= ev;
					}
				}
				if (PostInfo != null)
				{
					if (PostInfo.IsDispose == false)
						PostInfo.Dispose();
				}
				IsDispose = true;
			}
			catch
			{
				throw;
			}
			// Implement IDisposable pattern DownloadInfo 객체를 제거 할때,하면 해제할 것을 직접 구현한 것.
		}
		#endregion
	}

}
