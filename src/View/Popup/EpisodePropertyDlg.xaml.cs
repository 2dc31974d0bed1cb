/*
 * Shows read-only episode properties with a single close button. Focus moves to that button once
 * the control loads. Clicking it raises Closed through Close and leaves DialogResult at its
 * default of false.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Resources;
using Evvinor.UI.Dialogs;

namespace Evvinor.Plugin.Podcast.View.Popup
{
    public partial class EpisodePropertyDlg : UserControl, IPopupFrame
    {
        public EpisodePropertyDlg()
        {
            this.InitializeComponent();
            this.Loaded += new RoutedEventHandler(EpisodePropertyDlg_Loaded);
        }

        

        private void EpisodePropertyDlg_Loaded(object sender, RoutedEventArgs e)
        {
            // Focusing on Loaded lets Enter or Space trigger the close button right away.
            ui_btnClose.Focus();
        }



        #region IPopupFrame 接口成员

        public event Evvinor.UI.Dialogs.Close Closed;

        public void Close()
        {
            // Raised directly; it throws if no handler is attached.
            Closed();
        }

        public event Evvinor.UI.Dialogs.SetTitle TitleChange;

        public void SetTitle(string title)
        {
            TitleChange(title);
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
        #endregion

        private void ui_btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }


    }
}
