/*
 * Shows podcast channels (PodcastChannelInfo) in the list ui_lsvChannels. It keeps the main view's
 * buttons, the status bar text and the context menu in step with the selection. User actions
 * (double-click, play toggles, keys, menu items, drag and drop) become typed argument objects
 * passed to PodCastCommand.Execute. Loaded finds the PodcastManagerView and its MainVM, stores
 * them in mainView and _mainVM, and attaches handlers; Unloaded detaches them, so most other
 * methods assume Loaded has already run. When the view's visibility changes, SelectSync copies the
 * selection between this list and the main view's tree list, in one direction or the other.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using Evvinor.Interface.Database;
using Evvinor.Interface.Multimedia;
using Evvinor.Interface.Multimedia.MediaPlay;
using Evvinor.Interface.Util;
using Evvinor.Locale.Resources;
using Evvinor.Plugin.Podcast.Commands;
using Evvinor.Plugin.Podcast.Common;
using Evvinor.Plugin.Podcast.Model;
using Evvinor.Plugin.Podcast.View.Popup;
using Evvinor.Plugin.Podcast.ViewModel;
using Evvinor.UI.Controls;
using Evvinor.UI.Dialogs;
using Evvinor.UI.Util;
using Evvinor.Common.Util;
using GongSolutions.Wpf.DragDrop;

namespace Evvinor.Plugin.Podcast.View.SubView
{
    /// <summary>
    /// ThumbnailSubView.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class ThumbnailSubView : UserControl, IDragSource, IDropTarget
    {
        /// <summary>
        /// Command sink for every user action in this view; the constructor binds it to the
        /// DataContext's "Command" property, and callers read results back from the args object
        /// after Execute returns (for example SelectChannelArgs.Result).
        /// </summary>
        public static readonly DependencyProperty PodCastCommandProperty =
            DependencyProperty.Register("PodCastCommand", typeof(ICommand), typeof(ThumbnailSubView) , new PropertyMetadata(null));

        /// <summary>
        /// Getter only; the value arrives solely through the binding set in the constructor, so it
        /// stays null until a DataContext with a Command property is present.
        /// </summary>
        public ICommand PodCastCommand
        {
            get { return (ICommand)GetValue(PodCastCommandProperty); }
        }

        private List<GridViewColumn> columnList = new List<GridViewColumn>();

        /// <summary>
        /// Found in ThumbnailSubView_Loaded from Podcast.Plugin.MainView; UpdateDisplayStatusInfo,
        /// SelectSync and CheckIsEnableOfTransferDeviceButton read it without their own null check,
        /// so they rely on Loaded having set it.
        /// </summary>
        private PodcastManagerView mainView;
        /// <summary>
        /// Kept so ThumbnailSubView_Unloaded can detach the same two MainVM event handlers that
        /// Loaded attached.
        /// </summary>
        private MainVM _mainVM;

		/// <summary>
		/// The play toggle that last received a preview left-button press; the release handler
		/// compares against it so that a toggle happens only when press and release land on the
		/// same button.
		/// </summary>
		private ImageToggleButton tmpDownButton;

        /// <summary>
        /// True when the selected count equals the item count, so an empty list with nothing
        /// selected also reports true; a null SelectedItems gives false. ContextMenu_Opened uses it
        /// to disable "Select all".
        /// </summary>
        public bool IsAllSelected
        {
            get
            {
                bool ret = false;
                if (ui_lsvChannels.SelectedItems != null)
                {
                    // Example: 5 items with 5 selected gives true; 5 items with 4 selected gives
                    // false.
                    ret = ui_lsvChannels.SelectedItems.Count == ui_lsvChannels.Items.Count;
                }
                return ret;
            }
        }

        /// <summary>
        /// Defaults to None and is bound in the constructor to the DataContext's
        /// "CurrentGroupingType"; each change of value goes through OnGroupingTypeChanged, which
        /// rebuilds sorting, grouping and the items panel.
        /// </summary>
        public static readonly DependencyProperty GroupingTypeProperty = DependencyProperty.Register( "GroupingType", typeof(GroupingKind), typeof(ThumbnailSubView), 
                                                                            new PropertyMetadata(GroupingKind.None, 
                                                                                OnGroupingTypeChanged));

        public GroupingKind GroupingType
        {
            get
            {
                return (GroupingKind)GetValue(GroupingTypeProperty);
            }
            set
            {
                SetValue(GroupingTypeProperty, value);
            }
        }

        /// <summary>
        /// Static property-changed callback that forwards the new value to the instance method
        /// ChangedGroupingType; it runs only on a change, not for the initial default.
        /// </summary>
        private static void OnGroupingTypeChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            ThumbnailSubView th = o as ThumbnailSubView;

            if (th != null)
            {
                th.ChangedGroupingType((GroupingKind)e.NewValue);
            }                
        }

        /// <summary>
        /// Defaults to 1.0 and is bound one-way to the DataContext's "ScaleValue" each time
        /// ThumbnailSubView_Loaded runs.
        /// </summary>
        public static readonly DependencyProperty ScaleValueProperty = DependencyProperty.Register("ScaleValue", typeof(Double), typeof(ThumbnailSubView),
                                                                                                        new PropertyMetadata() { DefaultValue = 1.0 });

        public Double ScaleValue
        {
            get
            {
                return (Double)GetValue(ScaleValueProperty);
            }
            set
            {
                SetValue(ScaleValueProperty, value);
            }
        }

        public ThumbnailSubView()
        {
            this.InitializeComponent();

            // Insert code required on object creation below this point.
            this.SetBinding(GroupingTypeProperty, "CurrentGroupingType");
            // Both bindings use plain paths, so they resolve against whatever DataContext the
            // control inherits and follow it when it changes.
            this.SetBinding(PodCastCommandProperty, "Command");

            // Loaded and Unloaded form a pair: Loaded detaches itself after its setup, and
            // Unloaded re-attaches it, so the setup runs once for each load.
            this.Loaded += ThumbnailSubView_Loaded;
            this.Unloaded += ThumbnailSubView_Unloaded;

            // Attached here rather than in Loaded, so this handler stays in place across unload
            // and reload and is never removed by Unloaded.
            ui_lsvChannels.PreviewMouseLeftButtonUp += new MouseButtonEventHandler(ui_lsvChannels_PreviewMouseLeftButtonUp);

            // LengthConverter turns "Auto" into double.NaN, which makes the control size to its
            // content in both directions.
            SetValue(WidthProperty, new LengthConverter().ConvertFromString("Auto"));
            SetValue(HeightProperty, new LengthConverter().ConvertFromString("Auto"));
        }

		/// <summary>
		/// A release whose OriginalSource is the ScrollViewer itself fell on empty space between
		/// items; the selection is cleared and the event marked handled so the list does not
		/// process it further.
		/// </summary>
		private void ui_lsvChannels_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
		{
			if (e.OriginalSource is ScrollViewer) {
				ui_lsvChannels.UnselectAll();
				e.Handled = true;
			}
		}

        

        /// <summary>
        /// Reverses the handler subscriptions made in ThumbnailSubView_Loaded; it reads _mainVM, so
        /// it depends on Loaded having stored the view model.
        /// </summary>
        private void ThumbnailSubView_Unloaded(object sender, RoutedEventArgs e)
        {
            if (IsLoaded == false)
            {
                // Removing before adding keeps exactly one Loaded subscription, however many times
                // Unloaded runs, so the next load repeats the setup once.
                Loaded -= ThumbnailSubView_Loaded;
                Loaded += ThumbnailSubView_Loaded;
            }
            
            ui_lsvChannels.SelectionChanged -= ui_lsvChannels_SelectionChanged;
            ui_lsvChannels.PreviewMouseDown -= new MouseButtonEventHandler(ui_lsvChannels_PreviewMouseDown);
            IsVisibleChanged -= new DependencyPropertyChangedEventHandler(ThumbnailSubView_IsVisibleChanged);
            
            PreviewKeyDown -= new KeyEventHandler(ThumbnailSubView_PreviewKeyDown);

            _mainVM.MainViewChangedEvent -= new MainVM.MainViewChangedEventDelegate(mainVM_MainViewChangedEvent);
            _mainVM.SubViewChangedEvent -= new MainVM.SubViewChanged(mainVM_SubViewChangedEvent);
        }


        private void ThumbnailSubView_Loaded(object sender, RoutedEventArgs e)
        {
            // Loaded detaches itself once the control is loaded, so later Loaded events do not
            // stack a second set of handlers; Unloaded re-attaches it.
            if (IsLoaded == true)
            {
                Loaded -= ThumbnailSubView_Loaded;
            }

            Binding bind = new Binding("ScaleValue");
            // OneWay, so ScaleValue follows the view model's value and changes made on the control
            // are not written back.
            bind.Mode = BindingMode.OneWay;
            this.SetBinding(ScaleValueProperty, bind);


            // Insert code required on object creation below this point.
            ui_lsvChannels.SelectionChanged += ui_lsvChannels_SelectionChanged;
            ui_lsvChannels.PreviewMouseDown += new MouseButtonEventHandler(ui_lsvChannels_PreviewMouseDown);
            IsVisibleChanged += new DependencyPropertyChangedEventHandler(ThumbnailSubView_IsVisibleChanged);

			PreviewKeyDown += new KeyEventHandler(ThumbnailSubView_PreviewKeyDown);

            // The cast yields null when the plugin's main view is of another type, in which case
            // the button updates below are skipped.
            mainView = Podcast.Plugin.MainView as PodcastManagerView;
            if (mainView != null)
            {
                // With no selection the delete and download buttons are disabled; with a selection
                // they keep their current state until ui_lsvChannels_SelectionChanged sets them.
                if (ui_lsvChannels.SelectedItem == null)
                {
                    mainView.ui_btnDelChannel.IsEnabled = false;
                    mainView.ui_btnDownload.IsEnabled = false;
                }

                CheckIsEnableOfTransferDeviceButton();
            }

            // Runs outside the null check above and reads mainView.DisplayStatusbar.
            UpdateDisplayStatusInfo();

            // Held in a field so Unloaded can detach exactly these two handlers from the same
            // object.
            _mainVM = mainView.DataContext as MainVM;
            if (mainView != null)
            {
                _mainVM.MainViewChangedEvent +=new MainVM.MainViewChangedEventDelegate(mainVM_MainViewChangedEvent);
                _mainVM.SubViewChangedEvent += mainVM_SubViewChangedEvent;
            }
        }

        /// <summary>
        /// Runs when the main view switches sub view type; only the Thumbnail type moves focus
        /// here.
        /// </summary>
        private void mainVM_SubViewChangedEvent(ListViewKind type)
        {
            if (type.Equals(ListViewKind.Thumbnail) == true)
            {
                // Background priority queues the focus call behind pending higher-priority
                // dispatcher work such as layout, so the list is arranged before it takes focus.
                Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background
                        , new System.Action(() =>
                        {
                            ui_lsvChannels.Focus();
                        }));
            }
        }

        /// <summary>
        /// Unlike the sub view case, focus is set at once when the page changes to AllChannel.
        /// </summary>
        private void mainVM_MainViewChangedEvent(PageType type)
        {
            if (type.Equals(PageType.AllChannel) == true)
            {
                ui_lsvChannels.Focus();
            }
        }

        /// <summary>
        /// Enter plays the selected channels through Play(); Space toggles the shared player
        /// between Playing and Paused and ignores any other state. e.Handled is never set, so both
        /// keys keep routing.
        /// </summary>
        private void ThumbnailSubView_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                if (ui_lsvChannels.SelectedItem != null)
                {
                    // The cast only checks that the selected item is a channel; Play() itself
                    // walks every selected item.
                    PodcastChannelInfo channelinfo = ui_lsvChannels.SelectedItem as PodcastChannelInfo;
                    if (channelinfo != null)
                    {
                        Play();
                    }
                }
            }
            else if (e.Key == Key.Space)
			{
				if (Podcast.Plugin.PluginHost.Player.CurrentPlayState == PlayStates.Playing)
				{
					Podcast.Plugin.PluginHost.Player.Pause() ;
				}
				else if (Podcast.Plugin.PluginHost.Player.CurrentPlayState == PlayStates.Paused)
				{
					Podcast.Plugin.PluginHost.Player.Play() ;
				}
			}
        }

        /// <summary>
        /// Raised on both becoming visible and becoming hidden; SelectSync picks the copy direction
        /// from IsVisible, and the status bar is then rebuilt from the resulting selection.
        /// </summary>
        private void ThumbnailSubView_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            SelectSync();
            UpdateDisplayStatusInfo();
        }

        private void ui_lsvChannels_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.OriginalSource != null)
            {
                // Preview events fire before the list changes its selection, so the helper sees
                // the element under the pointer and the selection as they were before this press.
                PodcastDragDropHelper.CheckIsOnDraggableControl(e.OriginalSource as FrameworkElement);
                PodcastDragDropHelper.CheckPointIsInSelectedItems(e.OriginalSource as FrameworkElement, ui_lsvChannels.SelectedItems);
            }
        }
        #region Trans 

        /// <summary>
        /// 장치로 보내기 버튼 상태 갱신
        /// </summary>
        private void CheckIsEnableOfTransferDeviceButton()
        {
            // Decides whether any selected channel holds an episode that can go to a transfer
            // device, and stores the answer on the view model as IsExistTransferDeviceTargetItems.
            MainVM vm = mainView.DataContext as MainVM;
            if (vm == null)
            {
                return;
            }

            bool isExistTransferDeviceTarget = false;
            // The flag stays false when PodcastUtil reports transfer devices as unusable or
            // nothing is selected.
            if (PodcastUtil.IsUseableTransferDevice == true && ui_lsvChannels.SelectedItems != null)
            {
                // Two flags from PodcastUtil.HasSKTFeature. With has[0] true and has[1] false,
                // only Video episodes count; with any other pair, every Default or New episode
                // counts. Example: {true, false} with an Audio episode skips it, and a Video
                // episode sets the flag.
                bool[] has = PodcastUtil.HasSKTFeature();

                foreach(PodcastChannelInfo channel in ui_lsvChannels.SelectedItems)
                {
                    foreach (PodcastPostItem item in channel.ChannelItemCollection)
                    {
                        // Default and New are the statuses this file treats as downloaded; the
                        // same pair fills every list named downloadedPostItemList below.
                        if (item.Status == PodcastPostItemStatus.Default ||
                            item.Status == PodcastPostItemStatus.New)
                        {
                            if (!(has[0] == true && has[1] == false && item.Media.MediaType != MediaType.Video))
                            {
                                isExistTransferDeviceTarget = true;
                                // This break leaves only the episode loop; the check after the
                                // loop ends the channel loop as well.
                                break;
                            }
                        }
                    }

                    if (isExistTransferDeviceTarget == true)
                    {
                        break;
                    }
                }
            }
            // The main view refreshes its transfer button first; after that the computed flag is
            // written to the view model.
            PodcastManagerView mainview = Podcast.Plugin.MainView as PodcastManagerView;
            mainview.Update_btnTransferDevice();
            vm.IsExistTransferDeviceTargetItems = isExistTransferDeviceTarget;
        }

        #endregion

        /// <summary>
        /// Refreshes the status bar, the delete, download and transfer buttons, and then, when the
        /// list is grouped, the header checkbox of the group the changed item belongs to.
        /// </summary>
        private void ui_lsvChannels_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            UpdateDisplayStatusInfo();

            if (mainView != null)
            {
                if (ui_lsvChannels.SelectedItem != null)
                {
                    mainView.ui_btnDelChannel.IsEnabled = true;
                    mainView.ui_btnDownload.IsEnabled = true;
                }
                else
                {
                    mainView.ui_btnDelChannel.IsEnabled = false;
                    mainView.ui_btnDownload.IsEnabled = false;
                }

                CheckIsEnableOfTransferDeviceButton();
            }

			try
			{
				// ChangedGroupingType adds a GroupStyle only for category grouping, so for None
				// and Podcast grouping the header checkbox work is skipped.
				if (this.ui_lsvChannels.GroupStyle.Count < 1)
					return;

				MultiDragListViewItem item = null;
				bool selected = false, unselected = false;

				if (e.AddedItems.Count > 0)
				{
					// The container comes from the last added item, or, when items were also
					// removed, from the first removed one. With both present, both flags end up
					// true and neither branch below runs. Example: clicking B while A was selected
					// gives Added=[B], Removed=[A], so the checkbox is left as it was.
					PodcastChannelInfo groupInfo = e.AddedItems[e.AddedItems.Count - 1] as PodcastChannelInfo;
					if (groupInfo != null)
					{
                        // ContainerFromItem returns null for an item whose container has not been
                        // generated, and the checkbox update is then skipped.
                        item = this.ui_lsvChannels.ItemContainerGenerator.ContainerFromItem(groupInfo) as MultiDragListViewItem;
						selected = true;
					}
				}
				if (e.RemovedItems.Count > 0)
				{
					PodcastChannelInfo groupInfo = e.RemovedItems[0] as PodcastChannelInfo;
					if (groupInfo != null)
					{
                        item = this.ui_lsvChannels.ItemContainerGenerator.ContainerFromItem(groupInfo) as MultiDragListViewItem;
						unselected = true;
					}
				}
				if (item != null)
				{
					// After the first visual-tree lookup the group checkbox is cached in the
					// container's Tag, so later selection changes skip the tree walk.
					CheckBox chb = item.Tag as CheckBox;
					if (chb == null)
					{
						chb = GetGroupCheckbox(item);
						item.Tag = chb;
					}
					if (chb != null)
					{
						if (selected && !unselected)
						{
							// The checkbox's Tag is read as the list of items in its group.
							IList items = chb.Tag as IList;
							// Stays true unless a generated container in the group is unselected;
							// items without a container are skipped and cannot clear the check.
							bool all = true;
							foreach (object obj in items)
							{
								PodcastChannelInfo channelInfo = obj as PodcastChannelInfo;
								if (channelInfo != null)
								{
                                    MultiDragListViewItem listViewitem = this.ui_lsvChannels.ItemContainerGenerator.ContainerFromItem(channelInfo) as MultiDragListViewItem;
									if (listViewitem != null && listViewitem.IsSelected == false)
									{
										all = false;
										break;
									}
								}
							}
							chb.IsChecked = all;
						}
						else if (!selected && unselected)
						{
							// Any removal from a group unchecks that group's box.
							chb.IsChecked = false;
						}
					}
				}
			}
			catch (Exception ex)
			{
                // Exceptions are only logged; the selection change itself has already taken
                // effect.
                THNRLogger.Log(ex.Message);
			}
        }

		/// <summary>
		/// Walks up from the row to its GroupItem, then down to the first CheckBox inside it, which
		/// is the group header's checkbox.
		/// </summary>
		private CheckBox GetGroupCheckbox(MultiDragListViewItem item)
		{
			GroupItem gitem = VisualTreeSearch.FindParentControlOfType(item, typeof(GroupItem)) as GroupItem;

			return VisualTreeSearch.GetDescendantByType(gitem, typeof(CheckBox)) as CheckBox;
		}

        /// <summary>
        /// 채널리스트 채널 더블클릭시 이벤트
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ListViewItem_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Double-clicking a row selects that channel through the command; on Success it
            // navigates to the Channel page in List mode, keeping the current grouping.
            ListViewItem item = sender as ListViewItem;
            if (item == null)
                return;

            try
            {
                PodcastChannelInfo channel = item.Content as PodcastChannelInfo;
                if (channel == null)
                    return;

                SelectChannelArgs args = new SelectChannelArgs(channel);
                // The command reports back through args.Result, which is read only after Execute
                // returns.
                PodCastCommand.Execute(args);
                if (args.Result == CommandResult.Success)
                {
                    SetPageArgs arg = new SetPageArgs(PageType.Channel);
                    arg.ListViewType = ListViewKind.List;
                    arg.GroupType = GroupingType;
                    PodCastCommand.Execute(arg);

                }
            }
            catch
            {
                // Any exception, including one from a null PodCastCommand, is logged with a fixed
                // message and the page stays as it was.
                THNRLogger.Log("[OnChannelSelectionChanged] SelectionChanged Failed");
            }
        }

        /// <summary>
        /// Checked selects every row; unchecked or indeterminate clears the selection.
        /// </summary>
        private void ListViewHeader_AllCheck_Click(object sender, RoutedEventArgs e)
        {
            CheckBox header = sender as CheckBox;

            if (header != null)
            {
                if (header.IsChecked == true)
                {
                    ui_lsvChannels.SelectAll();
                }
                else
                {
                    ui_lsvChannels.UnselectAll();
                }
            }
        }

		private void PlayButton_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
		{
			ImageToggleButton toggleButton = sender as ImageToggleButton ;
			// A toggle happens only when the release lands on the button that got the press while
			// the pointer is still over it. IsChecked is flipped by hand and Click raised
			// explicitly, and PlayButton_Click handles that raised event.
			if (tmpDownButton != null && tmpDownButton.Equals(toggleButton)
				&& toggleButton.IsMouseOver == true)
			{
				toggleButton.IsChecked = !toggleButton.IsChecked;
				toggleButton.RaiseEvent(new RoutedEventArgs(ImageToggleButton.ClickEvent));
			}
		}

		private void PlayButton_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			// Records the pressed button; it is not cleared afterwards, and the release handler
			// compares against it.
			this.tmpDownButton = sender as ImageToggleButton;
		}

        /// <summary>
        /// Finds the row and its channel from the toggle. Checked resumes this channel's paused
        /// episode, or otherwise plays all of its Default or New episodes. Unchecked pauses the
        /// player only when it is playing one of this channel's episodes.
        /// </summary>
        private void PlayButton_Click(object sender, RoutedEventArgs e)
        {
            ImageToggleButton pButton = sender as ImageToggleButton;
            if (pButton == null)
                return;

            MultiDragListViewItem pItem = VisualTreeSearch.FindParentControlOfType(pButton, typeof(MultiDragListViewItem)) as MultiDragListViewItem;
            if (pItem == null)
                return;

            PodcastChannelInfo pInfo = pItem.DataContext as PodcastChannelInfo;
            if (pInfo == null)
                return;

            if (pButton.IsChecked == true)
            {
                // The player's Source is compared to each episode's FilePath by exact string
                // equality; episodes with no file path are skipped.
                if (!string.IsNullOrEmpty(Podcast.Plugin.PluginHost.Player.Source))
                {
                    bool isCurrentChannelItemPlaying = false;
                    foreach (PodcastPostItem item in pInfo.ChannelItemCollection)
                    {
                        if (!string.IsNullOrEmpty(item.Media.FilePath))
                        {
                            if (Podcast.Plugin.PluginHost.Player.Source.Equals(item.Media.FilePath))
                            {
                                isCurrentChannelItemPlaying = true;
                                break;
                            }
                        }
                    }
                    // Resumes only from Paused; if this channel's episode is already playing, or
                    // the player is in another state, it falls through and starts a new play list
                    // from the channel's downloaded episodes.
                    if (isCurrentChannelItemPlaying && Podcast.Plugin.PluginHost.Player.CurrentPlayState == PlayStates.Paused)
                    {
                        Podcast.Plugin.PluginHost.Player.Play();
                        return;
                    }
                }

                List<PodcastPostItem> downloadedPostItemList = new List<PodcastPostItem>();
                if (pInfo.ChannelItemCollection.Count > 0)
                {
                    for (int i = 0; i < pInfo.ChannelItemCollection.Count(); i++)
                    {
                        // Example: a channel with episodes New, Downloading, Default queues the
                        // first and third, in collection order.
                        if (pInfo.ChannelItemCollection[i].Status == PodcastPostItemStatus.Default || pInfo.ChannelItemCollection[i].Status == PodcastPostItemStatus.New)
                        {
                            downloadedPostItemList.Add(pInfo.ChannelItemCollection[i]);
                        }
                    }
                    
                }

                // With no Default or New episode, no command runs.
                if (downloadedPostItemList.Count > 0)
                {
                    PlayPostItemArgs args = new PlayPostItemArgs(downloadedPostItemList);
                    PodCastCommand.Execute(args);
                    return;
                                                                                         
                }
            }
            else
            {
                if (!string.IsNullOrEmpty(Podcast.Plugin.PluginHost.Player.Source))
                {
                    bool isCurrentChannelItemPlaying = false;
                    foreach (PodcastPostItem item in pInfo.ChannelItemCollection)
                    {
                        if (!string.IsNullOrEmpty(item.Media.FilePath))
                        {
                            if (Podcast.Plugin.PluginHost.Player.Source.Equals(item.Media.FilePath))
                            {
                                isCurrentChannelItemPlaying = true;
                                break;
                            }
                        }
                    }
                    // Pauses only when the player is Playing one of this channel's episodes; in
                    // any other case the click changes nothing in the player.
                    if (isCurrentChannelItemPlaying && Podcast.Plugin.PluginHost.Player.CurrentPlayState == PlayStates.Playing)
                    {
                        Podcast.Plugin.PluginHost.Player.Pause();
                    }
                }
                
            }
        }

        /// <summary>
        /// Uses only SelectedItem, the first selected channel, collects its episodes in Downloading
        /// or DownloadStandby state, and sends one CancelDownload command; nothing is sent when the
        /// list is empty.
        /// </summary>
        private void btnDownloadCancel_Click(object sender, RoutedEventArgs e)
        {
            
            PodcastChannelInfo selectedChannel = ui_lsvChannels.SelectedItem as PodcastChannelInfo;
            if (selectedChannel == null)
                return;

            IList downloadingpost = new List<PodcastPostItem>();

            foreach (PodcastPostItem item in selectedChannel.ChannelItemCollection)
            {
                if (item.Status == PodcastPostItemStatus.Downloading || item.Status == PodcastPostItemStatus.DownloadStandby)
                {
                    downloadingpost.Add(item);
                }
            }

            CancelDownloadArgs args = null;
            if (downloadingpost.Count > 0)
            {
                args = new CancelDownloadArgs(downloadingpost);
                PodCastCommand.Execute(args);
            }
            
        }


        #region ContextMenu
        /// <summary>
        /// Walks the menu top to bottom. Each menu item is recognised by its current localized
        /// header and gets its visibility, enabled state or header set from the selection. Each
        /// separator is shown or hidden from flags recorded by the items above it.
        /// </summary>
        private void ContextMenu_Opened(object sender, RoutedEventArgs e)
        {
            PodcastChannelInfo selectedChannel = ui_lsvChannels.SelectedItem as PodcastChannelInfo;

            ContextMenu context = (ContextMenu)sender;
            if (context == null)
                return;

            // Null means no relevant item was seen since the last separator; true or false record
            // whether that section still has something to show. Each separator resets to null the
            // flags it has just used.
            bool? isSelectedPause = null, isSelectedDesc = null, isRipping = null, hasDevice = null, isUpdateSubscription = null;

            for (int i = 0; i < context.Items.Count; i++)
            {
                Separator sep = context.Items[i] as Separator;
                if (sep != null)
                {
                    sep.Visibility = Visibility.Visible;

                    // Every separator is hidden when nothing is selected; the flag checks below
                    // can hide it further but never show it again.
                    if (ui_lsvChannels.SelectedItems.Count < 1)
                    {
                        sep.Visibility = Visibility.Collapsed;
                    }
                    if (isSelectedPause.HasValue)
                    {
                        if (isSelectedPause == false)
                        {
                            sep.Visibility = Visibility.Collapsed;
                        }
                        isSelectedPause = null;
                    }
                    if (isUpdateSubscription.HasValue)
                    {
                        if (isUpdateSubscription == false)
                        {
                            sep.Visibility = Visibility.Collapsed;
                        }
                        isUpdateSubscription = null;
                    }
                    // Description and ripping are judged together: the separator is hidden only
                    // when both are false. If only one is set, neither is reset and both carry on
                    // to a later separator. Example: isSelectedDesc=false with isRipping=null
                    // leaves both as they are.
                    if (isSelectedDesc.HasValue && isRipping.HasValue)
                    {

                        if ((isSelectedDesc == false && isRipping == false))
                        {
                            sep.Visibility = Visibility.Collapsed;
                        }
                        isSelectedDesc = null;
                        isRipping = null;
                    }
                    if (hasDevice.HasValue)
                    {
                        if (hasDevice == false)
                        {
                            sep.Visibility = Visibility.Collapsed;
                        }
                        hasDevice = null;
                    }
                    continue;
                }

                MenuItem item = context.Items[i] as MenuItem;
                if (item != null)
                {
                    // The header is rewritten below between MNU_PlayBack and MNU_Pause, so both
                    // strings must be matched for the item to be found on later openings.
                    if (Res.MNU_PlayBack == item.Header.ToString() || Res.MNU_Pause == item.Header.ToString())
                    {
                        isSelectedPause = true;
                        item.Visibility = Visibility.Visible;

                        // Play/Pause is shown only for exactly one selected channel.
                        if (ui_lsvChannels.SelectedItems.Count > 1)
                        {
                            isSelectedPause = false;
                            item.Visibility = Visibility.Collapsed;
                        }
                        else if (ui_lsvChannels.SelectedItem != null)
                        {
                            PodcastChannelInfo channel = ui_lsvChannels.SelectedItem as PodcastChannelInfo;
                           
                            bool isPlay = false;
                            // The header becomes MNU_Pause when any episode's PlayStatus is Play,
                            // otherwise MNU_PlayBack.
                            for (int j = 0; j < channel.ChannelItemCollection.Count( ); j++)
                            {
                                PodcastPostItem postitem = channel.ChannelItemCollection[j];
                                if (postitem.PlayStatus == PostPlayStatus.Play)
                                {
                                    isPlay = true;
                                    break;
                                }
                            }
                            if (isPlay)
                            {
                                item.Header = Res.MNU_Pause;
                            }
                            else
                            {
                                item.Header = Res.MNU_PlayBack;
                            }
                        }
                        else
                        {
                            item.Visibility = Visibility.Collapsed;
                            isSelectedPause = false;
                        }

                    }
                    else if (Res.MNU_PodcastUpdate == item.Header.ToString())
                    {
                        // Hidden with no selection; with a selection it is visible and enabled
                        // only when SelectedItem is a subscribed channel.
                        if (ui_lsvChannels.SelectedItems.Count < 1)
                        {
                            item.Visibility = Visibility.Collapsed;
                            continue;
                        }
                        else
                        {
                            item.Visibility = Visibility.Visible;
                            if (selectedChannel == null)
                            {
                                item.IsEnabled = false;
                                continue;
                            }
                            else if (selectedChannel.SubscriptChannel == true)
                            {
                                item.IsEnabled = true;
                            }
                            else
                            {
                                item.IsEnabled = false;
                            }
                        }
                    }
                    else if (Res.MNU_PodcastSubscription == item.Header.ToString() || Res.MNU_CnacelSubscriber == item.Header.ToString())
                    {
                        if (ui_lsvChannels.SelectedItems.Count < 1)
                        {
                            item.Visibility = Visibility.Collapsed;
                            continue;
                        }
                        else
                        {
                            item.IsEnabled = true;
                            item.Visibility = Visibility.Visible;
                            // With several channels selected, the header offers cancelling only
                            // when every one is subscribed. Example: 3 selected with one
                            // unsubscribed shows MNU_PodcastSubscription.
                            if (ui_lsvChannels.SelectedItems.Count > 1)
                            {
                                bool isAllSubscription = true;

                                foreach (PodcastChannelInfo channelItem in ui_lsvChannels.SelectedItems)
                                {
                                    if (channelItem.SubscriptChannel == false)
                                    {
                                        isAllSubscription = false;
                                        break;
                                    }
                                }
                                // As with Play/Pause, the header flips between the two
                                // subscription strings, which is why both are matched above.
                                item.Header = isAllSubscription == true ? Res.MNU_CnacelSubscriber : Res.MNU_PodcastSubscription;
                            }
                            else if (selectedChannel != null)
                            {
                                item.Header = selectedChannel.SubscriptChannel == true ? Res.MNU_CnacelSubscriber : Res.MNU_PodcastSubscription;
                            }
                            else
                            {
                                item.IsEnabled = false;
                            }
                        }
                    }
                    else if (Res.MNU_RippingInfo == item.Header.ToString())
                    {
                        // Ripping info is shown only for a single selected channel. isRipping is
                        // set only to false, so a visible item leaves it null.
                        if (ui_lsvChannels.SelectedItems.Count > 1)
                        {
                            item.Visibility = Visibility.Collapsed;
                            isRipping = false;
                        }
                        else if (selectedChannel != null)
                        {
                            item.Visibility = Visibility.Visible;
                        }
                        else
                        {
                            item.Visibility = Visibility.Collapsed;
                            isRipping = false;
                        }
                    }
                    else if (Res.MNU_Description == item.Header.ToString())
                    {
                        // Description follows the same single-selection rule and flag handling as
                        // ripping info.
                        if (ui_lsvChannels.SelectedItems.Count > 1)
                        {
                            item.Visibility = Visibility.Collapsed;
                            isSelectedDesc = false;
                        }
                        else if (selectedChannel == null)
                        {
                            item.Visibility = Visibility.Collapsed;
                            isSelectedDesc = false;
                        }
                        else
                        {
                            item.Visibility = Visibility.Visible;
                        }
                    }
                    else if (Res.MNU_WindowsExplorer == item.Header.ToString())
                    {
                        if (ui_lsvChannels.SelectedItems.Count > 1)
                        {
                            item.Visibility = Visibility.Collapsed;
                        }
                        else if (selectedChannel == null)
                        {
                            item.Visibility = Visibility.Collapsed;
                        }
                        else
                        {
                            item.Visibility = Visibility.Visible;
                        }
                    }
                    else if (Res.MNU_TransferDevice == item.Header.ToString())
                    {
                        // Hidden when nothing is selected. Otherwise
                        // PodcastUtil.AddMenuItemByTransferDevice builds a child entry for each
                        // connected device, wired to DeviceMenuItem_Click, and may collapse the
                        // item itself.
                        if (ui_lsvChannels.SelectedItems.Count < 1)
                        {
                            item.Visibility = Visibility.Collapsed;
                            hasDevice = false;
                        }
                        else
                        {
                            PodcastChannelInfo channel = ui_lsvChannels.SelectedItem as PodcastChannelInfo;
                            if (channel == null)
                            {
                                // Returns from the whole handler, so items and separators after
                                // this one keep whatever state they had from the previous opening.
                                return;
                            }
                            bool hasOnlyMusicItem = mainView.HasOnlyMusicItem();

                            PodcastUtil.AddMenuItemByTransferDevice( item,
                                                                     PodcastUtil.ConnectedPodcastDevices,
                                                                     new RoutedEventHandler(DeviceMenuItem_Click),
                                                                     hasOnlyMusicItem);
                            
                            if (item.Visibility == Visibility.Collapsed)
                            {
                                hasDevice = false;
                            }
                            else if (item.Visibility == Visibility.Visible)
                            {
                                // hasDevice becomes true only when the item is visible and at
                                // least one Default or New episode passes the check; otherwise a
                                // visible item leaves it null.
                                bool isTransferable = false;
                                bool[] has = PodcastUtil.HasSKTFeature();

                                foreach (PodcastPostItem postitem in channel.ChannelItemCollection)
                                {
                                    if (postitem.Status == PodcastPostItemStatus.Default ||
                                        postitem.Status == PodcastPostItemStatus.New)
                                    {
                                        // With has[0] true and has[1] false, Audio episodes are
                                        // skipped; with any other pair, every Default or New
                                        // episode counts. Example: {true, false} with one Audio
                                        // and one Video episode counts only the Video one.
                                        if (!(has[0] == true && has[1] == false && postitem.Media.MediaType == MediaType.Audio))
                                        {
                                            isTransferable = true;
                                        }
                                    }
                                }
                                if (isTransferable == true)
                                {
                                    hasDevice = true;
                                }
                            }
                        }
                    }
                    // copy-paste
                    else if (item.Header.ToString().Equals(Res.MNU_CopyPodcast))
                    {
                        // Copy is enabled exactly when SelectedItem is a channel.
                        item.IsEnabled = (selectedChannel == null) ? false : true;

						if (selectedChannel == null)
						{
							item.IsEnabled = false;
						}
						else
						{
							item.IsEnabled = true;
						}
                    }
                    else if (item.Header.ToString().Equals(Res.MNU_Paste))
                    {
                        // Disabled when the clipboard holds nothing in the plugin's own
                        // "Evvinor.Podcast" format; when data is present, the enabled state is not
                        // touched here.
                        object data = Clipboard.GetData("Evvinor.Podcast");

						if (data == null)
						{
							item.IsEnabled = false;
						}
						
                    }
					else if (Res.MNU_PodcastCopyURL == item.Header.ToString())
					{
						if (ui_lsvChannels.SelectedItems.Count > 1)
						{
							item.Visibility = Visibility.Collapsed;
						}
						else if (selectedChannel == null)
						{
							item.Visibility = Visibility.Collapsed;
						}
						else
						{
							item.Visibility = Visibility.Visible;
						}
					}
                    else if (item.Header.ToString().Equals(Res.MNU_SelectAll))
                    {
                        // Select-all is disabled once every row is selected, using IsAllSelected.
                        item.IsEnabled = !IsAllSelected;
                    }
                    else if (item.Header.ToString().Equals(Res.MNU_Deselect))
					{
                        // Deselect is enabled only while something is selected.
                        if (ui_lsvChannels.SelectedItems == null || ui_lsvChannels.SelectedItems.Count == 0)
                        {
                            item.IsEnabled = false;
                        }
						else
						{
                            item.IsEnabled = true;
						}
					}
					else if (Res.MNU_Delete == item.Header.ToString())
					{
						// Delete is visible whenever at least one channel is selected.
						if (ui_lsvChannels.SelectedItems.Count < 1)
						{
							item.Visibility = Visibility.Collapsed;
						}
						else
						{
							item.Visibility = Visibility.Visible;
						}
					}
                }
            }
        }
        #endregion

		/// <summary>
		/// Handles a device entry built in ContextMenu_Opened; the entry's Tag carries the target
		/// PodcastDeviceDriveInfo, and all selected channels go to it in a single SendToDevice
		/// command.
		/// </summary>
		private void DeviceMenuItem_Click(object sender, RoutedEventArgs e)
        {
            MenuItem item = sender as MenuItem;

            if (item == null)
                return;

            try
            {
                IList channelsList = new List<object>();
                foreach (PodcastChannelInfo channelitem in ui_lsvChannels.SelectedItems)
                {
                    channelsList.Add(channelitem);
                }

                PodcastDeviceDriveInfo driveInfo = item.Tag as PodcastDeviceDriveInfo;

                // Nothing is sent without a drive in the Tag or without a selected channel.
                if (driveInfo != null && channelsList.Count > 0)
                {
                    SendToDeviceArgs args = new SendToDeviceArgs(channelsList,driveInfo);
                    PodCastCommand.Execute(args);
                }
                
            }
            catch (Exception ex)
            {
                Evvinor.Common.Util.THNRLogger.Log(ex.Message);
            }
        }
    
        /// <summary>
        /// Dispatches on the header's current text, which ContextMenu_Opened may have rewritten;
        /// both MNU_PlayBack and MNU_Pause call Play(), which queues the selection's downloaded
        /// episodes.
        /// </summary>
        private void ListView_ContextMenu_Click(object sender, RoutedEventArgs e)
        {
            MenuItem item = sender as MenuItem;

            if (sender == null)
                return;

            if (item.Header == null)
                return;

            if (string.IsNullOrEmpty(item.Header.ToString()))
                return;

            try
            {

                if (item.Header.ToString().Equals(Res.MNU_PlayBack) || item.Header.ToString().Equals(Res.MNU_Pause))
                {
                   Play();
                }
                else if (item.Header.ToString().Equals(Res.MNU_PodcastUpdate))
                {
                    IList podcastList = new List<LibraryAreaItem>();
                    // Only SelectedItem, the first selected channel, is updated, even when several
                    // are selected.
                    podcastList.Add(ui_lsvChannels.SelectedItem);
                    UpdateArgs args = new UpdateArgs(podcastList);
                    PodCastCommand.Execute(args);
                    return;
                }
                else if (item.Header.ToString().Equals(Res.MNU_PodcastSubscription))
                {
                    if (ui_lsvChannels.SelectedItem != null)
                    {
                        // Every selected channel goes into one Subscription command.
                        IList channelList = new List<LibraryAreaItem>();
                        foreach (PodcastChannelInfo channel in ui_lsvChannels.SelectedItems)
                        {
                            channelList.Add(channel);
                        }
                        if (channelList.Count > 0)
                        {
                            SubscriptionArgs args = new SubscriptionArgs(channelList);
                            PodCastCommand.Execute(args);
                        }
                    }
                    return;
                }
                else if (item.Header.ToString().Equals(Res.MNU_CnacelSubscriber))
                {

                    IList channelList = new List<LibraryAreaItem>();
                    if (ui_lsvChannels.SelectedItems.Count > 0)
                    {
                        
                        foreach (PodcastChannelInfo channel in ui_lsvChannels.SelectedItems)
                        {
                            channelList.Add(channel);
                        }
                    }
                    if (channelList.Count > 0)
                    {
                        CancelSubscriptionArgs args = new CancelSubscriptionArgs(channelList);
                        PodCastCommand.Execute(args);
                    }
                    return;
                }
                else if (item.Header.ToString().Equals(Res.MNU_RippingInfo))
                {
                    OpenPropertyDlg();
                    return;
                }
                else if (item.Header.ToString().Equals(Res.MNU_Description))
                {
                    PodcastChannelInfo selectedChannel = ui_lsvChannels.SelectedItem as PodcastChannelInfo;
                    if (selectedChannel == null)
                        return;

                    // description
                    InfoDlg dlg = new InfoDlg();
                    // The dialog is reused for channel information, so its episode section is
                    // hidden and only title, link and description are filled in.
                    dlg.ui_spEpisode.Visibility = Visibility.Collapsed;
                    dlg.ui_tblkTitle.Text = selectedChannel.Title;
                    dlg.ui_tblkURL.Text = selectedChannel.Link;

                    dlg.Desc = selectedChannel.Description;

                    // Shown as a popup owned by the application's main window, titled with
                    // MNU_Information.
                    EvvinorPopupFrame.Show(Application.Current.MainWindow, dlg, Res.MNU_Information, true);
                    return;
                }

                else if (item.Header.ToString().Equals(Res.MNU_WindowsExplorer))
                {
                    OpenWindowsExplorer();
                }
                else if (item.Header.ToString().Equals(Res.MNU_PodcastCopyURL))
                {
                    string copyURL = string.Empty;
                    PodcastChannelInfo info = ui_lsvChannels.SelectedItem as PodcastChannelInfo;
                    if (info != null)
                    {
                        copyURL = info.ChannelURL;
                    }

                    // Nothing reaches the clipboard when no channel is selected or the channel URL
                    // is empty.
                    if (string.IsNullOrEmpty(copyURL))
                        return;

                    Clipboard.Clear();
                    Clipboard.SetText(copyURL);
                }
                else if (item.Header.ToString().Equals(Res.MNU_SelectAll))
                {
                    ui_lsvChannels.SelectAll();
                }
                else if (item.Header.ToString().Equals(Res.MNU_Deselect))
                {
                    ui_lsvChannels.UnselectAll();
                }
				else if (item.Header.ToString().Equals(Res.MNU_Delete))
				{
					Delete();
				}               
            }
            catch (Exception ex)
            {
                Podcast.Plugin.EvvinorLogger.Log(ex.Message);
            }
        }

        private void ContextCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // This view only decides Paste and always reports it as unavailable; other commands'
            // CanExecute is not set here.
            if (e.Command.Equals(ContextCommands.PastePodcast))
            {
                e.CanExecute = false;
            }
        }

        /// <summary>
        /// Keyboard and menu routed commands share the same helpers as the context-menu click path:
        /// Copy, Delete and OpenPropertyDlg.
        /// </summary>
        private void ContextCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (e.Command.Equals(ContextCommands.UnSelect))
            {
                ui_lsvChannels.UnselectAll();
            }
            else if (e.Command.Equals(ContextCommands.CopyPodcast))
            {
                Copy();
            }
            else if (e.Command.Equals(ContextCommands.DeletePodcast))
            {
                Delete();
            }
            else if (e.Command.Equals(ContextCommands.OpenProperty))
            {
                OpenPropertyDlg();
            }
        }

        /// <summary>
        /// Asks the command to open the property view for the first selected item, tagged with
        /// DataType "Podcast"; failures are logged.
        /// </summary>
        internal void OpenPropertyDlg()
        {
            if (ui_lsvChannels.SelectedItem == null)
                return;

            try
            {
                OpenPropertyArgs args = new OpenPropertyArgs();
                args.DataType = "Podcast";
                args.Item = ui_lsvChannels.SelectedItem;
                PodCastCommand.Execute(args);
            }
            catch (Exception ex)
            {
                Podcast.Plugin.EvvinorLogger.Log(ex.Message);
            }
        }

        internal void OpenWindowsExplorer()
        {
            PodcastChannelInfo channelinfo = (PodcastChannelInfo)ui_lsvChannels.SelectedItem;
            // The channel's folder is taken to be DefaultPodcastFolder joined with the channel
            // title. Example: folder D:\Pod with title News gives D:\Pod\News.
            string location = string.Format("{0}\\{1}", Podcast.Plugin.PluginHost.EnvironVar.DefaultPodcastFolder, channelinfo.Title);
            if (!string.IsNullOrEmpty(location))
            {
                // Quotes are removed from the path before it is wrapped in quotes, so explorer
                // receives one argument of the form /select, "path" and highlights that folder.
                string param = " /select, \"" + location.Replace("\"", string.Empty) + "\"";
                Process.Start("explorer.exe", param);
            }
        }

        internal void Copy()
        {
            if (ui_lsvChannels.SelectedItems != null && ui_lsvChannels.SelectedItems.Count > 0)
            {
                // The live SelectedItems collection is handed to CopyPodcastArgs, not a snapshot.
                CopyPodcastArgs args = new CopyPodcastArgs(ui_lsvChannels.SelectedItems);
                PodCastCommand.Execute(args);
            }
        }

        /// <summary>
        /// Requires only some selection here; the deletion itself, and deciding what to delete, is
        /// done by the main view's Delete.
        /// </summary>
        private void Delete()
        {
            if (ui_lsvChannels.SelectedItem == null)
                return;

            try
            {
                if (mainView != null)
                {
                    mainView.Delete();
                }
            }
            catch (Exception ex)
            {
                Evvinor.Common.Util.THNRLogger.Log(ex.Message);
            }
        }
        /// <summary>
        /// Collects the Default or New episodes of every selected channel, in selection order and
        /// then episode order, and plays them as one list; nothing happens when the list is empty
        /// or no such episode exists.
        /// </summary>
        public void Play()
        {
			if (ui_lsvChannels.Items.Count < 1)
				return ;
			
            if (ui_lsvChannels.SelectedItem != null && ui_lsvChannels.SelectedItems.Count > 0)
            {
                List<PodcastPostItem> downloadedPostItemList = new List<PodcastPostItem>();

                foreach (PodcastChannelInfo selectedchannel in ui_lsvChannels.SelectedItems)
                {
                    foreach (PodcastPostItem item in selectedchannel.ChannelItemCollection)
                    {
                        if (item.Status == PodcastPostItemStatus.Default || item.Status == PodcastPostItemStatus.New)
                        {
                            downloadedPostItemList.Add(item);
                        }
                    }
                    

                }

                if (downloadedPostItemList.Count > 0)
                {
                    PlayPostItemArgs args = new PlayPostItemArgs(downloadedPostItemList);
                    PodCastCommand.Execute(args);
                }
            }
        }

        /// <summary>
        /// Resets the shared status-bar counters with Init, then sums file length, duration,
        /// channel count and Default or New episode count over the selected channels, or over all
        /// rows when none is selected. The totals are formatted into
        /// Podcast.Plugin.StatusBarMessage.
        /// </summary>
        public void UpdateDisplayStatusInfo()
        {
            mainView.DisplayStatusbar.Init();

            if (ui_lsvChannels.SelectedItems != null && ui_lsvChannels.SelectedItems.Count > 0)
            {
                foreach (PodcastChannelInfo channelInfo in ui_lsvChannels.SelectedItems)
                {
                    mainView.DisplayStatusbar.FileLengthSumValue += channelInfo.TotalFileLength;
                    mainView.DisplayStatusbar.PlayTimeSumValue += channelInfo.TotalDuration;
                    mainView.DisplayStatusbar.ChannelSumValue += 1;

                    foreach (PodcastPostItem item in channelInfo.ChannelItemCollection)
                    {
                        if (item.Status == PodcastPostItemStatus.Default || item.Status == PodcastPostItemStatus.New)
                        {
                            mainView.DisplayStatusbar.EpisodeSumValue += 1;
                        }
                    }
                }

                // Counts under 10 print plainly. Larger ones use "{0:0,0}", whose two digit
                // placeholders would pad small values to two digits ("05") but add grouping for
                // large ones. Example: 7 gives "7"; 1234 gives "1,234".
                string strChannelCount = mainView.DisplayStatusbar.ChannelSumValue < 10 ? mainView.DisplayStatusbar.ChannelSumValue.ToString() : string.Format("{0:0,0}", mainView.DisplayStatusbar.ChannelSumValue);
                string strEpisodeCount = mainView.DisplayStatusbar.EpisodeSumValue < 10 ? mainView.DisplayStatusbar.EpisodeSumValue.ToString() : string.Format("{0:0,0}", mainView.DisplayStatusbar.EpisodeSumValue);
                // The summed TimeSpan is cut to whole seconds before MetadataManager formats it.
                string strPlayTimeCount = Podcast.Plugin.PluginHost.MetadataManager.GetPlayLengthString((long)mainView.DisplayStatusbar.PlayTimeSumValue.TotalSeconds);
                string strFileSizeCount = string.Format("{0:0,0}", PodcastUtil.GetFileSize(mainView.DisplayStatusbar.FileLengthSumValue));
                // The selection message includes the episode count; the all-rows message below
                // leaves it out, although it is summed as well.
                Podcast.Plugin.StatusBarMessage = string.Format(Res.MNU_PodcastCont, strEpisodeCount, strChannelCount, strPlayTimeCount, strFileSizeCount);
            }
            else
            {
                foreach (PodcastChannelInfo channelInfo in ui_lsvChannels.Items)
                {
                    mainView.DisplayStatusbar.FileLengthSumValue += channelInfo.TotalFileLength;
                    mainView.DisplayStatusbar.PlayTimeSumValue += channelInfo.TotalDuration;
                    mainView.DisplayStatusbar.ChannelSumValue += 1;

                    foreach (PodcastPostItem item in channelInfo.ChannelItemCollection)
                    {
                        if (item.Status == PodcastPostItemStatus.Default || item.Status == PodcastPostItemStatus.New)
                        {
                            mainView.DisplayStatusbar.EpisodeSumValue += 1;
                        }
                    }
                }

                string strChannelCount = mainView.DisplayStatusbar.ChannelSumValue < 10 ? mainView.DisplayStatusbar.ChannelSumValue.ToString() : string.Format("{0:0,0}", mainView.DisplayStatusbar.ChannelSumValue);
                string strEpisodeCount = mainView.DisplayStatusbar.EpisodeSumValue < 10 ? mainView.DisplayStatusbar.EpisodeSumValue.ToString() : string.Format("{0:0,0}", mainView.DisplayStatusbar.EpisodeSumValue);
                string strPlayTimeCount = Podcast.Plugin.PluginHost.MetadataManager.GetPlayLengthString((long)mainView.DisplayStatusbar.PlayTimeSumValue.TotalSeconds);
                string strFileSizeCount = string.Format("{0:0,0}", PodcastUtil.GetFileSize(mainView.DisplayStatusbar.FileLengthSumValue));

                Podcast.Plugin.StatusBarMessage = string.Format(Res.MSG_PodcastContentsInfo, strChannelCount, strPlayTimeCount, strFileSizeCount);
            }
        }
        
        /// <summary>
        /// Rebuilds presentation from scratch: clears group styles, the items panel, and group and
        /// sort descriptions. None then uses the plain panel with no sorting; Podcast sorts by
        /// Title; any other kind sorts by Category then Title, groups by Category and adds
        /// ThumbnailGroupStyle.
        /// </summary>
        private void ChangedGroupingType(GroupingKind type)
        {
            if (ui_lsvChannels.GroupStyle != null)
            {
                ui_lsvChannels.GroupStyle.Clear();
            }

            if (ui_lsvChannels.ItemsPanel != null)
            {
                // ClearValue removes the locally set template so the new one assigned below
                // replaces it.
                ui_lsvChannels.ClearValue(ItemsControl.ItemsPanelProperty);
            }
            if (ui_lsvChannels.Items != null)
            {
                ui_lsvChannels.Items.GroupDescriptions.Clear();
                ui_lsvChannels.Items.SortDescriptions.Clear();
            } 

            if (type == GroupingKind.None )
            {
                // FindResource throws when the key cannot be found; the "as" cast only guards
                // against a resource of another type.
                ui_lsvChannels.ItemsPanel = this.FindResource("ipt_NoGroupingPanel") as ItemsPanelTemplate;
            }
            else if (type == GroupingKind.Podcast)
            {
                ui_lsvChannels.Items.SortDescriptions.Add(new SortDescription("Title", ListSortDirection.Ascending));
                ui_lsvChannels.ItemsPanel = this.FindResource("ipt_PodcastGroupingPanel") as ItemsPanelTemplate;
            }
            else
            {
                // Sorting on Category first keeps each group's rows together, and Title orders
                // them within the group.
                ui_lsvChannels.Items.SortDescriptions.Add(new SortDescription("Category", ListSortDirection.Ascending));
                ui_lsvChannels.Items.SortDescriptions.Add(new SortDescription("Title", ListSortDirection.Ascending));
                ui_lsvChannels.Items.GroupDescriptions.Add(new PropertyGroupDescription("Category"));

                ui_lsvChannels.ItemsPanel = this.FindResource("ipt_CategoryGroupingPanel") as ItemsPanelTemplate;

                // Adding this style is what makes ui_lsvChannels_SelectionChanged run its
                // group-checkbox logic.
                GroupStyle grpStyle = this.FindResource("ThumbnailGroupStyle") as GroupStyle;
                if (grpStyle != null)
                {
                    ui_lsvChannels.GroupStyle.Add(grpStyle);
                }
            }
        }

        
        /// <summary>
        /// When visible, mirrors the tree list's selection into this list; when hidden, pushes this
        /// list's selection back into the tree list.
        /// </summary>
        private void SelectSync()
        {
            if (IsVisible == true)
            {
                if (mainView.MainListView.TreeListSubView.SelectedItems.Count > 0)
                {
                    // A copy of the tree list's selection is iterated, not the live collection.
                    List<object> list = new List<object>();
                    foreach (object item in mainView.MainListView.TreeListSubView.SelectedItems)
                    {
                        list.Add(item);
                    }
                    ui_lsvChannels.UnselectAll();

                    bool isSelect = false;

                    foreach (object objItem in list)
                    {
                        // A selected channel selects the same channel here. A selected episode
                        // selects the first channel that contains an equal episode, so several
                        // episodes of one channel all lead to that channel.
                        PodcastChannelInfo channel = objItem as PodcastChannelInfo;
                        if (channel != null)
                        {
                            foreach (PodcastChannelInfo channelItem in ui_lsvChannels.Items)
                            {
                                if (channel.Equals(channelItem) == true)
                                {
                                    ui_lsvChannels.SelectedItems.Add(channelItem);
                                    break;
                                }
                            }
                            continue;
                        }
                        PodcastPostItem post = objItem as PodcastPostItem;
                        if (post != null)
                        {
                            // Reset for each episode so one episode's match does not end the
                            // search for the next.
                            isSelect = false;
                            foreach (PodcastChannelInfo channelItem in ui_lsvChannels.Items)
                            {
                                foreach (PodcastPostItem postItem in channelItem.ChannelItemCollection)
                                {
                                    if (post.Equals(postItem) == true)
                                    {
                                        isSelect = true;
                                        ui_lsvChannels.SelectedItems.Add(channelItem);
                                        break;
                                    }
                                }

                                if (isSelect == true)
                                {
                                    break;
                                }
                            }
                        }
                    }

                }
                else
                    ui_lsvChannels.UnselectAll();

            }//end if (IsVisible == true)
            else
            {
                List<PodcastChannelInfo> selectedItemList = new List<PodcastChannelInfo>();
                foreach (PodcastChannelInfo item in ui_lsvChannels.SelectedItems)
                {
                    selectedItemList.Add(item);
                }

                // isUseCheckBoxEvent is turned off only around UnselectAll and restored right
                // after, so the tree list's own checkbox handling is held off only while its
                // selection is cleared.
                mainView.MainListView.TreeListSubView.isUseCheckBoxEvent = false;
                mainView.MainListView.TreeListSubView.UnselectAll();
                mainView.MainListView.TreeListSubView.isUseCheckBoxEvent = true;

                foreach (PodcastChannelInfo channel in selectedItemList)
                {
                    // An expanded channel with episodes selects just its episodes; an expanded
                    // empty channel selects the channel; a collapsed channel selects the channel
                    // and all of its episodes.
                    if (channel.IsExpanded)
                    {
                        if (channel.ChannelItemCollection.Count > 0)
                        {
                            foreach (PodcastPostItem post in channel.ChannelItemCollection)
                            {
                                mainView.MainListView.TreeListSubView.Select(post);
                            }
                        }
                        else
                        {
                            mainView.MainListView.TreeListSubView.Select(channel);
                        }
                    }
                    else
                    {                        
                        mainView.MainListView.TreeListSubView.Select(channel);
                        foreach (PodcastPostItem post in channel.ChannelItemCollection)
                        {
                            mainView.MainListView.TreeListSubView.Select(post);
                        }
                    }
                }

                // Called once after all selections so the tree list can refresh its all-selected
                // state.
                mainView.MainListView.TreeListSubView.CheckIsAllSelected();

            }
        }

		#region Drag & Drop

		/// <summary>
		/// Drags every episode of every selected channel, whatever its status. Channel images are
		/// included when the main view is known. Afterwards one DragStart command receives only the
		/// Default or New episodes, and is skipped when there are none.
		/// </summary>
		public void StartDrag(DragInfo dragInfo)
		{
            List<PodcastPostItem> dragItemList = new List<PodcastPostItem>();

            foreach (PodcastChannelInfo selectedChannel in ui_lsvChannels.SelectedItems)
            {
                foreach (PodcastPostItem selectedPost in selectedChannel.ChannelItemCollection)
                {
                    dragItemList.Add(selectedPost);
                }
            }
            
            if (mainView == null)
            {
                PodcastDragDropHelper.OnStartPodcastDrag(dragInfo, dragItemList, GetThumbnail, SetDropSource);
            }
            else
            {
                Dictionary<string, string> dicImages = mainView.GetChannelImage(dragItemList);
                PodcastDragDropHelper.OnStartPodcastDrag(dragInfo, dragItemList, GetThumbnail, SetDropSource, dicImages);
            }

            List<PodcastPostItem> downloadedPostItemList = new List<PodcastPostItem>();
            foreach (PodcastPostItem item in dragItemList)
            {
                if (item.Status == PodcastPostItemStatus.Default || item.Status == PodcastPostItemStatus.New)
                {
                    downloadedPostItemList.Add(item);
                }
            }
            
            if (downloadedPostItemList.Count > 0)
            {
                DragStartArgs args = new DragStartArgs(downloadedPostItemList);
                PodCastCommand.Execute(args);
            }
		}
		
        /// <summary>
        /// Passed to the drag helper; marks the outgoing data object with an IDragInfoObject entry
        /// of type PCPodcastDragInfoObject.
        /// </summary>
        private void SetDropSource(DataObject dobj)
        {
            dobj.SetData(typeof(IDragInfoObject), new PCPodcastDragInfoObject());
        }

        /// <summary>
        /// An episode gets the default podcast image from application resources, re-encoded as BMP
        /// bytes. A channel gets the raw bytes of its local image file when that file exists;
        /// otherwise null.
        /// </summary>
        protected byte[] GetThumbnail(object data)
        {
            if (data is PodcastPostItem)
            {
                byte[] bytes = null;
                Uri uri = new Uri("pack://application:,,,/Evvinor.Theme;Component/Images/Podcast/podcast_thumbnail_default.png");
                BmpBitmapEncoder encoder = new BmpBitmapEncoder();
                encoder.Frames.Add(BitmapFrame.Create(uri));
                using (MemoryStream stream = new MemoryStream())
                {
                    encoder.Save(stream);
                    bytes = stream.ToArray();
                }
                return bytes;
            }
            else
            {
                PodcastChannelInfo channel = data as PodcastChannelInfo;
                if (channel != null)
                {
                    FileInfo file = new FileInfo(channel.LocalImagePath);
                    if (file.Exists)
                    {
                        return File.ReadAllBytes(file.FullName);
                    }
                }
                return null;
            }
        }

		/// <summary>
		/// The helper judges the data coming from Explorer; the paths it collects into the list are
		/// not used here.
		/// </summary>
		public void DragOver(DropInfo dropInfo)
		{
            List<string> list = new List<string>();
            PodcastDragDropHelper.AvailableDragDropFromExplorer(dropInfo, ref list);
		}

		/// <summary>
		/// Each collected path is added to the podcast database. Every successful add reloads the
		/// channel list through a ChannelListVM DataContext, so dropping three files can reload up
		/// to three times.
		/// </summary>
		public void Drop(DropInfo dropInfo)
		{
            List<string> list = new List<string>();
            PodcastDragDropHelper.AvailableDragDropFromExplorer(dropInfo, ref list);
            foreach (string filePath in list)
            {
                bool isAdded = Podcast.Plugin.PluginHost.PodcastDB.AddItem(filePath);
                if (isAdded == true)
                {
                    ChannelListVM vm = this.DataContext as ChannelListVM;
                    if (vm != null)
                    {
                        vm.InitializeChannelListData();
                    }
                }
            }
		}

		#endregion

		/// <summary>
		/// The checkbox's Tag is read as the group's item collection. Checked adds each of its
		/// channels not yet selected; unchecked or indeterminate removes those that are, and each
		/// add or remove raises SelectionChanged.
		/// </summary>
		private void GroupCheckBox_Click (object sender, RoutedEventArgs e)
		{
			CheckBox checkBox = sender as CheckBox;
			if (checkBox == null)
				return;

            ReadOnlyObservableCollection<object> items = checkBox.Tag as ReadOnlyObservableCollection<object>;

			bool isSelect = (checkBox.IsChecked == true);
			foreach (object obj in items)
			{
				PodcastChannelInfo channelInfo = obj as PodcastChannelInfo;
				if (channelInfo != null)
				{
					if (isSelect)
					{
						if (!this.ui_lsvChannels.SelectedItems.Contains(channelInfo))
						{
							this.ui_lsvChannels.SelectedItems.Add(channelInfo);
						}
					}
					else if (this.ui_lsvChannels.SelectedItems.Contains(channelInfo))
					{
						this.ui_lsvChannels.SelectedItems.Remove(channelInfo);
					}
				}
			}
		}

		/// <summary>
		/// A click on a group header toggles its "chb_Group" checkbox and raises Click, so
		/// GroupCheckBox_Click applies the change to the group's rows.
		/// </summary>
		private void GroupHeaderPanel_MouseLeftButtonUp(object sender , MouseButtonEventArgs e)
		{
			Border border = sender as Border;
			if (border == null)
				return;

			CheckBox check = VisualTreeSearch.GetDescendantByName(border, "chb_Group") as CheckBox;
			if (check != null)
			{
				// Only an unchecked box becomes checked; checked and indeterminate both become
				// unchecked.
				bool value = check.IsChecked == false;
				check.IsChecked = value;
				check.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
			}
		}
    }
}
