/*
 * Shows help content in a popup. The OK button sets DialogResult to true and then raises Closed
 * through Close. SetTitle forwards its text to TitleChange subscribers.
 */
using System.Windows.Controls;
using Evvinor.UI.Dialogs;

namespace Evvinor.Plugin.Podcast.View.Popup
{
    public partial class HelpDlg : UserControl, IPopupFrame
    {
        public HelpDlg()
        {
            InitializeComponent();
        }

        #region IPopupFrame 接口成员

        public event Evvinor.UI.Dialogs.Close Closed;

        public void Close()
        {
            // Raised without a null check, so a handler must be attached before OK is clicked.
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

        #region Event Handler
        private void ui_btnOK_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            DialogResult = true;
            Close();
        }

        #endregion
    }
}
