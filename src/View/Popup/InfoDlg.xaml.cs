/*
 * Shows a text description in a confirm-only popup. The caller sets Desc before the control loads;
 * on Loaded, the description is trimmed, its markup tags are stripped, and the result goes into
 * the label. Confirm closes the popup by raising Closed.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

using Evvinor.MVVM;
using Evvinor.UI.Dialogs;
using Evvinor.UI.Util;

using Evvinor.Plugin.Podcast.Common;

namespace Evvinor.Plugin.Podcast.View.Popup
{
    /// <summary>
    /// InfoDlg.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class InfoDlg : UserControl, IPopupFrame
    {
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


		private string _Desc = string.Empty;
		public string Desc
		{
			get { return _Desc; } 
			set 
			{
				// A null or empty value is stored as an empty string, so the Trim call on load
				// always has a string to work on.
				if ( string.IsNullOrEmpty(value) )
				{
					_Desc = string.Empty;
					return;
				}
				_Desc = value; 
			}
		}
		public InfoDlg()
		{
			InitializeComponent();
			this.Loaded += new RoutedEventHandler(InfoDlg_Loaded);
		}

		private void InfoDlg_Loaded(object sender, RoutedEventArgs e)
		{
			ui_btnConfirm.Focus();
			this.label.Text = remove_html_tag(this.Desc.Trim());
		}

		private string remove_html_tag(string html_str)
		{
			if ( string.IsNullOrEmpty(html_str) )
			{
				return string.Empty;
			}
			// Removes every run that starts with "<" followed by a letter or "/" and ends at the
			// nearest ">", across line breaks. "<b>Hi</b> there" becomes "Hi there", while "3 < 5"
			// is kept because "<" is followed by a space.
			return System.Text.RegularExpressions.Regex.Replace(html_str, @"[<][a-z|A-Z|/](.|\n)*?[>]", "");
        }
        private void ui_btnConfirm_Click(object sender, RoutedEventArgs e)
        {
             this.Close();
        }
    }
}
