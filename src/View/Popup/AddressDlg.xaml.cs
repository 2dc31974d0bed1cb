/*
 * Shows the add-channel form inside a popup frame and closes it according to the AddChannelVM set
 * as its DataContext. The dialog subscribes to that view model's Completed event, so it closes
 * with DialogResult true only after a channel has been added or modified, while Cancel closes it
 * with false. Closing and retitling only raise events, and the hosting frame must act on them.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Evvinor.Plugin.Podcast.ViewModel;
using Evvinor.UI.Dialogs;

namespace Evvinor.Plugin.Podcast.View.Popup
{
    /// <summary>
    /// The add-channel dialog: the address of the feed; Next adds the channel through its AddChannelVM.
    /// </summary>
    public partial class AddressDlg : UserControl, IPopupFrame
    {
        public static readonly DependencyProperty SelectedGroupInfoProperty =
            DependencyProperty.Register("SelectedGroupInfo", typeof(PodcastGroupInfo), typeof(AddressDlg), new PropertyMetadata(null));

        public AddressDlg()
        {
            InitializeComponent();
            DataContextChanged += OnDataContextChanged;
        }

        /// <summary>
        /// Moving the handler from the old view model to the new one stops a replaced view model
        /// from closing this dialog, and stops the old view model's event from keeping the dialog
        /// referenced.
        /// </summary>
        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            AddChannelVM oldVM = e.OldValue as AddChannelVM;
            if (oldVM != null)
                oldVM.Completed -= OnCompleted;
            AddChannelVM newVM = e.NewValue as AddChannelVM;
            if (newVM != null)
                newVM.Completed += OnCompleted;
        }

        private void OnCompleted(object sender, EventArgs e)
        {
            // DialogResult is set before Close, so handlers of Closed already read the outcome.
            DialogResult = true;
            Close();
        }

        /// <summary>
        /// Next only starts the asynchronous feed fetch, so the dialog stays open until Completed;
        /// an empty, duplicate or failed address shows a message box and leaves it open.
        /// </summary>
        public void OnNextClick(object sender, RoutedEventArgs e)
        {
            AddChannelVM vm = DataContext as AddChannelVM;
            // Without an AddChannelVM as DataContext, the click does nothing.
            if (vm != null)
                vm.Next();
        }

        private void OnCancelClick(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }

        #region IPopupFrame Members

        public event Close Closed;

        public void Close()
        {
            // Close only raises Closed; with no subscriber nothing happens and the control stays
            // where it is.
            if (Closed != null)
                Closed();
        }

        public event SetTitle TitleChange;

        public void SetTitle(string title)
        {
            if (TitleChange != null)
                TitleChange(title);
        }

        public bool DialogResult { get; set; }

        #endregion
    }
}
