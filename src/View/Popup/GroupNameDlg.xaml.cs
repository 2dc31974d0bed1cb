/*
 * Asks for a group name in a popup. The constructor that takes a name binds DataContext to a
 * PodcastGroupInfo and wires both buttons and the Loaded handler. On first load the suggested name
 * goes into the text box, and focus plus select-all are queued at ContextIdle priority. Confirm
 * and cancel set DialogResult and then raise Closed. The parameterless constructor wires none of
 * these handlers.
 */
using Evvinor.UI.Dialogs;
using System.Windows.Controls;
using System.Windows;

namespace Evvinor.Plugin.Podcast.View.Popup
{
    public partial class GroupNameDlg : UserControl, IPopupFrame
    {
        private string _newGroupName = "";
        private PodcastGroupInfo _groupInfo;

        public GroupNameDlg()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Created on first access, so it is never null.
        /// </summary>
        private PodcastGroupInfo GroupInfo
        {
            get
            {
                if (_groupInfo == null)
                {
                    _groupInfo = new PodcastGroupInfo();
                }
                return _groupInfo;
            }
        }

        public GroupNameDlg(string newGroupName)
            : this()
        {
            this.DataContext = this.GroupInfo;
            _newGroupName = newGroupName;
            ui_btnConfirm.Click += new RoutedEventHandler(ui_btnConfirm_Click);
            ui_btnCancel.Click += new RoutedEventHandler(ui_btnCancel_Click);
            this.Loaded += new RoutedEventHandler(GroupNameDlg_Loaded);
        }

        void GroupNameDlg_Loaded(object sender, RoutedEventArgs e)
        {
            // Loaded can fire again if the control is re-added to the visual tree; detaching here
            // stops a reload from overwriting what the user typed.
            this.Loaded -= new RoutedEventHandler(GroupNameDlg_Loaded);
            ui_txbGroup.Text = _newGroupName;
            SetFocusInput input = new SetFocusInput(SetFocusGroupInput);
            // ContextIdle runs after pending layout and render work, so focus and selection land
            // on a text box that is already displayed and filled.
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ContextIdle, input);
        }

        private void SetFocusGroupInput()
        {
            ui_txbGroup.Focus();
            ui_txbGroup.SelectAll();
        }

        void ui_btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            this.Close();
            
        }

        void ui_btnConfirm_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
            this.Close();
        }

        delegate void SetFocusInput();


        #region IPopupFrame 接口成员

        public event Evvinor.UI.Dialogs.Close Closed;

        public void Close()
        {
            // Raised directly; it throws if no handler is attached.
            Closed();
        }

        public bool DialogResult
        {
            get;
            set;
        }

        public event Evvinor.UI.Dialogs.SetTitle TitleChange;

        public void SetTitle(string title)
        {
            TitleChange(title);
        }

        #endregion
    }
}
