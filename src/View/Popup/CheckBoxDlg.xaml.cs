/*
 * Shows a message with a checkbox and closes on any button. DialogResult becomes true only through
 * the button named ui_btnOK, and IsChecked reports the checkbox state afterwards. A Content string
 * set before loading replaces the checkbox label passed to the constructor.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Evvinor.UI.Dialogs;

namespace Evvinor.Plugin.Podcast.View.Popup
{
    /// <summary>
    /// CheckboxDlg.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class CheckBoxDlg : UserControl, IPopupFrame
    {
        #region IPopupFrame Members

        public event Close Closed;

        public void Close()
        {
            Closed();
        }

        public event SetTitle TitleChange;

        public void SetTitle(string title)
        {
            TitleChange(title);
        }


        private bool _DialogResult = false;
        public bool DialogResult
        {
            get { return _DialogResult; }
            set { _DialogResult = value; }
        }

        #endregion
        public CheckBoxDlg()
        {
            InitializeComponent();
            Loaded += new RoutedEventHandler(CheckBoxDlg_Loaded);
        }

        public CheckBoxDlg(string message, string checkContent, bool? isChecked):this()
        {
            this.tblkMessage.Text = message;
            this.checkbox.Content = checkContent;
            checkbox.IsChecked = isChecked;
        }

        void CheckBoxDlg_Loaded(object sender, RoutedEventArgs e)
        {
            ui_btnOK.Focus();
            if (this.IsLoaded)
                this.Loaded -= new RoutedEventHandler(CheckBoxDlg_Loaded);

            // Content here is the string property declared below, not the control's visual
            // content; when it is set, it overrides the label given to the constructor.
            if (this.Content != null)
            {
                this.checkbox.Content = this.Content;
            }
        }

        public bool IsChecked
        {
            get
            {
                // An indeterminate (null) checkbox reads as false.
                return (checkbox.IsChecked == true) ? true : false;
            }
            set
            {
                checkbox.IsChecked = value;
            }
        }

        public string Content
        {
            get;
            set;
        }
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            Button Button = sender as Button;
            if (Button != null)
            {
                // Any other button closes the dialog with DialogResult left as it was, false
                // unless set earlier.
                if (Button.Name.Equals("ui_btnOK"))
                {
                    this.DialogResult = true;
                }
                this.Close();
            }
        }
    }
}
