/*
 * Exposes a snapshot of podcast posts as a playlist. Current gives the local media file of the
 * post at CurrentIndex, and Image finds the channel that owns that post and loads its local
 * artwork. The post list is copied at construction, so later changes to the caller's list do not
 * affect it, while the channel collection is kept by reference.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Evvinor.Interface.Multimedia.MediaData;
using Evvinor.Interface.Multimedia.MediaPlay;
using System.Windows.Media.Imaging;

namespace Evvinor.Plugin.Podcast
{
	public class PodcastPlayListProvider : PlaylistProviderBase
	{
		private ObservableCollection<PodcastChannelInfo> ChannelCollection;

		/// <summary>
		/// Without channels, Image always returns null.
		/// </summary>
		public PodcastPlayListProvider(List<PodcastPostItem> postItems)
		{
			Source = new List<PodcastPostItem>(postItems);
		}

		public PodcastPlayListProvider(List<PodcastPostItem> postItems, ObservableCollection<PodcastChannelInfo> channels)
		{
			Source = new List<PodcastPostItem>(postItems);
			ChannelCollection = channels;
		}

		public override string Current
		{
			get
			{
				List<PodcastPostItem> list = Source as List<PodcastPostItem>;
				if (list != null && list[CurrentIndex].Media != null)
				{
					return list[CurrentIndex].Media.FilePath;
				}
				return null;
			}
		}

		public override BitmapImage Image
		{
			get
			{
				BitmapImage retImage = null;
				List<PodcastPostItem> list = Source as List<PodcastPostItem>;

				if (ChannelCollection == null)
				{
					return null;
				}

				if (list == null)
				{
					throw new NullReferenceException();
				}

				if (CurrentIndex < 0 || CurrentIndex >= list.Count)
				{
					throw new ArgumentOutOfRangeException();
				}

				if (list[CurrentIndex].Media == null)
				{
					return null;
				}

				string currentPath = list[CurrentIndex].Media.FilePath;
				bool isCompare = false;

				// Posts are matched by media file path, not by reference; the first channel
				// holding a post with the same path supplies the image, and with no match the
				// result is null.
				foreach (PodcastChannelInfo item in ChannelCollection)
				{
					isCompare = false;
					foreach (PodcastPostItem postItem in item.ChannelItemCollection)
					{
						if (postItem.Media != null && postItem.Media.FilePath == currentPath)
						{
							isCompare = true;
							break;
						}
					}
					if (isCompare)
					{
						// LocalImagePath must be an absolute path or URI, since this Uri
						// constructor rejects relative strings.
						retImage = new BitmapImage(new Uri(item.LocalImagePath));
						break;
					}
				}
				return retImage;
			}

		}

	}
}
