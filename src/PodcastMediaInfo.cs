/*
 * Describes one podcast media file: MIME type, URL, local path, size, duration, codecs, rates, DRM
 * marker, and download and play dates. Most setters store the value and raise PropertyChanged.
 * MediaType, HasDRM, IsNotReadOnlyAttribute and the Convert strings are computed on each read from
 * other members. PodcastChannelInfo listens for the Length and Duration notifications to refresh
 * its totals.
 */
using System;
using System.ComponentModel;
using Evvinor.Interface.Multimedia;
using System.IO;
using System.Linq.Expressions;

namespace Evvinor.Plugin.Podcast
{
	public class PodcastMediaInfo : INotifyPropertyChanged
	{
		#region properties
		/// <summary>
		/// Media파일의 크기
		/// </summary>
		public long Length
		{
			get { return _length; }
			set
			{
				_length = value;
				NotifyPropertyChanged("Length");
			}
		}
		/// <summary>
		/// Database NID
		/// </summary>
		public int NID
		{
			get { return _NID; }
			set
			{
				_NID = value;
				NotifyPropertyChanged("NID");
			}
		}
		/// <summary>
		/// PostAndMediaInfo가 가지는 NID
		/// </summary>
		public int PostNID
		{
			get { return _postNID; }
			set
			{
				_postNID = value;
				NotifyPropertyChanged("PostNID");
			}
		}
		/// <summary>
		/// Podcast의 메체타입.초기에는 Audio와 Video가 있을때, Audio, Video, Nothing의 타입을 제공함.
		/// </summary>
		public MediaType MediaType
		{
			get
			{
				// Uses the part of Type before the first '/' and compares it case-insensitively.
				// Example: "audio/mpeg" gives Audio and "Video/mp4" gives Video, while
				// "application/pdf", an empty string or null give Nothing.
				if (Type != null)
				{
					char[] sep = new char[] { '/' };
					string[] subs = Type.Split(sep, StringSplitOptions.RemoveEmptyEntries);

					if (subs.Length > 0)
					{
						if (subs[0].ToLower() == "audio")
						{
							return MediaType.Audio;
						}
						if (subs[0].ToLower() == "video")
						{
							return MediaType.Video;
						}
					}
				}
				return MediaType.Nothing;
			}
		}
		public string Type
		{
			get { return _type; }
			set
			{
				_type = value;
				NotifyPropertyChanged("Type");
			}
		}
		public string Url
		{
			get { return _url; }
			set
			{
				_url = value;
				NotifyPropertyChanged("Url");
			}
		}
		public string FilePath
		{
			get { return _filePath; }
			set
			{
				_filePath = value;
				NotifyPropertyChanged("FilePath");
			}
		}
		public bool IsNotReadOnlyAttribute
		{
			get
			{
				// True unless the file at FilePath has the ReadOnly attribute. Any exception while
				// reading the attributes, such as one from a null or malformed path, also leaves
				// it true.
				bool bCheckAttribute = true;

				try
				{
					System.IO.FileInfo fileInfo = new System.IO.FileInfo(FilePath);

					if ((fileInfo.Attributes & System.IO.FileAttributes.ReadOnly) == System.IO.FileAttributes.ReadOnly)
					{
						bCheckAttribute = false;
					}
				}
				catch
				{
				}
				return bCheckAttribute;
			}
		}
		/// <summary>
		/// Media파일의 전체 재생 시간
		/// </summary>
		public TimeSpan Duration
		{
			get { return _duration; }
			set
			{
				_duration = value;
				NotifyPropertyChanged("Duration");
			}
		}
		/// <summary>
		/// Meida파일 확장자가 mp3이면 mp3/wma/m4a... Media파일 확장자가 mp4이면 mp4/m4v/aac/3gp...
		/// </summary>
		public EMediaType DetailMediaType
		{
			get { return _detailMediaType; }
			set
			{
				_detailMediaType = value;
				NotifyPropertyChanged("DetailMediaType");
			}
		}
		public string DetailMediaTypeString
		{
			get { return _detailMediaTypeString; }
			set
			{
				_detailMediaTypeString = value;
				NotifyPropertyChanged("DetailMediaTypeString");
			}
		}
		/// <summary>
		/// DRMPropertyInfo에 타입.
		/// </summary>
		public EMediaProperty DRMProperty
		{
			get { return _DRMProperty; }
			set
			{
				_DRMProperty = value;
				NotifyPropertyChanged("DRMProperty");
				// HasDRM is derived from this field, so it is announced as well.
				NotifyPropertyChanged("HasDRM");
			}
		}
		public bool HasDRM
		{
			get
			{
				// Any DRM value other than None counts as DRM.
				if (_DRMProperty == EMediaProperty.None)
					return false;
				return true;
			}
		}
		/// <summary>
		/// 비트율
		/// </summary>
		public int BitRate
		{
			set
			{
				_bitRate = value;
				NotifyPropertyChanged("BitRate");
			}
			get
			{
				return _bitRate;
			}
		}
		public string ConvertBitRate
		{
			get
			{
				// Integer division by 1000 truncates: 128000 gives "128kbps" and 127999 gives
				// "127kbps".
				return string.Format("{0:d}kbps", _bitRate / 1000);
			}
		}
		/// <summary>
		/// 샘플링율
		/// </summary>
		public int SamplingRate
		{
			set
			{
				_samplingRate = value;
				NotifyPropertyChanged("SamplingRate");
			}
			get
			{
				return _samplingRate;
			}
		}
		public string ConvertSamplingRate
		{
			get
			{
				// Truncates the same way: 44100 gives "44kHz" and 22050 gives "22kHz".
				return string.Format("{0:d}kHz", _samplingRate / 1000);
			}
		}
		/// <summary>
		/// 오디오코덱
		/// </summary>
		public string AudioCodec
		{
			set
			{
				_audioCodec = value;
				NotifyPropertyChanged("AudioCodec");
			}
			get
			{
				return _audioCodec;
			}
		}
		/// <summary>
		/// 비디오 코덱
		/// </summary>
		public string VideoCodec
		{
			set
			{
				_videoCodec = value;
				NotifyPropertyChanged("VideoCodec");
			}
			get
			{
				return _videoCodec;
			}
		}
		public DateTime DownloadDate
		{
			get { return _downloadDate; }
			set
			{
				_downloadDate = value;
				NotifyPropertyChanged("DownloadDate");
			}
		}
		public DateTime LastPlayDate
		{
			get { return _lastPlayDate; }
			set
			{
				_lastPlayDate = value;
				NotifyPropertyChanged("LastPlayDate");
			}
		}
		#endregion properties

		#region member

		private long _length;

		private string _type;
		private string _url;
		private string _filePath;
		private TimeSpan _duration;
		private int _NID;
		private int _postNID;
		private EMediaType _detailMediaType;
		private EMediaProperty _DRMProperty;
		private string _detailMediaTypeString;
		private int _bitRate;
		private int _samplingRate;
		private string _audioCodec;
		private string _videoCodec;
		private DateTime _downloadDate;
		private DateTime _lastPlayDate;
		#endregion Member

		#region INotifyPropertyChanged Member

		public event PropertyChangedEventHandler PropertyChanged;

		protected void NotifyPropertyChanged(string strProperty)
		{
			// Returns early when no handler is attached, so instances with no binding raise
			// nothing.
			if (PropertyChanged == null)
			{
				return;
			}
			PropertyChanged(this, new PropertyChangedEventArgs(strProperty));
		}

		#endregion
	}
	}
