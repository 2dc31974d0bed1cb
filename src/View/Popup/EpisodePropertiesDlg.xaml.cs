/*
 * Lets the user edit an episode's properties in a popup. When the control loads, the
 * PodcastPostItem in DataContext is copied into the text boxes and checkbox and kept as _oldItem.
 * On confirm the inputs are compared with _oldItem; if any differ, a clone gets the edited values
 * and replaces DataContext. The result lives in DialogResult, the change flags and DataContext.
 * Close and SetTitle raise their events directly, so each needs a subscriber before it is called.
 */
using System;
using Evvinor.UI.Dialogs;
using System.Windows.Controls;
using Evvinor.Locale;
using System.Windows;
using Evvinor.MVVM;
using GongSolutions.Wpf.DragDrop;
using Evvinor.Common.MainUI;
using Evvinor.Common.Util;

namespace Evvinor.Plugin.Podcast.View.Popup
{
    public partial class EpisodePropertiesDlg : UserControl, IPopupFrame
    {
        /// <summary>
        /// Snapshot compared against on confirm; CheckEpisodeDataChanged dereferences it, so it
        /// must be set by load or through OldItem before confirm runs.
        /// </summary>
        private PodcastPostItem _oldItem;
        public EpisodePropertiesDlg()
        {
            InitializeComponent();
            // Fields are filled on Loaded, so DataContext must already hold a PodcastPostItem; any
            // other value leaves the inputs empty and _oldItem unset.
            this.Loaded += new RoutedEventHandler(EpisodePropertiesDlg_Loaded);
        }
        
        public PodcastPostItem OldItem
        {
            get { return _oldItem; }
            set { _oldItem = value; }
        }

        /// <summary>
        /// Reset to false at the start of every check.
        /// </summary>
        public bool IsDataChanged { get; set; }

        /// <summary>
        /// Never reset here, so once set it stays true for later confirms.
        /// </summary>
        public bool IsCategoryChanged { get; set; }

        public bool IsChannelTitleChanged { get; set; }

        private void InitInfoControls()
        {
            PodcastPostItem ep = this.DataContext as PodcastPostItem;
            if (ep != null)
            {
                ui_txtEpisodeTitle.Text = ep.Title.ToString();
                ui_txtPublisher.Text = ep.Author;
                ui_txtPodcastTitle.Text = ep.ChannelTitle;
                ui_txtCategory.Text = ep.Category;
                // Year 1 (DateTime.MinValue.Year, as in default(DateTime)) is treated as "no date"
                // and shown as an empty box.
                if (ep.PublishDate.Year == DateTime.MinValue.Year)
                {
                    ui_txtPublishYear.Text = string.Empty;
                }
                else
                {
                    ui_txtPublishYear.Text = ep.PublishDate.Year.ToString();
                }
                ui_txtInfo.Text = ep.Description;
                ui_chkLastPlayedContinue.IsChecked = ep.IsLastPlayedContinue;

                _oldItem = ep;
            }
        }

        /// <summary>
        /// Stops at the first difference, in this order: channel title, category, title, author,
        /// year, description, checkbox. So IsCategoryChanged is only set when the channel title is
        /// unchanged; editing both sets only IsChannelTitleChanged.
        /// </summary>
        private void CheckEpisodeDataChanged()
        {
            IsDataChanged = false;  
            if (!string.Equals(_oldItem.ChannelTitle, ui_txtPodcastTitle.Text)) 
            {
                IsChannelTitleChanged = true;
                IsDataChanged = true;
                return;
            }
            if (!string.Equals(_oldItem.Category, ui_txtCategory.Text))
            {
                IsCategoryChanged = true;
                IsDataChanged = true;
                return;
            }
            if (!_oldItem.Title.Equals(ui_txtEpisodeTitle.Text))
            {
                IsDataChanged = true;
                return;
            } 
            if (!string.Equals(_oldItem.Author, ui_txtPublisher.Text))
            {
                IsDataChanged = true;
                return;
            } 
            int year;
            // Empty or non-numeric input falls back to the stored year, so clearing the box or
            // typing "abc" does not count as a change.
            if (!int.TryParse(ui_txtPublishYear.Text.Trim(), out year))
            {
                year = _oldItem.PublishDate.Year;
            }
            if (!_oldItem.PublishDate.Year.Equals(year))
            {
                IsDataChanged = true;
                return;
            } 
            if (!string.Equals(_oldItem.Description, ui_txtInfo.Text))
            {
                IsDataChanged = true;
                return;
            }
            // IsChecked.Value throws InvalidOperationException if the checkbox is in its null
            // (indeterminate) state.
            if (!_oldItem.IsLastPlayedContinue.Equals(ui_chkLastPlayedContinue.IsChecked.Value))
            {
                IsDataChanged = true;
            }
            
        }

        private void EpisodePropertiesDlg_Loaded(object sender, RoutedEventArgs e)
        {
            InitInfoControls();
        }

        private void ui_btnConfirm_Click(object sender, RoutedEventArgs e)
        {
            CheckEpisodeDataChanged();
            if (IsDataChanged)
            {
                // Edits go onto a copy, so the original item and _oldItem keep their old values.
                PodcastPostItem item = (this.DataContext as PodcastPostItem).Clone();
                if (item != null)
                {
                    item.Title = ui_txtEpisodeTitle.Text;
                    item.Author = ui_txtPublisher.Text;
                    item.ChannelTitle = ui_txtPodcastTitle.Text;
                    item.Category = ui_txtCategory.Text;
                    int year;
                    // A failed parse leaves year at 0, which is below DateTime.MinValue.Year, so
                    // PublishDate is kept as is.
                    int.TryParse(ui_txtPublishYear.Text.Trim(), out year);
                    if (year >= DateTime.MinValue.Year && year <= DateTime.MaxValue.Year)
                    {
                        // Shifts only the year and keeps month and day: stored year 10 and typed
                        // 12 give AddYears(2). AddYears moves 29 February to 28 February in a
                        // non-leap year.
                        item.PublishDate = item.PublishDate.AddYears(year - item.PublishDate.Year);
                    }
                    item.Description = ui_txtInfo.Text;
                    item.IsLastPlayedContinue = ui_chkLastPlayedContinue.IsChecked.Value;
                }
                // When nothing changed, DataContext stays the original item.
                this.DataContext = item;
            }
            
            // Confirm always reports true, even with no edits; IsDataChanged tells whether there
            // is a new item.
            DialogResult = true;
            Close();
        }

        private void ui_btnCancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }


        #region IPopupFrame 接口成员

        public event Evvinor.UI.Dialogs.Close Closed;

        public void Close()
        {
            // Raises Closed without a null check, so a NullReferenceException is thrown when
            // nothing is subscribed.
            Closed();
        }

        public event Evvinor.UI.Dialogs.SetTitle TitleChange;

        public void SetTitle(string title)
        {
            TitleChange(title);
        }

        public bool DialogResult { get; set; }
        #endregion
    }
}
