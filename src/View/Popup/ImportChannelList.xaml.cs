/*
 * Runs a two-step dialog that imports podcast channels from an OPML source, which the combo box
 * selects as either a local file or a web address. Text edits, combo changes, list selection and
 * the Next and Back buttons all feed into ChangeStep, which shows either the input panel or the
 * channel list and sets the buttons from a PageStatus value and the selected combo item's Tag.
 * Next calls GetChannelList, which parses the source, fills ImportChannelCollection while skipping
 * duplicate URLs, and binds it to the list. Results are exposed through DialogResult, IsOpmlFile,
 * OpmlPath and ImportChannelItems.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Collections.ObjectModel;

using Evvinor.MVVM;
using Evvinor.UI.Dialogs;
using Evvinor.UI.Util;

using Evvinor.Locale;
using Evvinor.Locale.Resources;
using Evvinor.Common.MainUI;


using Evvinor.Plugin.Podcast.Common;

namespace Evvinor.Plugin.Podcast.View.Popup
{
	public partial class ImportChannelList : UserControl, IPopupFrame
	{
		/// <summary>
		/// Basic is step one with Next disabled, NextEnable is step one once a path or address is
		/// entered, and Result is step two, which shows the parsed channel list.
		/// </summary>
		private enum PageStatus
		{
			Basic,
			NextEnable,
			Result
		}

		public ImportChannelList()
		{
			// Required to initialize variables
			InitializeComponent();

			// Basic Event Implements
			this.Loaded += OnLoaded;
			// Editing the path or switching the source type re-evaluates which step and which
			// buttons are shown.
			ui_tbxOpml.TextChanged += OntbxOpmlTextChanged;
			ui_cbbOpml.SelectionChanged += OncbbOpmlSelectionChanged;

			// Button Click
			ui_btnOpenFile.Click += OnbtnOpenFileClick;
			ui_btnNext.Click += OnNextClick;
			ui_btnBack.Click += OnBackClick;
			ui_btnCancel.Click += OnCancelClick;
			ui_btnConfirm.Click += OnConfirmClick;
			// Each selection change re-enters the Result step so that Confirm's enabled state
			// follows the number of selected channels.
			ui_lsvChannelList.SelectionChanged += OnChannelListSelectionChanged;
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
		/// <summary>
		/// Set to true only by Confirm and to false by Cancel, just before Closed is raised.
		/// </summary>
		public bool DialogResult { get; set; }

		# region Event Handlers
		private void OnLoaded(object sender, RoutedEventArgs e)
		{
			// Unsubscribing makes the initial reset to Basic happen on the first load only, not
			// each time the control is re-added to the tree.
			this.Loaded -= OnLoaded;
			ChangeStep(PageStatus.Basic);
		}
		# endregion

		# region Props
		/// <summary>
		/// Filled by GetChannelList from the combo index and the text box each time Next is
		/// pressed.
		/// </summary>
		public bool IsOpmlFile { get; set; }
		public string OpmlPath { get; set; }
		/// <summary>
		/// The same collection instance is cleared and refilled on each import, so it stays bound
		/// to the list as its ItemsSource.
		/// </summary>
		ObservableCollection<PodcastChannelInfo> _importChannelCollection = new ObservableCollection<PodcastChannelInfo>();
		public ObservableCollection<PodcastChannelInfo> ImportChannelCollection
		{
			get { return _importChannelCollection; }
		}
		/// <summary>
		/// Holds the list's SelectedItems collection, as assigned in GetChannelList.
		/// </summary>
		public System.Collections.IList ImportChannelItems { get; set; }
		#endregion

		#region Button click event
		private void OnbtnOpenFileClick(object sender, RoutedEventArgs e)
		{
			// The starting folder sits under the user's Personal folder and is created first if it
			// does not exist, so the dialog can open there.
			string path = string.Format("{0}\\Quavilor\\Evvinor\\Podcast", Environment.GetFolderPath(Environment.SpecialFolder.Personal));
			if (System.IO.Directory.Exists(path) == false)
			{
				System.IO.Directory.CreateDirectory(path);
			}
			var ofd = new OpenFileDialog();
			ofd.InitialDirectory = path;
			ofd.Filter = "OPML Files (*.opml)|*.opml|All files (*.*)|*.*";			
			// ShowDialog returns a nullable bool, so only an explicit true counts as a chosen
			// file.
			if (ofd.ShowDialog() == true)
			{
				// Setting the text raises TextChanged, which moves the dialog to NextEnable.
				this.ui_tbxOpml.Text = ofd.FileName;
			}
		}

        private void OnConfirmClick(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
            this.Close();
        }

		/// <summary>
		/// _isNext blocks a nested Next click while GetChannelList is running; _isSelectionHold
		/// tells OnAllPostUnchecked not to clear the list's selection.
		/// </summary>
		private bool _isNext = false;
		private bool _isSelectionHold = false;
		private void OnNextClick(object sender, RoutedEventArgs e)
		{
			if (_isNext == false)
			{
				_isNext = true;
				if (GetChannelList() == true)
				{
					ChangeStep(PageStatus.Result);
				}
				_isNext = false;

				// The header check box is cleared after every Next, whether or not parsing
				// succeeded.
				HeaderCheckBoxSelection(false);
			}
		}

		private void OnCancelClick(object sender, RoutedEventArgs e)
		{			
			this.DialogResult = false;
			this.Close();			
		}
		
		private void OnBackClick(object sender, RoutedEventArgs e)
		{
			ChangeStep(PageStatus.NextEnable);
		}

		private void OnChannelListSelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			ChangeStep(PageStatus.Result);
		}

		private void OncbbOpmlSelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			var cbb = sender as System.Windows.Controls.ComboBox;
			if (cbb != null)
			{
				// Clearing the text empties the input for the new source type, and the explicit
				// Basic call then applies that type's layout, such as showing or hiding the
				// open-file button.
				ui_tbxOpml.Text = "";
				ChangeStep(PageStatus.Basic);
			}
		}

		private void OntbxOpmlTextChanged(object sender, TextChangedEventArgs e)
		{
			var tbx = sender as TextBox;
			if (tbx != null)
			{
				FrameworkElement fe = ui_cbbOpml.SelectedItem as FrameworkElement;
				if (fe == null)
				{
					return;
				}
				string cbbTag = fe.Tag.ToString();
				// Any non-empty text enables Next; an empty box sends the dialog back to Basic.
				if (tbx.Text != "")
				{
					ChangeStep(PageStatus.NextEnable);
				}
				else
				{
					ChangeStep(PageStatus.Basic);
                }
            }
		}

		# endregion

		/// <summary>
		/// Does nothing unless the combo's selected item is a FrameworkElement. For Basic and
		/// NextEnable, only the Tags "file" and "address" change the layout, and any other Tag
		/// leaves it as it is. Result ignores the Tag.
		/// </summary>
		private void ChangeStep(PageStatus ps)
		{
			FrameworkElement fe = ui_cbbOpml.SelectedItem as FrameworkElement;
			if (fe == null)
			{
				return;
			}
			string cbbTag = fe.Tag.ToString();

			switch (ps)
			{
				case PageStatus.Basic:
					// In file mode the text box is read-only, so the path comes only from the
					// open-file dialog.
					if (cbbTag == "file")
					{
						ui_dpnStep1.Visibility = Visibility.Visible;
						ui_dpnStep2.Visibility = Visibility.Collapsed;
						ui_btnOpenFile.Visibility = Visibility.Visible;
						ui_btnBack.Visibility = Visibility.Collapsed;
						ui_btnNext.Visibility = Visibility.Visible;
						ui_btnConfirm.Visibility = Visibility.Collapsed;
						ui_tbxOpml.IsReadOnly = true;
						ui_btnNext.IsEnabled = false;
					}
					else if (cbbTag == "address")
	                {
						ui_dpnStep1.Visibility = Visibility.Visible;
						ui_dpnStep2.Visibility = Visibility.Collapsed;
						ui_btnOpenFile.Visibility = Visibility.Collapsed;
						ui_btnBack.Visibility = Visibility.Collapsed;
						ui_btnNext.Visibility = Visibility.Visible;
						ui_btnConfirm.Visibility = Visibility.Collapsed;
						// In address mode the box becomes editable and takes focus with the caret
						// at the start, ready for typing.
						ui_tbxOpml.Focus();
						ui_tbxOpml.SelectionStart = 0;
						ui_tbxOpml.IsReadOnly = false;
						ui_btnNext.IsEnabled = false;
					}
					break;
				case PageStatus.NextEnable:
					if (cbbTag == "file")
					{
						ui_dpnStep1.Visibility = Visibility.Visible;
						ui_dpnStep2.Visibility = Visibility.Collapsed;
						ui_btnOpenFile.Visibility = Visibility.Visible;
						ui_btnBack.Visibility = Visibility.Collapsed;
						ui_btnNext.Visibility = Visibility.Visible;
						ui_btnConfirm.Visibility = Visibility.Collapsed;
						ui_tbxOpml.IsReadOnly = true;
						ui_btnNext.IsEnabled = true;
					}
					else if (cbbTag == "address")
					{
						ui_dpnStep1.Visibility = Visibility.Visible;
						ui_dpnStep2.Visibility = Visibility.Collapsed;
						ui_btnOpenFile.Visibility = Visibility.Collapsed;
						ui_btnBack.Visibility = Visibility.Collapsed;
						ui_btnNext.Visibility = Visibility.Visible;
						ui_btnConfirm.Visibility = Visibility.Collapsed;
						ui_tbxOpml.IsReadOnly = false;
						ui_btnNext.IsEnabled = true;
					}
					break;
				case PageStatus.Result:
					ui_dpnStep1.Visibility = Visibility.Collapsed;
					ui_dpnStep2.Visibility = Visibility.Visible;
					ui_btnBack.Visibility = Visibility.Visible;
					ui_btnNext.Visibility = Visibility.Collapsed;
					ui_btnConfirm.Visibility = Visibility.Visible;
					
					// Confirm is enabled only while at least one channel is selected.
					if (ui_lsvChannelList.SelectedItems.Count == 0)
					{
						ui_btnConfirm.IsEnabled = false;
					}
					else
					{
						ui_btnConfirm.IsEnabled = true;
					}
					break;
				default:
					throw new NotSupportedException("ImportChannelList:ChangeStep Unknown parameter.");
			}
		}

		/// <summary>
		/// Keeps the header check box in step with the list: it is checked only when every item is
		/// selected.
		/// </summary>
		private void ui_lsvChannelList_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			if (sender is ListView)
			{
				ListView lsv = (ListView)sender;
				// With two or more items, a partial selection unchecks the header while
				// _isSelectionHold is set, so that if the Unchecked event reaches
				// OnAllPostUnchecked, the user's partial selection is not wiped.
				if (lsv.Items.Count > 1)
				{
					if (lsv.Items.Count == lsv.SelectedItems.Count)
					{
						HeaderCheckBoxSelection(true);
					}
					else
					{
						_isSelectionHold = true;
						HeaderCheckBoxSelection(false);
						_isSelectionHold = false;
					}
				}
				else
				{
					// With zero or one item, the header is checked exactly when an item is
					// selected, so an empty list leaves it unchecked.
					if (lsv.SelectedItem == null)
					{
						HeaderCheckBoxSelection(false);
					}
					else
					{
						HeaderCheckBoxSelection(true);
					}
				}
			}			
		}

		private void OnAllPostChecked(object sender, RoutedEventArgs e)
		{
			ui_lsvChannelList.SelectAll();
		}

		private void OnAllPostUnchecked(object sender, RoutedEventArgs e)
		{
			if (_isSelectionHold == false)
			{
				ui_lsvChannelList.UnselectAll();
			}
		}

		/// <summary>
		/// If GetDescendantByType finds no CheckBox under the list, nothing changes.
		/// </summary>
		private void HeaderCheckBoxSelection(bool isChecked)
		{
			var content = VisualTreeSearch.GetDescendantByType(ui_lsvChannelList, typeof(CheckBox)) as CheckBox;
			if (content != null)
				content.IsChecked = isChecked;
		}

		private void ui_lsvChannelList_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
		{
			// A right-click whose original source is the list's ScrollViewer, rather than an
			// element inside an item, clears the selection.
			if (e.OriginalSource is System.Windows.Controls.ScrollViewer)
				ui_lsvChannelList.UnselectAll();
		}

		/// <summary>
		/// Returns false, after showing an error, when the parser returns null; otherwise it
		/// returns true with the list rebound to the parsed channels.
		/// </summary>
		private bool GetChannelList()
		{
			// Index 0 means file and index 1 means address; any other index keeps the previous
			// IsOpmlFile value.
			if (ui_cbbOpml.SelectedIndex == 0)
			{
				IsOpmlFile = true;
			}
			else if (ui_cbbOpml.SelectedIndex == 1)
			{
				IsOpmlFile = false;
			}

			OpmlPath = ui_tbxOpml.Text;

			ImportChannelItems = ui_lsvChannelList.SelectedItems;

			// The list is detached before the collection is cleared and refilled, then reattached
			// once the new channels are in place.
			if (ui_lsvChannelList.ItemsSource != null)
			{
				ui_lsvChannelList.ItemsSource = null;
				ImportChannelCollection.Clear();
			}
			IList<PodcastChannelInfo> infos = null;
			if (IsOpmlFile == true)
			{
				infos = OpmlParser.GetChannelCollectionFromFile(OpmlPath);
			}
			else
			{
				infos = OpmlParser.GetChannelCollectionFromUrl(OpmlPath);
			}

			if (infos == null)
			{
			    // Only the part after the last backslash is shown, so "C:\x\feeds.opml" yields
			    // "feeds.opml"; with no backslash LastIndexOf returns -1, pos is 0, and the whole
			    // address is shown.
			    int pos = OpmlPath.LastIndexOf("\\") + 1;
			    string fileName = OpmlPath.Substring(pos);
				string message = string.Format(Res.MSG_PodcastWrongOPMLFile, fileName);				
				PopupHelper.Error(Application.Current.MainWindow, message);
				return false;
			}

			foreach (PodcastChannelInfo info in infos)
			{
                bool bDuplicated = false;
                foreach (PodcastChannelInfo importedChannel in ImportChannelCollection)
                {
                    string CalcURL = importedChannel.ChannelURL;
                    CalcURL = CalcURL.Replace(" ", "");
                    if (info.ChannelURL.Replace(" ", "").ToUpper() == CalcURL.ToUpper())
                    {
                        bDuplicated = true;
                        break;
                    }
                }

                if (bDuplicated == false)
                {
                    ImportChannelCollection.Add(info);
                }
			}
			ui_lsvChannelList.ItemsSource = ImportChannelCollection;
			return true;
		}
    }
}
