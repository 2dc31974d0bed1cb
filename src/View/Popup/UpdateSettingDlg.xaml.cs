/*
 * Hosts a popup for picking the default number of new episodes to download. The caller's value
 * travels through the public DefaultAutoDownloadCount field, which is read on load and written on
 * Confirm, and the host learns of closing only through the Closed event.
 */
using System.Windows;
using System.Windows.Controls;

namespace Evvinor.Plugin.Podcast.View.Popup
{
    public partial class UpdateSettingDlg : UserControl, Evvinor.UI.Dialogs.IPopupFrame
    {
        public event Evvinor.UI.Dialogs.Close Closed;
        public void Close()
        {
            Closed();
        }

        public event Evvinor.UI.Dialogs.SetTitle TitleChange;
        public void SetTitle(string title)
        {
            TitleChange(title);
        }

        public bool DialogResult { get; set; }

        /// <summary>
        /// Only 1, 3, 5 and 10 survive a round trip through the combo box unchanged.
        /// </summary>
        public int DefaultAutoDownloadCount;

        public UpdateSettingDlg()
        {
            InitializeComponent();
            Loaded += new RoutedEventHandler(UpdateSettingDlg_Loaded);

            ui_btnConfirm.Click += new RoutedEventHandler(ui_btnConfirm_Click);
            ui_btnCancel.Click += new RoutedEventHandler(ui_btnCancel_Click);
        }

        public UpdateSettingDlg(ViewModel.ChannelListVM vm) :this()
        {
            DataContext = new UpdateSettingVM(vm.ChannelCollection);
        }

        void UpdateSettingDlg_Loaded(object sender, RoutedEventArgs e)
        {
            ui_btnConfirm.Focus();

            // Detaching the handler means the index setup runs at most once per instance, even if
            // Loaded fires again.
            Loaded -= new RoutedEventHandler(UpdateSettingDlg_Loaded);

            if (DefaultAutoDownloadCount == 10) {
                ui_cbDefaultUpdate.SelectedIndex = 3;
            }else {
                // Integer division maps 1, 3 and 5 to indices 0, 1 and 2; other values land on a
                // nearby index, for example 0 gives 0 and 4 gives 2.
                ui_cbDefaultUpdate.SelectedIndex = DefaultAutoDownloadCount / 2;
            }
        }


        private void ui_btnCancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }


        private void ui_btnConfirm_Click(object sender, RoutedEventArgs e)
        {
            // DialogResult is set before Close so Closed listeners can already read it.
            DialogResult = true;

            // An index outside 0 to 3, such as -1 when nothing is selected, leaves the count as it
            // was.
            if (ui_cbDefaultUpdate.SelectedIndex == 0) {
                DefaultAutoDownloadCount = 1;
            }else if (ui_cbDefaultUpdate.SelectedIndex == 1) {
                DefaultAutoDownloadCount = 3;
            }else if (ui_cbDefaultUpdate.SelectedIndex == 2) {
                DefaultAutoDownloadCount = 5;
            }else if (ui_cbDefaultUpdate.SelectedIndex == 3) {
                DefaultAutoDownloadCount = 10;
            }
            Close();
        }
    }
}
