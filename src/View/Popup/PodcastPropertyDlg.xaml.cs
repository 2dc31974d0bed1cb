/*
 * Shows a podcast's properties in a popup with a thumbnail image and a Close button. If the
 * thumbnail fails to load, a default image is made visible instead, and Close raises Closed.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

using Evvinor.MVVM;
using Evvinor.UI.Dialogs;
using Evvinor.UI.Util;

using Evvinor.Plugin.Podcast.Common;
using Evvinor.Locale.Resources;

namespace Evvinor.Plugin.Podcast.View.Popup
{
	/// <summary>
	/// PodcastPropertyDlg.xaml에 대한 상호 작용 논리
	/// </summary>
	public partial class PodcastPropertyDlg : UserControl, IPopupFrame
	{
		public PodcastPropertyDlg()
		{
			InitializeComponent();
		}

        private void ui_imgThumbnail_ImageFailed(object sender, ExceptionRoutedEventArgs e)
        {
                // The default image is only ever shown here; nothing in this class hides it again.
                this.ui_imgDefault.Visibility = Visibility.Visible;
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
