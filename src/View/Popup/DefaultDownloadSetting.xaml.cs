/*
 * Picks the default retention and auto-download counts. The caller sets RemainedPost and
 * AutoDownload before the popup loads, and OnLoaded builds the same option lists ChannelInfo uses
 * and preselects those two values. Confirm writes the selections back into the two properties and
 * closes with DialogResult true. Cancel closes with false and leaves both properties unchanged.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Evvinor.Plugin.Podcast.Common;
using Evvinor.UI.Dialogs;

namespace Evvinor.Plugin.Podcast.View.Popup
{
    /// <summary>
    /// DefaultDownloadSetting.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class DefaultDownloadSetting : UserControl, IPopupFrame
    {
        public DefaultDownloadSetting()
        {
            InitializeComponent();

            this.Loaded += new RoutedEventHandler(OnLoaded);
            this.ui_btnConfirm.Click += new RoutedEventHandler(OnConfirmClick);
            this.ui_btnCancel.Click += new RoutedEventHandler(OnCancelClick);
        }

        void OnLoaded(object sender,RoutedEventArgs e)
        {
            // Detaching on the first Loaded means the option lists are built only once even if
            // Loaded fires again.
            Loaded -= new RoutedEventHandler(OnLoaded);
            List<CbbItem> remainedPostList = new List<CbbItem>();
            CbbItem item;
            for(int i=0;i<=50;i+=10)
            {
                item = new CbbItem();
                item.ItemValue = i;
                if (i == 0)
                {
                    item.ItemString = PodcastConstFactory.ALLPOST;
                }
                else
                {
                    item.ItemString = string.Format(PodcastConstFactory.NEWITEMS, i);
                }
                remainedPostList.Add(item);
            }

            ui_cbbRemainedPost.ItemsSource = remainedPostList;
            // The entry is chosen by selected value, so RemainedPost must be 0, 10, 20, 30, 40 or
            // 50 to appear selected.
            ui_cbbRemainedPost.SelectedValue = this.RemainedPost;

            List<CbbItem> autoDownloadList = new List<CbbItem>();
            item = new CbbItem();
            item.ItemValue = 0;
            item.ItemString = PodcastConstFactory.NOTDOWNLOAD;
            autoDownloadList.Add(item);

            for (int i = 1; i <= 5; i+=2)
            {
                item = new CbbItem();
                item.ItemValue = i;
                item.ItemString = string.Format(PodcastConstFactory.NEWITEMS, i);
                autoDownloadList.Add(item);
            }
           
            item = new CbbItem();
            item.ItemValue = 10;
            item.ItemString = string.Format(PodcastConstFactory.NEWITEMS, item.ItemValue);
            autoDownloadList.Add(item);

            ui_cbbAutoDownload.ItemsSource = autoDownloadList;
            // AutoDownload must be 0, 1, 3, 5 or 10 to appear selected.
            ui_cbbAutoDownload.SelectedValue = this.AutoDownload;
        }

        void OnCancelClick(object sender,RoutedEventArgs e)
        {
            this.DialogResult = false;
            Close();
        }

        void OnConfirmClick(object sender,RoutedEventArgs e)
        {
            // Convert.ToInt32 turns a null selection into 0, so with nothing selected RemainedPost
            // becomes 0 (all posts) and AutoDownload becomes 0 (no download) instead of throwing.
            RemainedPost = System.Convert.ToInt32(ui_cbbRemainedPost.SelectedValue);
            AutoDownload = System.Convert.ToInt32(ui_cbbAutoDownload.SelectedValue);
            DialogResult = true;

            Close();
        }
        #region IPopupFrame Members

        public event Close Closed;

        /// <summary>
        /// Closed is invoked without a null check, so the hosting frame must subscribe before
        /// confirm or cancel runs.
        /// </summary>
        public void Close()
        {
            Closed();
        }

        public bool DialogResult
        {
            get ;
            set ;
        }

        public event SetTitle TitleChange;

        public void SetTitle(string title)
        {
            TitleChange(title);
        }

        #endregion


        /// <summary>
        /// Serves as input before the popup loads and as the result after confirm; read it only
        /// when DialogResult is true, since cancel leaves the caller's value in place.
        /// </summary>
        public int RemainedPost
        {
            get;
            set;
        }

        public int AutoDownload
        {
            get;
            set;
        }
    }
}
