/*
 * Summarises a set of selected podcast episodes in a read-only popup. The caller fills
 * PostItemList before the control loads, and on Loaded the episode count, the audio and video
 * counts, the total size and the total play time are written into the text fields. Close raises
 * Closed.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media.Animation;

using Evvinor.MVVM;
using Evvinor.UI.Dialogs;
using Evvinor.UI.Util;

using Evvinor.Locale;
using Evvinor.Locale.Resources;

using Evvinor.Plugin.Podcast.Common;
using System.Linq;

namespace Evvinor.Plugin.Podcast.View.Popup
{
	/// <summary>
	/// MultiSelectedEpisodeDlg.xaml에 대한 상호 작용 논리
	/// </summary>
	public partial class MultiSelectedEpisodeDlg : UserControl,IPopupFrame
	{
        public List<PodcastPostItem> PostItemList = new List<PodcastPostItem>();

		public MultiSelectedEpisodeDlg()
		{
			InitializeComponent();
            this.Loaded += new RoutedEventHandler(MultiSelectedEpisodeDlg_Loaded);
		}

		void MultiSelectedEpisodeDlg_Loaded(object sender, RoutedEventArgs e)
		{
			this.ui_btnClose.Focus();

			// Sizes and durations are summed over the whole list, so an empty list shows zero size
			// and a play time of 00:00:00.
			Int64 length = 0;
			TimeSpan totalTime = TimeSpan.Zero;
			string Statistics = Res.MNU_PodcastMultiEpisodInfo;
			int nAudioCount = 0;
			int nVideoCount = 0;

			foreach (PodcastPostItem item in this.PostItemList)
			{
                length += item.Media.Length;
                totalTime += item.Media.Duration;

				// Each item is counted by substring match on the name of its media type: a name
				// containing both words counts in both totals, and a name containing neither
				// counts in neither.
				string sType = item.Media.MediaType.ToString();
				if (sType.Contains("Audio"))
					nAudioCount++;
				if (sType.Contains("Video"))
					nVideoCount++;
			}

			// The resource string receives the audio count as argument 0 and the video count as
			// argument 1; two audio items and one video item give "2" and "1".
			Statistics = string.Format(Statistics, nAudioCount.ToString(), nVideoCount.ToString());
			
			this.selectedFile.Text = string.Format(Res.MNU_PodcastNumEpisod1_Multi, this.PostItemList.Count());

			this.fileFormat.Text = Statistics;

			this.fileSize.Text = PodcastUtil.GetFileSize(length);

			// TimeSpan's default format is used, so 90 and 45 minutes show as 02:15:00, and totals
			// of a day or more gain a leading day part, such as 1.02:00:00.
			this.playTime.Text = totalTime.ToString();			

		}

        public event Close Closed;
        public void Close()
        {
            this.Closed();
        }
        public event SetTitle TitleChange;
        public void SetTitle(string title)
        {
            this.TitleChange(title);
        }

        bool _DialogResult = false;
        public bool DialogResult
        {
            get
            {
                return _DialogResult;
            }
            set
            {
                _DialogResult = value;
            }
        }
       
        private void ui_btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
