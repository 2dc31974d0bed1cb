/*
 * Shows podcast channels with their episodes beneath them in a tree list. It turns mouse,
 * keyboard, checkbox, button and context-menu input into selection changes and into argument
 * objects that it runs through the bound PodCastCommand. The selection lives in SelectedItems,
 * which Select, Deselect and UnselectAll keep in step with each item's IsSelected flag. Every
 * action handler works from that list, not from the control's own selection. Loaded wires the
 * list, collection and channel handlers and Unloaded unhooks most of them and re-arms Loaded, so a
 * view can be shown again. After selection changes, CheckIsAllSelected, UpdateDisplayStatusInfo
 * and CheckIsEnableOfTransferDeviceButton refresh the all-selected flag, the status bar text and
 * the host view's buttons, while column layout is read from and written to application settings as
 * resource-key strings.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using GongSolutions.Wpf.DragDrop;
using Evvinor.Common.Util;
using Evvinor.Interface.Framework;
using Evvinor.Interface.MainUI;
using Evvinor.Interface.Multimedia;
using Evvinor.Interface.Multimedia.MediaPlay;
using Evvinor.Interface.Util;
using Evvinor.Locale.Resources;
using Evvinor.Plugin.Podcast.Commands;
using Evvinor.Plugin.Podcast.Common;
using Evvinor.Plugin.Podcast.Model;
using Evvinor.Plugin.Podcast.Properties;
using Evvinor.Plugin.Podcast.View.Popup;
using Evvinor.Plugin.Podcast.ViewModel;
using Evvinor.UI.Controls;
using Evvinor.UI.Dialogs;
using Evvinor.UI.Util;
namespace Evvinor.Plugin.Podcast.View.SubView
{
	public partial class TreeListSubView : UserControl, IDragSource, IDropTarget
	{
		/// <summary>
		/// The constructor binds this property to "Command" on the DataContext, so every
		/// PodCastCommand.Execute call in this class goes to the view model's command. The CLR
		/// wrapper below has no setter, so the value comes only from that binding.
		/// </summary>
		public static readonly DependencyProperty PodCastCommandProperty = DependencyProperty.Register("PodCastCommand", typeof(ICommand), typeof(TreeListSubView), new PropertyMetadata(null));
		/// <summary>
		/// True when every row counted by CheckIsAllSelected is selected. SelectedAllViewSetting,
		/// UnSelectedViewSetting, the checkbox handlers and the channel IsSelected change keep it
		/// current, and ListView_ContextMenu_Opened reads it to enable Select All only while it is
		/// false.
		/// </summary>
		public static readonly DependencyProperty IsAllSelectedProperty = DependencyProperty.Register("IsAllSelected", typeof(bool), typeof(TreeListSubView), new PropertyMetadata(false));
		/// <summary>
		/// The selection that all actions read. Select adds an item only if it is absent, so each
		/// entry appears once, and the entry's IsSelected flag is set alongside. Deselect and
		/// UnselectAll clear both the entry and the flag.
		/// </summary>
		private IList<ITreeViewItemVM> _SelectedItems = new List<ITreeViewItemVM>();
		/// <summary>
		/// The item under the pointer at the last preview mouse-down on a row.
		/// ui_lsvChannels_ChangedSelectedItemRangeByMouse uses it as the anchor of a drag
		/// selection. MouseDown sets it back to null whenever that event reaches the list.
		/// </summary>
		private ITreeViewItemVM _DownedItem;
		/// <summary>
		/// Gate for the row checkbox Checked and Unchecked handlers. It is set false on mouse-down,
		/// at the start of a mouse range selection, by the header check box and by
		/// UnSelectedViewSetting, so flag changes made by code do not come back as checkbox clicks.
		/// MouseUp sets it true again.
		/// </summary>
		public bool isUseCheckBoxEvent = true;
		/// <summary>
		/// Set in ui_lsvChannels_PreviewMouseDown when the press lands on a row that is already
		/// selected. StartDrag returns at once unless this is true, so only a press on the
		/// selection can start a drag.
		/// </summary>
		private bool IsDragging;
		/// <summary>
		/// Makes ItemContainerGenerator_StatusChanged pick the first row only once. Nothing in this
		/// class sets it back to false.
		/// </summary>
		private bool isFirstItemSelected;
		/// <summary>
		/// The host manager view, fetched in TreeListSubView_Loaded. Many methods reach its
		/// buttons, status bar and DataContext through it, and several of them use it without a
		/// null check, so they expect Loaded to have run.
		/// </summary>
		private PodcastManagerView mainView;
		/// <summary>
		/// The setter swaps the list reference without touching any IsSelected flags, so a caller
		/// that assigns a new list must keep those flags consistent itself.
		/// </summary>
		public IList<ITreeViewItemVM> SelectedItems
		{
			get
			{
				return _SelectedItems;
			}
			set
			{
				if (_SelectedItems != value)
				{
					_SelectedItems = value;
				}
			}
		}
		/// <summary>
		/// Outside InitTreeListColumn and InitializeColumn_Click this holds the hidden columns,
		/// those not now in the grid. AddListViewColumn takes a column from here to show it and
		/// RemoveListViewColumn puts a column back here. Inside those two methods it briefly holds
		/// the ordered visible set before being replaced.
		/// </summary>
		private List<GridViewColumn> columnList = new List<GridViewColumn>();
		/// <summary>
		/// This field, Playtime and fileLength hold the formatted parts of the status bar message.
		/// UpdateDisplayStatusInfo replaces each of them with a new builder on every call.
		/// </summary>
		private StringBuilder EpisodeCount = new StringBuilder();
		private StringBuilder Playtime = new StringBuilder();
		private StringBuilder fileLength = new StringBuilder();
		/// <summary>
		/// Kept so that TreeListSubView_Unloaded can unsubscribe the SubViewChangedEvent handler
		/// from the same MainVM instance that Loaded subscribed to.
		/// </summary>
		private MainVM _mainVM;
		/// <summary>
		/// Set when the column-header context menu opens, from the position of the right-clicked
		/// column. AddListViewColumn uses it to choose where a re-shown column goes in the grid and
		/// in the saved header list.
		/// </summary>
		private int iClickedHeaderIndex;
		public ICommand PodCastCommand
		{
			get
			{
				return (ICommand)GetValue(PodCastCommandProperty);
			}
		}
		public bool IsAllSelected
		{
			get
			{
				return (bool)GetValue(IsAllSelectedProperty);
			}
			set
			{
				SetValue(IsAllSelectedProperty, value);
			}
		}
		/// <summary>
		/// The sidebar tree entry for this plugin. It is taken from the main window's
		/// "ui_pluginTreeView" selection, either on load or lazily in channel_PropertyChanged, and
		/// it receives the unread count, the update animation flag and the cancel button
		/// visibility.
		/// </summary>
		public IPluginTreeItem SidebarItem
		{
			get;
			set;
		}
		/// <summary>
		/// InitTreeListColumn runs right after InitializeComponent, so the columns declared in
		/// markup exist and can be reordered and sized before the first layout. Event wiring is
		/// left to Loaded so it can be undone on Unloaded and redone on the next load.
		/// </summary>
		public TreeListSubView()
		{
			InitializeComponent();
			SetBinding(PodCastCommandProperty, "Command");
			Loaded += TreeListSubView_Loaded;
			Unloaded += TreeListSubView_Unloaded;
			InitTreeListColumn();
		}

		protected override void OnInitialized(EventArgs e)
		{
			base.OnInitialized(e);
		}

		/// <summary>
		/// Applies a plain click. For a channel (Level 0): an expanded channel with episodes has
		/// its own row deselected, any other channel row is selected, and in both cases every
		/// episode is selected. For example, an expanded channel with three episodes ends with the
		/// channel out of the selection and all three episodes in it. An episode is toggled by its
		/// IsSelected flag. A level-0 item that is not a PodcastChannelInfo is ignored.
		/// </summary>
		private void ReverseItem(ITreeViewItemVM item)
		{
			if (item.Level == 0)
			{
				PodcastChannelInfo podcastChannelInfo = item as PodcastChannelInfo;
				if (podcastChannelInfo == null)
				{
					return;
				}
				if (podcastChannelInfo.ChannelItemCollection.Count > 0 && podcastChannelInfo.IsExpanded)
				{
					Deselect(podcastChannelInfo);
				}
				else
				{
					Select(podcastChannelInfo);
				}
				foreach (ITreeViewItemVM childItem in podcastChannelInfo.ChannelItemCollection)
				{
					Select(childItem);
				}
			}
			else
			{
				if (!item.IsSelected)
				{
					Select(item);
					return;
				}
				Deselect(item);
			}
		}

		/// <summary>
		/// Toggles by membership in SelectedItems rather than by the IsSelected flag. An item not
		/// in the list is added and flagged, and an item already in the list is removed by
		/// Deselect.
		/// </summary>
		private void ChangeSelectedState(ITreeViewItemVM item)
		{
			if (!SelectedItems.Contains(item))
			{
				SelectedItems.Add(item);
				item.IsSelected = true;
				return;
			}
			Deselect(item);
		}

		/// <summary>
		/// Idempotent: the item is added only when absent, but the flag is set in either case, so a
		/// listed item whose flag was cleared is re-flagged. The item must not be null.
		/// </summary>
		internal void Select(ITreeViewItemVM item)
		{
			if (!SelectedItems.Contains(item))
			{
				SelectedItems.Add(item);
			}
			item.IsSelected = true;
		}

		/// <summary>
		/// Removing an absent item changes nothing in the list, but the flag is still cleared. A
		/// null item reaches the flag assignment and throws, so callers pass a real item.
		/// </summary>
		private void Deselect(ITreeViewItemVM item)
		{
			SelectedItems.Remove(item);
			item.IsSelected = false;
		}

		/// <summary>
		/// Works on the main view model's channel collection rather than on the control's displayed
		/// items. Each expanded channel has its own row deselected and each collapsed channel's row
		/// selected, and in both cases every episode is selected, which matches ReverseItem's
		/// channel branch. It does nothing when the host's DataContext is not a MainVM, and it
		/// needs mainView to be set.
		/// </summary>
		private void SelectAll()
		{
			MainVM mainVM = mainView.DataContext as MainVM;
			if (mainVM == null)
			{
				return;
			}
			foreach (PodcastChannelInfo podcastChannelInfo in mainVM.ChannelList.ChannelCollection)
			{
				if (!podcastChannelInfo.IsExpanded)
				{
					Select(podcastChannelInfo);
				}
				else
				{
					Deselect(podcastChannelInfo);
				}
				foreach (PodcastPostItem podcastPostItem in podcastChannelInfo.ChannelItemCollection)
				{
					Select(podcastPostItem);
				}
			}
		}

		/// <summary>
		/// Clears the flags first and then empties the list in one step. Each caller in this class
		/// sets isUseCheckBoxEvent to false beforehand, so a checkbox Unchecked handler, which
		/// would call Deselect and change the list being walked here, returns early.
		/// </summary>
		internal void UnselectAll()
		{
			foreach (ITreeViewItemVM treeViewItemVM in SelectedItems)
			{
				treeViewItemVM.IsSelected = false;
			}
			SelectedItems.Clear();
		}

		/// <summary>
		/// Depth-first walk of one subtree for a keyboard range. found turns true at whichever
		/// endpoint is met first, every item after it is selected, and the second endpoint is
		/// selected and sets finish, which unwinds the recursion. Children of collapsed channels
		/// are walked too. Example: with channels A[a1,a2] and B[b1], a range from a2 to B selects
		/// a2 and then B, and b1 is not reached because the walk returns on B.
		/// </summary>
		private void SelectRange(ITreeViewItemVM parentItem, ITreeViewItemVM startItem, ITreeViewItemVM endItem, ref bool found, ref bool finish)
		{
			if (finish)
			{
				return;
			}
			// An endpoint may be either argument, so the range works in both directions without
			// the caller ordering the two items.
			if (parentItem.Equals(startItem) || parentItem.Equals(endItem))
			{
				if (!found)
				{
					Select(parentItem);
					found = true;
				}
				else
				{
					Select(parentItem);
					finish = true;
					found = false;
					return;
				}
			}
			else if (found)
			{
				Select(parentItem);
			}
			// Only channels have children. Episodes end the recursion here.
			PodcastChannelInfo podcastChannelInfo = parentItem as PodcastChannelInfo;
			if (podcastChannelInfo != null)
			{
				foreach (ITreeViewItemVM childItem in podcastChannelInfo.ChannelItemCollection)
				{
					if (childItem != null)
					{
						SelectRange(childItem, startItem, endItem, ref found, ref finish);
						if (finish)
						{
							break;
						}
					}
				}
			}
		}

		/// <summary>
		/// Selects the items between the drag anchor and the item under the pointer, in display
		/// order. An endpoint found first sets found, and isForward records whether that was the
		/// start, so finished then waits for the other item. Channel rows are handled as a unit: a
		/// collapsed channel with episodes adds the row and all of its episodes, an empty channel
		/// adds just the row, and an expanded channel contributes only the episodes inside the
		/// range. Example: with A expanded [a1,a2], B collapsed [b1,b2] and C empty, dragging from
		/// a2 to C selects a2, B, b1, b2 and C.
		/// </summary>
		private void SelectRangeByMouse(ITreeViewItemVM startItem, ITreeViewItemVM endItem)
		{
			bool found = false;
			bool finished = false;
			bool isForward = true;
			foreach (PodcastChannelInfo podcastChannelInfo in ui_lsvChannels.Items)
			{
				if (podcastChannelInfo != null)
				{
					if (!found)
					{
						found = startItem.Equals(podcastChannelInfo);
						if (!found)
						{
							found = endItem.Equals(podcastChannelInfo);
							if (found)
							{
								isForward = false;
							}
						}
					}
					if (found && !finished)
					{
						if (isForward)
						{
							finished = endItem.Equals(podcastChannelInfo);
						}
						else
						{
							finished = startItem.Equals(podcastChannelInfo);
						}
					}
				}
				// The range ends on this channel row. If the row is expanded and has episodes it
				// is not selected, because its episodes are walked one by one instead, and the
				// break here stops before that walk.
				if (found && finished)
				{
					if (podcastChannelInfo.ChannelItemCollection.Count > 0)
					{
						if (podcastChannelInfo.IsExpanded)
						{
							break;
						}
						Select(podcastChannelInfo);
						foreach (ITreeViewItemVM childItem in podcastChannelInfo.ChannelItemCollection)
						{
							Select(childItem);
						}
						break;
					}
					Select(podcastChannelInfo);
					break;
				}
				// A channel strictly inside the range. An expanded one is left to the episode walk
				// below, which selects its episodes one by one.
				if (found && !finished)
				{
					if (podcastChannelInfo.ChannelItemCollection.Count > 0)
					{
						if (!podcastChannelInfo.IsExpanded)
						{
							Select(podcastChannelInfo);
							foreach (PodcastPostItem podcastPostItem in podcastChannelInfo.ChannelItemCollection)
							{
								Select(podcastPostItem);
							}
						}
					}
					else
					{
						Select(podcastChannelInfo);
					}
				}
				// Only expanded channels have their episodes compared against the endpoints, so an
				// endpoint inside a collapsed channel is not met in this walk.
				if (podcastChannelInfo.IsExpanded)
				{
					foreach (PodcastPostItem podcastPostItem2 in podcastChannelInfo.ChannelItemCollection)
					{
						if (!found)
						{
							found = startItem.Equals(podcastPostItem2);
							if (!found)
							{
								found = endItem.Equals(podcastPostItem2);
								if (found)
								{
									isForward = false;
								}
							}
						}
						if (found && !finished)
						{
							if (isForward)
							{
								finished = endItem.Equals(podcastPostItem2);
							}
							else
							{
								finished = startItem.Equals(podcastPostItem2);
							}
						}
						if (found && finished)
						{
							Select(podcastPostItem2);
							break;
						}
						if (found && !finished)
						{
							Select(podcastPostItem2);
						}
					}
					if (found && finished)
					{
						break;
					}
				}
			}
		}

		/// <summary>
		/// Before a context menu, the row under the pointer becomes the clicked row only if it is
		/// not already selected. A right-click inside an existing multi-selection keeps that
		/// selection, so the menu acts on all of it.
		/// </summary>
		private void ui_lsvChannels_PreviewMouseRightButtonUp(object sender, MouseButtonEventArgs e)
		{
			TreeListViewItem treeListViewItem = VisualTreeSearch.FindParentControlOfType(e.OriginalSource, typeof(TreeListViewItem)) as TreeListViewItem;
			if (treeListViewItem == null)
			{
				return;
			}
			ITreeViewItemVM treeViewItemVM = treeListViewItem.DataContext as ITreeViewItemVM;
			if (treeViewItemVM == null)
			{
				return;
			}
			if (SelectedItems.Contains(treeViewItemVM))
			{
				return;
			}
			ui_lsvChannels.ClickItem(treeListViewItem);
		}

		/// <summary>
		/// Handles a row click. Without Ctrl the earlier selection is dropped. With Shift the row
		/// is only recorded as the Before or After range anchor on the control, and the range
		/// itself is not selected here. Otherwise the row becomes the new anchor and ReverseItem
		/// applies the click. It then validates a clicked channel, refreshes the host buttons and
		/// the status bar, and passes any selected episodes on as SelectPostArgs.
		/// </summary>
		private void TreeViewItem_Click(object sender, RoutedEventArgs e)
		{
			TreeListViewItem treeListViewItem = sender as TreeListViewItem;
			if (treeListViewItem == null)
			{
				return;
			}
			ITreeViewItemVM treeViewItemVM = treeListViewItem.DataContext as ITreeViewItemVM;
			if (treeViewItemVM == null)
			{
				return;
			}
			// Clearing the flag first means ReverseItem's episode branch sees IsSelected as false
			// and takes the Select path, so a click on an episode here leaves it selected.
			treeViewItemVM.IsSelected = false;
			if (!ui_lsvChannels.IsCtrlKeyPressed)
			{
				// A copy is walked because Deselect removes entries from SelectedItems, and
				// changing a list while walking it throws.
				List<ITreeViewItemVM> previousItems = new List<ITreeViewItemVM>(SelectedItems);
				foreach (ITreeViewItemVM previousItem in previousItems)
				{
					Deselect(previousItem);
				}
			}
			if (ui_lsvChannels.IsShiftKeyPressed)
			{
				if (ui_lsvChannels.BeforeSelectedItem == null)
				{
					ui_lsvChannels.BeforeSelectedItem = treeListViewItem;
				}
				else
				{
					ui_lsvChannels.AfterSelectedItem = treeListViewItem;
				}
			}
			else
			{
				ui_lsvChannels.BeforeSelectedItem = treeListViewItem;
				ReverseItem(treeListViewItem.DataContext as ITreeViewItemVM);
			}
			PodcastChannelInfo podcastChannelInfo = treeViewItemVM as PodcastChannelInfo;
			if (podcastChannelInfo != null)
			{
				CheckValidPodcastArgs checkValidPodcastArgs = new CheckValidPodcastArgs(podcastChannelInfo);
				PodCastCommand.Execute(checkValidPodcastArgs);
			}
			if (mainView != null)
			{
				// Delete and Download are enabled only when the tree has rows and at least one
				// item is selected.
				mainView.ui_btnDelChannel.IsEnabled = (mainView.ui_btnDownload.IsEnabled = (ui_lsvChannels.HasItems && SelectedItems.Count > 0));
				CheckIsEnableOfTransferDeviceButton();
			}
			UpdateDisplayStatusInfo();
			mainView.Update_btnTransferDevice();
			// Only episodes go into SelectPostArgs. Selected channel rows are not included, and
			// the command is not run when no episode is selected.
			List<PodcastPostItem> selectedPosts = new List<PodcastPostItem>();
			foreach (object current in SelectedItems)
			{
				PodcastPostItem podcastPostItem = current as PodcastPostItem;
				if (podcastPostItem != null)
				{
					selectedPosts.Add(podcastPostItem);
				}
			}
			if (selectedPosts.Count > 0)
			{
				SelectPostArgs selectPostArgs = new SelectPostArgs();
				selectPostArgs.SelectedPost = selectedPosts;
				PodCastCommand.Execute(selectPostArgs);
			}
		}

		/// <summary>
		/// Runs for a press that reaches the list itself. Any button closes the checkbox gate and
		/// drops the drag anchor. A left press also clears the whole selection and recomputes the
		/// all-selected flag and the host buttons. MouseUp opens the gate again.
		/// </summary>
		private void ui_lsvChannels_MouseDown(object sender, MouseButtonEventArgs e)
		{
			isUseCheckBoxEvent = false;
			_DownedItem = null;
			if (e.ChangedButton == MouseButton.Left)
			{
				if (SelectedItems.Count > 0)
				{
					UnselectAll();
				}
				CheckIsAllSelected();
			}
		}

		/// <summary>
		/// Responds to the control's single-item selection. Without Ctrl every other item is
		/// deselected first, and then ChangeSelectedState toggles the new item by list membership.
		/// With Ctrl an item already in the list is removed, and without Ctrl it has just been
		/// removed, so it is added back.
		/// </summary>
		private void ui_lsvChannels_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
		{
			ITreeViewItemVM treeViewItemVM = ui_lsvChannels.SelectedItem as ITreeViewItemVM;
			if (treeViewItemVM == null)
			{
				return;
			}
			treeViewItemVM.IsSelected = false;
			if (!ui_lsvChannels.IsCtrlKeyPressed)
			{
				List<ITreeViewItemVM> previousItems = new List<ITreeViewItemVM>(SelectedItems);
				foreach (ITreeViewItemVM previousItem in previousItems)
				{
					Deselect(previousItem);
				}
			}
			ChangeSelectedState(treeViewItemVM);
		}

		/// <summary>
		/// Selects the keyboard range between the control's Before and After anchors. Each anchor
		/// may be a view-model item or a TreeListViewItem container, and a container's DataContext
		/// is used in that case. Existing selection is kept, and the top-level walk stops as soon
		/// as SelectRange reports finish.
		/// </summary>
		private void ui_lsvChannels_SelectedItemRangeChanged(object sender, RoutedEventArgs e)
		{
			bool found = false;
			bool finish = false;
			ITreeViewItemVM startItem = ui_lsvChannels.BeforeSelectedItem as ITreeViewItemVM;
			if (startItem == null)
			{
				startItem = (ui_lsvChannels.BeforeSelectedItem as TreeListViewItem).DataContext as ITreeViewItemVM;
			}
			ITreeViewItemVM endItem = ui_lsvChannels.AfterSelectedItem as ITreeViewItemVM;
			if (endItem == null)
			{
				endItem = (ui_lsvChannels.AfterSelectedItem as TreeListViewItem).DataContext as ITreeViewItemVM;
			}
			foreach (ITreeViewItemVM treeViewItemVM in ui_lsvChannels.Items)
			{
				SelectRange(treeViewItemVM, startItem, endItem, ref found, ref finish);
				if (finish)
				{
					break;
				}
			}
		}

		/// <summary>
		/// Called by the control when a mouse drag selection ends, with arg2 as the item reached.
		/// The selection is rebuilt from scratch, and the end item is replaced by the list's last
		/// item when the drag started on a row but ended off the items, or started off the rows.
		/// _DownedItem, if set, is the start. A drag that began off the rows uses the resolved end
		/// as both start and new anchor. The walk is done by SelectRangeByMouse, after which
		/// CheckIsAllSelected refreshes the flag and buttons.
		/// </summary>
		private void ui_lsvChannels_ChangedSelectedItemRangeByMouse(object arg1, object arg2)
		{
			IsDragging = false;
			ui_lsvChannels.Focus();
			isUseCheckBoxEvent = false;
			UnselectAll();
			// Both ends are empty although a row was pressed, so after UnselectAll nothing stays
			// selected and Delete is turned off.
			if (arg1 == null && arg2 == null && _DownedItem != null)
			{
				mainView.ui_btnDelChannel.IsEnabled = false;
				return;
			}
			// The drag started on a row and was released off the items, so the range runs to the
			// last item.
			if (_DownedItem != null && arg2 == null)
			{
				arg2 = ui_lsvChannels.GetLastItem();
			}
			else if (_DownedItem == null && arg2 != null)
			{
				if (!arg2.Equals(ui_lsvChannels.GetLastItem()))
				{
					arg2 = ui_lsvChannels.GetLastItem();
				}
			}
			else if (arg2 == null)
			{
				return;
			}
			ITreeViewItemVM startItem = null;
			ITreeViewItemVM endItem = null;
			if (_DownedItem == null && arg2 != null)
			{
				endItem = arg2 as ITreeViewItemVM;
				if (endItem == null)
				{
					TreeListViewItem treeListViewItem = arg2 as TreeListViewItem;
					if (treeListViewItem != null)
					{
						endItem = treeListViewItem.DataContext as ITreeViewItemVM;
					}
				}
				// The resolved end also becomes both the range start and the stored anchor.
				_DownedItem = startItem = endItem;
			}
			else
			{
				startItem = _DownedItem;
				endItem = arg2 as ITreeViewItemVM;
				if (endItem == null)
				{
					TreeListViewItem treeListViewItem2 = arg2 as TreeListViewItem;
					if (treeListViewItem2 != null)
					{
						endItem = treeListViewItem2.DataContext as ITreeViewItemVM;
					}
				}
			}
			lock (this)
			{
				SelectRangeByMouse(startItem, endItem);
			}
			CheckIsAllSelected();
		}

		/// <summary>
		/// Re-adds the Loaded handler when the control is no longer loaded, since Loaded removes
		/// itself after each run. The next load then wires everything again. The list, collection,
		/// view-model and key handlers added in Loaded are removed here so no handler is added
		/// twice.
		/// </summary>
		private void TreeListSubView_Unloaded(object sender, RoutedEventArgs e)
		{
			if (!IsLoaded)
			{
				Loaded += TreeListSubView_Loaded;
			}
			if (ui_lsvChannels != null)
			{
				ui_lsvChannels.PreviewMouseDown -= ui_lsvChannels_PreviewMouseDown;
				ui_lsvChannels.SelectedItemChanged -= ui_lsvChannels_SelectedItemChanged;
				ui_lsvChannels.MouseDoubleClick -= ui_lsvChannels_MouseDoubleClick;
				ui_lsvChannels.PreviewMouseRightButtonUp -= ui_lsvChannels_PreviewMouseRightButtonUp;
				ui_lsvChannels.MouseDown -= ui_lsvChannels_MouseDown;
				ui_lsvChannels.MouseUp -= ui_lsvChannels_MouseUp;
				ui_lsvChannels.SelectedItemRangeChanged -= ui_lsvChannels_SelectedItemRangeChanged;
				ui_lsvChannels.ChangedSelectedItemRangeByMouse -= ui_lsvChannels_ChangedSelectedItemRangeByMouse;
				ui_lsvChannels.ItemContainerGenerator.StatusChanged -= ItemContainerGenerator_StatusChanged;
				if (_mainVM != null)
				{
					_mainVM.SubViewChangedEvent -= mainVM_SubViewChangedEvent;
				}
			}
			ChannelListVM channelListVM = DataContext as ChannelListVM;
			if (channelListVM != null)
			{
				channelListVM.SearchCompleted -= vm_SearchCompleted;
				channelListVM.ChannelCollection.CollectionChanged -= ChannelCollection_CollectionChanged;
			}
			PreviewKeyDown -= TreeListSubView_PreviewKeyDown;
		}

		/// <summary>
		/// Runs once per load: it removes itself from Loaded, and Unloaded re-adds it. Steps run in
		/// order inside one try, so an exception is logged by its message and skips every later
		/// step. _mainVM is read from mainView.DataContext, so this needs the plugin's MainView to
		/// be a PodcastManagerView.
		/// </summary>
		private void TreeListSubView_Loaded(object sender, RoutedEventArgs e)
		{
			if (IsLoaded)
			{
				Loaded -= TreeListSubView_Loaded;
			}
			try
			{
				// SidebarItem is taken from the main window's plugin tree only while the plugin's
				// tree item is selected there. Otherwise channel_PropertyChanged tries again
				// later.
				if (Podcast.Plugin.IsPluginTreeItemSelected)
				{
					TreeView treeView = Application.Current.MainWindow.FindName("ui_pluginTreeView") as TreeView;
					if (treeView != null && treeView.SelectedItem != null)
					{
						SidebarItem = (treeView.SelectedItem as IPluginTreeItem);
					}
				}
				mainView = (Podcast.Plugin.MainView as PodcastManagerView);

				PreviewKeyDown += TreeListSubView_PreviewKeyDown;

				ui_lsvChannels.PreviewMouseDown += ui_lsvChannels_PreviewMouseDown;
				ui_lsvChannels.SelectedItemChanged += ui_lsvChannels_SelectedItemChanged;
				ui_lsvChannels.MouseDoubleClick += ui_lsvChannels_MouseDoubleClick;
				ui_lsvChannels.PreviewMouseRightButtonUp += ui_lsvChannels_PreviewMouseRightButtonUp;
				ui_lsvChannels.MouseDown += ui_lsvChannels_MouseDown;
				ui_lsvChannels.MouseUp += ui_lsvChannels_MouseUp;
				ui_lsvChannels.SelectedItemRangeChanged += ui_lsvChannels_SelectedItemRangeChanged;
				ui_lsvChannels.ChangedSelectedItemRangeByMouse += ui_lsvChannels_ChangedSelectedItemRangeByMouse;
				ui_lsvChannels.ItemContainerGenerator.StatusChanged += ItemContainerGenerator_StatusChanged;
				ChannelListVM channelListVM = DataContext as ChannelListVM;
				if (channelListVM != null)
				{
					ITreeViewItemVM treeViewItemVM;
					// A selection already held by the view model is carried into SelectedItems so
					// that it survives the view being rebuilt.
					if (channelListVM.SelectedItem != null && (treeViewItemVM = (channelListVM.SelectedItem as ITreeViewItemVM)) != null)
					{
						Select(treeViewItemVM);
					}
					channelListVM.SearchCompleted += vm_SearchCompleted;
					channelListVM.ChannelCollection.CollectionChanged += ChannelCollection_CollectionChanged;
					foreach (PodcastChannelInfo current in channelListVM.ChannelCollection)
					{
						// Removing before adding makes sure each channel has the handler once,
						// however many load cycles this view goes through.
						current.PropertyChanged -= channel_PropertyChanged;
						current.PropertyChanged += channel_PropertyChanged;
					}
				}
				if (mainView != null)
				{
					// Buttons start out matching the carried-over selection: both are disabled
					// when nothing is selected.
					mainView.ui_btnDelChannel.IsEnabled = (mainView.ui_btnDownload.IsEnabled = (SelectedItems.Count > 0));
					if (channelListVM != null && !string.IsNullOrEmpty(channelListVM.SearchText))
					{
						// A non-empty search term in the view model clears the host's search box
						// text.
						mainView.ui_tbSearch.Text = string.Empty;
					}
					CheckIsEnableOfTransferDeviceButton();
				}
				if (Podcast.Plugin.PluginHost.Player.VideoScreenView != null)
				{
					// The same remove-then-add pattern keeps a single visibility handler on the
					// player's video screen.
					Podcast.Plugin.PluginHost.Player.VideoScreenView.IsVisibleChanged -= VideoScreenView_IsVisibleChanged;
					Podcast.Plugin.PluginHost.Player.VideoScreenView.IsVisibleChanged += VideoScreenView_IsVisibleChanged;
				}
				_mainVM = (mainView.DataContext as MainVM);
				if (_mainVM != null)
				{
					_mainVM.SubViewChangedEvent += mainVM_SubViewChangedEvent;
				}
				UpdateDisplayStatusInfo();
			}
			catch (Exception ex)
			{
				Podcast.Plugin.EvvinorLogger.Log(ex.Message);
			}
		}

		/// <summary>
		/// Switching the host to the list layout moves keyboard focus into this tree.
		/// </summary>
		private void mainVM_SubViewChangedEvent(ListViewKind type)
		{
			if (type.Equals(ListViewKind.List))
			{
				ui_lsvChannels.Focus();
			}
		}

		/// <summary>
		/// Reopens the checkbox gate that MouseDown closed, so user clicks on row checkboxes count
		/// again.
		/// </summary>
		private void ui_lsvChannels_MouseUp(object sender, MouseButtonEventArgs e)
		{
			isUseCheckBoxEvent = true;
		}

		/// <summary>
		/// After the containers are generated, with nothing selected and at least one row, the
		/// first row's item is selected once. Only the flag and list change here; the host buttons
		/// and status bar are not refreshed.
		/// </summary>
		private void ItemContainerGenerator_StatusChanged(object sender, EventArgs e)
		{
			if (ui_lsvChannels.ItemContainerGenerator.Status == GeneratorStatus.ContainersGenerated && SelectedItems.Count == 0 && ui_lsvChannels.Items.Count > 0)
			{
				TreeListViewItem treeListViewItem = ui_lsvChannels.ItemContainerGenerator.ContainerFromIndex(0) as TreeListViewItem;
				if (treeListViewItem != null && !this.isFirstItemSelected)
				{
					this.isFirstItemSelected = true;
					ITreeViewItemVM treeViewItemVM = treeListViewItem.DataContext as ITreeViewItemVM;
					Select(treeViewItemVM);
				}
			}
		}
		/// <summary>
		/// Handles keyboard input for the whole view. All four arrow keys are marked handled so the
		/// control's own arrow handling does not run. Up and Down move the selection line. Left and
		/// Right skip to the previous or next track only while the player is not stopped, so they
		/// do nothing otherwise. Return and Space control playback, and every other key passes
		/// through untouched.
		/// </summary>
		private void TreeListSubView_PreviewKeyDown(object sender, KeyEventArgs e)
		{
			if (e.Key == Key.Left || e.Key == Key.Right || e.Key == Key.Up || e.Key == Key.Down)
			{
				e.Handled = true;
			}
			if (e.Key == Key.Up)
			{
				ui_lsvChannels.SelectUpLine();
				return;
			}
			if (e.Key == Key.Down)
			{
				ui_lsvChannels.SelectDownLine();
				return;
			}
			if (e.Key == Key.Left)
			{
				if (Podcast.Plugin.PluginHost.Player.CurrentPlayState != PlayStates.Stopped)
				{
					Podcast.Plugin.PluginHost.Player.PlayPrev();
					return;
				}
			}
			else
			{
				if (e.Key == Key.Right)
				{
					if (Podcast.Plugin.PluginHost.Player.CurrentPlayState != PlayStates.Stopped)
					{
						Podcast.Plugin.PluginHost.Player.PlayNext();
						return;
					}
				}
				else
				{
					if (e.Key == Key.Return)
					{
						TreeListViewItem treeListViewItem = ui_lsvChannels.CurrentSelectedItem as TreeListViewItem;
						if (treeListViewItem != null)
						{
							object item = (treeListViewItem.DataContext == null) ? treeListViewItem.Header : treeListViewItem.DataContext;
							PodcastPostItem podcastPostItem = item as PodcastPostItem;
							// Return plays only a downloaded episode (Default or New status) and
							// only when it is not already playing: either the player's source is a
							// different file or the player is not in the Playing state. Pressing
							// Return on the episode that is now playing does nothing.
							if (podcastPostItem != null && (podcastPostItem.Status == PodcastPostItemStatus.Default || podcastPostItem.Status == PodcastPostItemStatus.New) && (!podcastPostItem.Media.FilePath.Equals(Podcast.Plugin.PluginHost.Player.Source) || Podcast.Plugin.PluginHost.Player.CurrentPlayState != PlayStates.Playing))
							{
								Play();
								return;
							}
						}
					}
					else
					{
						if (e.Key == Key.Space)
						{
							// Space toggles between Playing and Paused. In any other player state
							// the key is left unhandled.
							if (Podcast.Plugin.PluginHost.Player.CurrentPlayState == PlayStates.Playing)
							{
								Podcast.Plugin.PluginHost.Player.Pause();
								return;
							}
							if (Podcast.Plugin.PluginHost.Player.CurrentPlayState == PlayStates.Paused)
							{
								Podcast.Plugin.PluginHost.Player.Play();
								return;
							}
						}
					}
				}
			}
		}
		/// <summary>
		/// When the video screen hides, focus goes back to the list that matches the host's current
		/// page and layout: this tree for all channels in list layout or for search, the thumbnail
		/// view for other layouts, and the episode list for a channel page. The host view is
		/// collapsed while video is visible and shown again otherwise, and that last step needs
		/// mainView to be set.
		/// </summary>
		private void VideoScreenView_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			if (!Podcast.Plugin.PluginHost.Player.VideoScreenView.IsVisible && mainView != null)
			{
				MainVM mainVM = mainView.DataContext as MainVM;
				if (mainVM != null)
				{
					if (mainVM.CurrentPageType == PageType.AllChannel)
					{
						if (mainVM.ChannelList.CurrentListViewStatus == ListViewKind.List)
						{
							mainView.MainListView.TreeListSubView.ui_lsvChannels.Focus();
						}
						else
						{
							ThumbnailSubView thumbnailSubView = VisualTreeSearch.GetDescendantByType(mainView.MainListView, typeof(ThumbnailSubView)) as ThumbnailSubView;
							if (thumbnailSubView != null)
							{
								thumbnailSubView.ui_lsvChannels.Focus();
							}
						}
					}
					else
					{
						if (mainVM.CurrentPageType == PageType.Channel)
						{
							mainView.EpisodeView.ui_lsvPost.Focus();
						}
						else
						{
							if (mainVM.CurrentPageType == PageType.Search)
							{
								mainView.MainListView.TreeListSubView.ui_lsvChannels.Focus();
							}
						}
					}
				}
			}
			if (Podcast.Plugin.PluginHost.Player.VideoScreenView.IsVisible)
			{
				mainView.Visibility = Visibility.Collapsed;
				return;
			}
			mainView.Visibility = Visibility.Visible;
		}
		/// <summary>
		/// Reacts to property changes on any channel in the collection and keeps the sidebar entry
		/// and status texts current. Update and download activity switch the sidebar animation.
		/// When activity stops, the sidebar count becomes the sum of UnreadCount over the displayed
		/// channels, with a sum of zero or less shown as 0. Unread and not-downloaded changes
		/// refresh the status line of whichever view is showing, and a channel's own IsSelected
		/// change updates the all-selected flag.
		/// </summary>
		internal void channel_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (SidebarItem == null && Podcast.Plugin.IsPluginTreeItemSelected)
			{
				TreeView treeView = Application.Current.MainWindow.FindName("ui_pluginTreeView") as TreeView;
				if (treeView != null && treeView.SelectedItem != null)
				{
					SidebarItem = (treeView.SelectedItem as IPluginTreeItem);
				}
			}
			// Only update activity is scanned on this path. isDownloading keeps its false start
			// value, so the cancel button is set hidden.
			if (e.PropertyName == "InUpdateProcess")
			{
				bool isUpdating = false;
				bool isDownloading = false;
				foreach (PodcastChannelInfo podcastChannelInfo in ui_lsvChannels.Items)
				{
					if (podcastChannelInfo.InUpdateProcess)
					{
						isUpdating = true;
						break;
					}
				}
				if (isUpdating || isDownloading)
				{
					if (SidebarItem != null)
					{
						SidebarItem.IsUsedUpdateAnimation = true;
					}
				}
				else
				{
					if (SidebarItem != null)
					{
						SidebarItem.IsUsedUpdateAnimation = false;
					}
					int num = 0;
					foreach (PodcastChannelInfo podcastChannelInfo2 in ui_lsvChannels.Items)
					{
						num += podcastChannelInfo2.UnreadCount;
					}
					if (SidebarItem != null)
					{
						SidebarItem.UpdateItemCount = ((num > 0) ? num : 0);
					}
				}
				if (SidebarItem != null)
				{
					SidebarItem.IsVisiblityOfCancelButton = isDownloading;
				}
				return;
			}
			// The mirror of the update branch for downloads. When no channel is downloading, the
			// host also rechecks its devices.
			if (e.PropertyName == "IsDownloading")
			{
				bool isUpdating = false;
				bool isDownloading = false;
				foreach (PodcastChannelInfo podcastChannelInfo in ui_lsvChannels.Items)
				{
					if (podcastChannelInfo.IsDownloading)
					{
						isDownloading = true;
						break;
					}
				}
				if (isUpdating || isDownloading)
				{
					if (SidebarItem != null)
					{
						SidebarItem.IsUsedUpdateAnimation = true;
					}
				}
				else
				{
					if (SidebarItem != null)
					{
						SidebarItem.IsUsedUpdateAnimation = false;
					}
					int num2 = 0;
					foreach (PodcastChannelInfo podcastChannelInfo2 in ui_lsvChannels.Items)
					{
						num2 += podcastChannelInfo2.UnreadCount;
					}
					if (SidebarItem != null)
					{
						SidebarItem.UpdateItemCount = ((num2 > 0) ? num2 : 0);
					}
					if (mainView != null)
					{
						mainView.CheckDevice();
					}
				}
				if (SidebarItem != null)
				{
					SidebarItem.IsVisiblityOfCancelButton = isDownloading;
				}
				return;
			}
			else
			{
				// After recounting and refreshing the visible status line, the channel's URL is
				// sent to the service plugin named by the string. sender must be a
				// PodcastChannelInfo for this to work.
				if (e.PropertyName == "UnreadCount")
				{
					int num3 = 0;
					foreach (PodcastChannelInfo podcastChannelInfo3 in ui_lsvChannels.Items)
					{
						num3 += podcastChannelInfo3.UnreadCount;
					}
					if (SidebarItem != null)
					{
						SidebarItem.UpdateItemCount = ((num3 > 0) ? num3 : 0);
					}
					if (mainView != null)
					{
						MainVM mainVM = mainView.DataContext as MainVM;
						if (mainVM != null)
						{
							if (mainVM.CurrentPageType == PageType.AllChannel)
							{
								if (mainVM.ChannelList.CurrentListViewType == ListViewKind.List)
								{
									UpdateDisplayStatusInfo();
								}
								else
								{
									ThumbnailSubView thumbnailSubView = VisualTreeSearch.GetDescendantByType(mainView.MainListView, typeof(ThumbnailSubView)) as ThumbnailSubView;
									if (thumbnailSubView != null)
									{
										thumbnailSubView.UpdateDisplayStatusInfo();
									}
								}
							}
							else
							{
								if (mainVM.CurrentPageType == PageType.Channel)
								{
									mainView.EpisodeView.UpdateDisplayStatusInfo();
								}
							}
						}
					}
					PodcastChannelInfo podcastChannelInfo4 = sender as PodcastChannelInfo;
					Podcast.Plugin.PluginHost.SendPluginMessage(PluginCategoryEnum.Service, "Evvinor.Plugin.PodcastService.PodcastService", podcastChannelInfo4.ChannelURL);
					return;
				}
				if (e.PropertyName == "IsSelected")
				{
					PodcastChannelInfo podcastChannelInfo5 = sender as PodcastChannelInfo;
					if (podcastChannelInfo5 != null)
					{
						// A deselected channel rules out "all selected" at once without a full
						// scan. A selected one needs the full CheckIsAllSelected pass.
						if (!podcastChannelInfo5.IsSelected)
						{
							IsAllSelected = false;
							return;
						}
						CheckIsAllSelected();
						return;
					}
				}
				else
				{
					// Recounts the sidebar total from UnreadCount, as the UnreadCount branch does,
					// and refreshes the visible status line without notifying the service.
					if (e.PropertyName == "NotDownloadCount")
					{
						int num4 = 0;
						foreach (PodcastChannelInfo podcastChannelInfo6 in ui_lsvChannels.Items)
						{
							num4 += podcastChannelInfo6.UnreadCount;
						}
						if (SidebarItem != null)
						{
							SidebarItem.UpdateItemCount = ((num4 > 0) ? num4 : 0);
						}
						if (mainView != null)
						{
							MainVM mainVM2 = mainView.DataContext as MainVM;
							if (mainVM2 != null)
							{
								if (mainVM2.CurrentPageType == PageType.AllChannel)
								{
									if (mainVM2.ChannelList.CurrentListViewType == ListViewKind.List)
									{
										UpdateDisplayStatusInfo();
										return;
									}
									ThumbnailSubView thumbnailSubView2 = VisualTreeSearch.GetDescendantByType(mainView.MainListView, typeof(ThumbnailSubView)) as ThumbnailSubView;
									if (thumbnailSubView2 != null)
									{
										thumbnailSubView2.UpdateDisplayStatusInfo();
										return;
									}
								}
								else
								{
									if (mainVM2.CurrentPageType == PageType.Channel)
									{
										mainView.EpisodeView.UpdateDisplayStatusInfo();
									}
								}
							}
						}
					}
				}
			}
		}
		/// <summary>
		/// Keeps per-channel PropertyChanged subscriptions in step with the collection. Removed
		/// channels are unsubscribed and added ones subscribed. Other actions, such as Replace,
		/// Move and Reset, change no subscriptions. An empty collection also disables Delete and
		/// Download on the host.
		/// </summary>
		internal void ChannelCollection_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			ChannelListVM channelListVM = DataContext as ChannelListVM;
			if (channelListVM != null && channelListVM.ChannelCollection.Count <= 0 && mainView != null)
			{
				mainView.ui_btnDelChannel.IsEnabled = (mainView.ui_btnDownload.IsEnabled = false);
			}
			if (e.Action == NotifyCollectionChangedAction.Remove)
			{
				foreach (object oldItem in e.OldItems)
				{
					PodcastChannelInfo podcastChannelInfo = oldItem as PodcastChannelInfo;
					if (podcastChannelInfo != null)
					{
						podcastChannelInfo.PropertyChanged -= channel_PropertyChanged;
					}
				}
			}
			else if (e.Action == NotifyCollectionChangedAction.Add)
			{
				foreach (object newItem in e.NewItems)
				{
					PodcastChannelInfo podcastChannelInfo2 = newItem as PodcastChannelInfo;
					if (podcastChannelInfo2 != null)
					{
						podcastChannelInfo2.PropertyChanged += channel_PropertyChanged;
					}
				}
			}
		}

		private void vm_SearchCompleted(object sender, EventArgs e)
		{
			ChannelListVM channelListVM = this.DataContext as ChannelListVM;
			if (channelListVM == null)
			{
				return;
			}
		}

		/// <summary>
		/// A double-click acts only when it lands on a row and the control's current item holds an
		/// episode. The action uses that current item, not the row under the pointer. A playable
		/// episode (Default or New) is played and a NotDownloaded one is queued alone for download.
		/// Other statuses, such as Downloading, do nothing.
		/// </summary>
		private void ui_lsvChannels_MouseDoubleClick(object sender, MouseButtonEventArgs e)
		{
			TreeListViewItem treeListViewItem = VisualTreeSearch.FindParentControlOfType(e.OriginalSource, typeof(TreeListViewItem)) as TreeListViewItem;
			if (treeListViewItem == null)
			{
				return;
			}
			if (ui_lsvChannels.CurrentSelectedItem == null)
			{
				return;
			}
			TreeListViewItem treeListViewItem2 = ui_lsvChannels.CurrentSelectedItem as TreeListViewItem;
			if (treeListViewItem2 == null)
			{
				return;
			}
			PodcastPostItem podcastPostItem = treeListViewItem2.DataContext as PodcastPostItem;
			if (podcastPostItem == null)
			{
				return;
			}
			if (podcastPostItem.Status == PodcastPostItemStatus.Default || podcastPostItem.Status == PodcastPostItemStatus.New)
			{
				Play();
				return;
			}
			if (podcastPostItem.Status == PodcastPostItemStatus.NotDownloaded)
			{
				IList list = new List<PodcastPostItem>();
				list.Add(podcastPostItem);
				if (list.Count > 0)
				{
					DownloadArgs downloadArgs = new DownloadArgs(list);
					this.PodCastCommand.Execute(downloadArgs);
				}
			}
		}

		/// <summary>
		/// Runs before the control handles a press. The selection is passed to the drag helper,
		/// which checks the pointer against draggable controls and selected rows. A press on a row
		/// that is already selected detaches the range-selection handler and marks a drag, so
		/// moving the pointer drags the selection instead of drawing a new range. Any other press
		/// re-attaches the handler, removing it first so it is never attached twice.
		/// </summary>
		private void ui_lsvChannels_PreviewMouseDown(object sender, MouseButtonEventArgs e)
		{
			List<object> list = new List<object>();
			foreach (object current in this.SelectedItems)
			{
				// Items that are not episodes are added as the result of a PodcastChannelInfo
				// cast, so an item of another type becomes a null entry.
				PodcastPostItem podcastPostItem = current as PodcastPostItem;
				if (podcastPostItem != null)
				{
					list.Add(podcastPostItem);
				}
				else
				{
					PodcastChannelInfo podcastChannelInfo = current as PodcastChannelInfo;
					list.Add(podcastChannelInfo);
				}
			}
			if (e.OriginalSource != null)
			{
				PodcastDragDropHelper.CheckIsOnDraggableControl(e.OriginalSource as FrameworkElement);
				PodcastDragDropHelper.CheckPointIsInSelectedItems(e.OriginalSource as FrameworkElement, list);
			}
			TreeListViewItem treeListViewItem = VisualTreeSearch.FindParentControlOfType(e.OriginalSource, typeof(TreeListViewItem)) as TreeListViewItem;
			if (treeListViewItem != null)
			{
				this._DownedItem = (treeListViewItem.DataContext as ITreeViewItemVM);
				if (this.SelectedItems.Contains(this._DownedItem))
				{
					this.ui_lsvChannels.ChangedSelectedItemRangeByMouse -= new Action<object, object>(this.ui_lsvChannels_ChangedSelectedItemRangeByMouse);
					this.IsDragging = true;
					this.ui_lsvChannels.IsMouseSelectDragStop = true;
					return;
				}
				this.ui_lsvChannels.ChangedSelectedItemRangeByMouse -= new Action<object, object>(this.ui_lsvChannels_ChangedSelectedItemRangeByMouse);
				this.ui_lsvChannels.ChangedSelectedItemRangeByMouse += new Action<object, object>(this.ui_lsvChannels_ChangedSelectedItemRangeByMouse);
				this.IsDragging = false;
				this.ui_lsvChannels.IsMouseSelectDragStop = false;
				return;
			}
			else
			{
				this.ui_lsvChannels.ChangedSelectedItemRangeByMouse -= new Action<object, object>(this.ui_lsvChannels_ChangedSelectedItemRangeByMouse);
				this.ui_lsvChannels.ChangedSelectedItemRangeByMouse += new Action<object, object>(this.ui_lsvChannels_ChangedSelectedItemRangeByMouse);
				this.IsDragging = false;
				this.ui_lsvChannels.IsMouseSelectDragStop = false;
			}
		}
		/// <summary>
		/// Shows the information dialog for the row that holds the clicked button. A channel shows
		/// its title, link and description with the URL panel visible. An episode shows its channel
		/// title and its own title and description with the episode panel visible instead.
		/// </summary>
		private void ui_btnInfo_Click(object sender, RoutedEventArgs e)
		{
			Button button = sender as Button;
			TreeListViewItem treeListViewItem = VisualTreeSearch.FindParentControlOfType(button, typeof(TreeListViewItem)) as TreeListViewItem;
			if (treeListViewItem == null)
			{
				return;
			}
			PodcastChannelInfo podcastChannelInfo = treeListViewItem.DataContext as PodcastChannelInfo;
			if (podcastChannelInfo != null)
			{
				InfoDlg infoDlg = new InfoDlg();
				infoDlg.ui_spURL.Visibility = Visibility.Visible;
				infoDlg.ui_spEpisode.Visibility = Visibility.Collapsed;
				infoDlg.ui_tblkTitle.Text = podcastChannelInfo.Title;
				infoDlg.ui_tblkURL.Text = podcastChannelInfo.Link;
				infoDlg.Desc = podcastChannelInfo.Description;
				EvvinorPopupFrame.Show(Application.Current.MainWindow, infoDlg, Res.MNU_Information, true);
				return;
			}
			PodcastPostItem podcastPostItem = treeListViewItem.DataContext as PodcastPostItem;
			if (podcastPostItem == null)
			{
				return;
			}
			InfoDlg infoDlg2 = new InfoDlg();
			infoDlg2.ui_spURL.Visibility = Visibility.Collapsed;
			infoDlg2.ui_spEpisode.Visibility = Visibility.Visible;
			infoDlg2.ui_tblkTitle.Text = podcastPostItem.ChannelTitle;
			infoDlg2.ui_tblkEpisode.Text = podcastPostItem.Title;
			infoDlg2.Desc = podcastPostItem.Description;
			EvvinorPopupFrame.Show(Application.Current.MainWindow, infoDlg2, Res.MNU_Information, true);
		}

		/// <summary>
		/// The same handler serves both subscription buttons in a row. The button named
		/// "ui_btnSubscription" subscribes the row's item, and any other name cancels the
		/// subscription.
		/// </summary>
		private void ui_btnSubscription_Click(object sender, RoutedEventArgs e)
		{
			Button button = sender as Button;
			if (button == null)
			{
				return;
			}
			TreeListViewItem treeListViewItem = VisualTreeSearch.FindParentControlOfType(button, typeof(TreeListViewItem)) as TreeListViewItem;
			if (treeListViewItem == null)
			{
				return;
			}
			LibraryAreaItem libraryAreaItem = treeListViewItem.DataContext as LibraryAreaItem;
			if (libraryAreaItem == null)
			{
				return;
			}
			IList list = new List<LibraryAreaItem>();
			list.Add(libraryAreaItem);
			if (button.Name.Equals("ui_btnSubscription"))
			{
				SubscriptionArgs subscriptionArgs = new SubscriptionArgs(list);
				this.PodCastCommand.Execute(subscriptionArgs);
				return;
			}
			CancelSubscriptionArgs cancelSubscriptionArgs = new CancelSubscriptionArgs(list);
			this.PodCastCommand.Execute(cancelSubscriptionArgs);
		}

		/// <summary>
		/// Serves the per-episode download and cancel buttons, chosen by button name. Download
		/// queues the episode only if it is NotDownloaded. Cancel sends it only while it is
		/// Downloading or DownloadStandby. A button with any other name does nothing. ImageButton
		/// is assigned to a Button variable, so the same code handles both kinds.
		/// </summary>
		private void ui_btnEpisodeDownload_Click(object sender, RoutedEventArgs e)
		{
			Button button = sender as Button;
			if (button == null)
			{
				button = (sender as ImageButton);
			}
			if (button == null)
			{
				return;
			}
			TreeListViewItem treeListViewItem = VisualTreeSearch.FindParentControlOfType(button, typeof(TreeListViewItem)) as TreeListViewItem;
			if (treeListViewItem == null)
			{
				return;
			}
			PodcastPostItem podcastPostItem = treeListViewItem.DataContext as PodcastPostItem;
			if (podcastPostItem == null)
			{
				return;
			}
			IList list = new List<PodcastPostItem>();
			if (button.Name.Equals("ui_btnEpisodeDownload"))
			{
				if (podcastPostItem.Status == PodcastPostItemStatus.NotDownloaded)
				{
					list.Add(podcastPostItem);
				}
				if (list.Count > 0)
				{
					DownloadArgs downloadArgs = new DownloadArgs(list);
					this.PodCastCommand.Execute(downloadArgs);
				}
			}
			else
			{
				if (button.Name.Equals("ui_btnEpisodeDownloadCancel"))
				{
					if (podcastPostItem.Status == PodcastPostItemStatus.Downloading || podcastPostItem.Status == PodcastPostItemStatus.DownloadStandby)
					{
						list.Add(podcastPostItem);
						if (list.Count > 0)
						{
							CancelDownloadArgs cancelDownloadArgs = new CancelDownloadArgs(list);
							this.PodCastCommand.Execute(cancelDownloadArgs);
						}
					}
				}
			}
		}

		/// <summary>
		/// Channel-level download or cancel for the row's channel. Download queues every
		/// NotDownloaded episode: a channel with five episodes, two of them NotDownloaded, sends
		/// DownloadArgs holding those two. Cancel collects the Downloading and DownloadStandby
		/// episodes, deselects each, and sends them. No command is run when nothing matches.
		/// </summary>
		private void ui_btnPodcastDownload_Click(object sender, RoutedEventArgs e)
		{
			Button button = sender as Button;
			if (button == null)
			{
				return;
			}
			TreeListViewItem treeListViewItem = VisualTreeSearch.FindParentControlOfType(button, typeof(TreeListViewItem)) as TreeListViewItem;
			if (treeListViewItem == null)
			{
				return;
			}
			PodcastChannelInfo podcastChannelInfo = treeListViewItem.DataContext as PodcastChannelInfo;
			if (podcastChannelInfo == null)
			{
				return;
			}
			IList list = new List<PodcastPostItem>();
			if (button.Name.Equals("ui_btnPodcastDownload"))
			{
				foreach (PodcastPostItem current in podcastChannelInfo.ChannelItemCollection)
				{
					if (current.Status == PodcastPostItemStatus.NotDownloaded)
					{
						list.Add(current);
					}
				}
				if (list.Count > 0)
				{
					DownloadArgs downloadArgs = new DownloadArgs(list);
					this.PodCastCommand.Execute(downloadArgs);
				}
			}
			else
			{
				if (button.Name.Equals("ui_btnPodcastDownloadCancel"))
				{
					foreach (PodcastPostItem current2 in podcastChannelInfo.ChannelItemCollection)
					{
						if (current2.Status == PodcastPostItemStatus.Downloading || current2.Status == PodcastPostItemStatus.DownloadStandby)
						{
							list.Add(current2);
							this.Deselect(current2);
						}
					}
					if (list.Count > 0)
					{
						CancelDownloadArgs cancelDownloadArgs = new CancelDownloadArgs(list);
						this.PodCastCommand.Execute(cancelDownloadArgs);
					}
				}
			}
		}

		/// <summary>
		/// The header check box selects or clears everything. The checkbox gate is closed first so
		/// that row checkboxes changed by the bulk operation are not applied a second time. An
		/// unchecked or indeterminate state clears the selection. The status bar is then refreshed
		/// and focus returned to the tree.
		/// </summary>
		private void ListViewHeader_AllCheck_Click(object sender, RoutedEventArgs e)
		{
			this.isUseCheckBoxEvent = false;
			CheckBox checkBox = sender as CheckBox;
			if (checkBox != null)
			{
				if (checkBox.IsChecked.GetValueOrDefault() && checkBox.IsChecked.HasValue)
				{
					this.SelectedAllViewSetting();
				}
				else
				{
					this.UnSelectedViewSetting();
				}
			}
			this.UpdateDisplayStatusInfo();
			if (!this.ui_lsvChannels.IsFocused)
			{
				this.ui_lsvChannels.Focus();
			}
		}

		private void TreeListViewItem_CheckBox_Click(object sender, RoutedEventArgs e)
		{
			if (!this.ui_lsvChannels.IsFocused)
			{
				this.ui_lsvChannels.Focus();
			}
			this.mainView.Update_btnTransferDevice();
			this.CheckIsEnableOfTransferDeviceButton();
		}
		/// <summary>
		/// A row checkbox being checked by the user selects that row's item and recomputes the
		/// all-selected flag. While the gate is closed, checkbox changes made by code are ignored.
		/// </summary>
		private void TreeListViewItem_CheckBox_Checked(object sender, RoutedEventArgs e)
		{
			if (!this.isUseCheckBoxEvent)
			{
				return;
			}
			CheckBox checkBox = sender as CheckBox;
			if (checkBox == null)
			{
				return;
			}
			ITreeViewItemVM treeViewItemVM = checkBox.DataContext as ITreeViewItemVM;
			if (treeViewItemVM != null)
			{
				this.Select(treeViewItemVM);
			}
			this.CheckIsAllSelected();
		}
		/// <summary>
		/// Clears IsAllSelected before recomputing, so the flag drops at once even if the scan
		/// below is cut short.
		/// </summary>
		private void TreeListViewItem_CheckBox_Unchecked(object sender, RoutedEventArgs e)
		{
			if (!this.isUseCheckBoxEvent)
			{
				return;
			}
			CheckBox checkBox = sender as CheckBox;
			if (checkBox == null)
			{
				return;
			}
			ITreeViewItemVM treeViewItemVM = checkBox.DataContext as ITreeViewItemVM;
			if (treeViewItemVM != null)
			{
				this.Deselect(treeViewItemVM);
			}
			if (this.IsAllSelected)
			{
				this.IsAllSelected = false;
			}
			this.CheckIsAllSelected();
		}
		/// <summary>
		/// Expander unchecked on a channel row. The episodes are scanned for whether any and
		/// whether all are selected, and the scan stops early once both a selected and an
		/// unselected episode have been seen. If some episode is selected and the channel row is
		/// not, the channel is selected and its IsClickedByUser is set to the all-selected result.
		/// Example: three episodes with two selected gives true for any and false for all, so the
		/// channel is selected with IsClickedByUser false. Exceptions are swallowed.
		/// </summary>
		private void TreeListViewExpander_Unchecked(object sender, RoutedEventArgs e)
		{
			try
			{
				TreeListViewItem treeListViewItem = VisualTreeSearch.FindParentControlOfType(sender, typeof(TreeListViewItem)) as TreeListViewItem;
				if (treeListViewItem != null)
				{
					PodcastChannelInfo podcastChannelInfo = treeListViewItem.DataContext as PodcastChannelInfo;
					if (podcastChannelInfo != null)
					{
						bool flag = false;
						bool flag2 = true;
						foreach (PodcastPostItem podcastPostItem in podcastChannelInfo.ChannelItemCollection)
						{
							if (podcastPostItem.IsSelected)
							{
								flag = true;
							}
							if (!podcastPostItem.IsSelected)
							{
								flag2 = false;
							}
							if (flag && !flag2)
							{
								break;
							}
						}
						if (!podcastChannelInfo.IsSelected && flag)
						{
							treeListViewItem.IsClickedByUser = flag2;
							this.Select(podcastChannelInfo);
						}
					}
				}
				this.CheckIsAllSelected();
			}
			catch
			{
			}
		}
		/// <summary>
		/// Expander checked on a channel row: its IsClickedByUser is reset and its own row is
		/// removed from the selection, while its episodes keep their state. Exceptions, including
		/// one from a row without an ITreeViewItemVM DataContext, are swallowed.
		/// </summary>
		private void TreeListViewExpander_Checked(object sender, RoutedEventArgs e)
		{
			try
			{
				TreeListViewItem treeListViewItem = VisualTreeSearch.FindParentControlOfType(sender, typeof(TreeListViewItem)) as TreeListViewItem;
				if (treeListViewItem != null)
				{
					treeListViewItem.IsClickedByUser = false;
					this.Deselect(treeListViewItem.DataContext as ITreeViewItemVM);
				}
				this.CheckIsAllSelected();
			}
			catch
			{
			}
		}
		private void TreeListViewExpander_Click(object sender, RoutedEventArgs e)
		{
		}

		/// <summary>
		/// Derives the code that ListView_ContextMenu_Opened branches on from the mix of selected
		/// items. With episodes selected it is 6 or 7 for one episode (playable or not), 10 or 9
		/// for several (any playable or none), and 8 when several episodes are mixed with channels.
		/// With channels only it is 2 for one and 4 for several, and it is 0 for an empty
		/// selection.
		/// </summary>
		private int GetTypeOfContextMenuType()
		{
			int menuType = 0;
			List<PodcastPostItem> postItems = new List<PodcastPostItem>();
			List<PodcastChannelInfo> channels = new List<PodcastChannelInfo>();
			foreach (object current in this.SelectedItems)
			{
				PodcastPostItem podcastPostItem = current as PodcastPostItem;
				if (podcastPostItem != null)
				{
					postItems.Add(podcastPostItem);
				}
				else
				{
					PodcastChannelInfo podcastChannelInfo = current as PodcastChannelInfo;
					channels.Add(podcastChannelInfo);
				}
			}
			if (postItems.Count > 0)
			{
				menuType = 3;
				if (postItems.Count == 1)
				{
					if (postItems[0].Status == PodcastPostItemStatus.Default || postItems[0].Status == PodcastPostItemStatus.New)
					{
						menuType = 6;
					}
					else
					{
						menuType = 7;
					}
				}
				if (postItems.Count > 1)
				{
					// Each episode that is not playable sets 9 until a playable one sets 10 and
					// stops the loop. For example, a non-playable then a New episode gives 9 and
					// then 10.
					foreach (PodcastPostItem podcastPostItem2 in postItems)
					{
						if (podcastPostItem2.Status == PodcastPostItemStatus.Default || podcastPostItem2.Status == PodcastPostItemStatus.New)
						{
							menuType = 10;
							break;
						}
						menuType = 9;
					}
				}
				// Channels together with several episodes always give 8. With a single episode the
				// playable check is redone and gives 6 or 7, as above.
				if (channels.Count > 0)
				{
					if (postItems.Count > 1)
					{
						menuType = 8;
					}
					else
					{
						foreach (PodcastPostItem podcastPostItem3 in postItems)
						{
							if (podcastPostItem3.Status == PodcastPostItemStatus.Default || podcastPostItem3.Status == PodcastPostItemStatus.New)
							{
								menuType = 6;
								break;
							}
							menuType = 7;
						}
					}
				}
			}
			else if (channels.Count > 0)
			{
				menuType = 4;
				if (channels.Count == 1)
				{
					menuType = 2;
				}
			}
			return menuType;
		}

		/// <summary>
		/// Shapes the list context menu just before it shows. It starts from the selection code and
		/// forces 0 when the control has no current item. Each item is reset to visible and
		/// enabled, then hidden, disabled or renamed according to the code. Items are matched by
		/// localized header text, and some branches rewrite the header to its partner text, so each
		/// such pair is tested in both spellings to match on the next opening.
		/// </summary>
		private void ListView_ContextMenu_Opened(object sender, RoutedEventArgs e)
		{
			int menuType = this.GetTypeOfContextMenuType();
			if (this.ui_lsvChannels.CurrentSelectedItem == null)
			{
				menuType = 0;
			}
			ContextMenu contextMenu = sender as ContextMenu;
			if (contextMenu == null)
			{
				return;
			}
			PodcastPostItem selectedPost = null;
			PodcastChannelInfo selectedChannel = null;
			// selectedPost and selectedChannel end up as the last episode and the last channel in
			// the selection. An entry of any other type returns before the menu is changed.
			foreach (object current in this.SelectedItems)
			{
				if (current is PodcastPostItem)
				{
					selectedPost = current as PodcastPostItem;
				}
				else
				{
					selectedChannel = current as PodcastChannelInfo;
					if (selectedChannel == null)
					{
						return;
					}
				}
			}
			for (int i = 0; i < contextMenu.Items.Count; i++)
			{
				MenuItem menuItem = contextMenu.Items[i] as MenuItem;
				Separator separator = contextMenu.Items[i] as Separator;
				// Every non-MenuItem entry is treated as a Separator with a Tag. Tagged separators
				// are visible by default, and each known tag then hides for particular selection
				// codes.
				if (menuItem == null)
				{
					string tag = separator.Tag.ToString();
					if (tag == "postitemsSeparator")
					{
						separator.Visibility = (menuType == 0 || menuType == 8) ? Visibility.Collapsed : Visibility.Visible;
					}
					else
					{
						separator.Visibility = Visibility.Visible;
					}
					if (tag == "TransferpostitemsSeparator")
					{
						separator.Visibility = (menuType == 7 || menuType == 9 || menuType == 0) ? Visibility.Collapsed : Visibility.Visible;
					}
					if (tag == "SubscriptionSeparator")
					{
						separator.Visibility = (menuType == 9 || menuType == 0) ? Visibility.Collapsed : Visibility.Visible;
					}
					if (tag == "ChannelSeparator")
					{
						separator.Visibility = (menuType == 2 || menuType == 4 || menuType == 10 || menuType == 0 || menuType == 8) ? Visibility.Collapsed : Visibility.Visible;
					}
					continue;
				}
				menuItem.Visibility = Visibility.Visible;
				menuItem.IsEnabled = true;
				string header = menuItem.Header.ToString();
				// Paste is enabled only while the clipboard holds data in the podcast clipboard
				// format.
				if (header.Equals(Res.MNU_Paste) && Clipboard.GetData("Evvinor.Podcast") == null)
				{
					menuItem.IsEnabled = false;
				}
				// One channel: the update and download-all headers follow the channel's state
				// (Updating or Downloading picks the cancel wording), and the subscription header
				// follows SubscriptChannel. Download-all is enabled only while NotDownloadCount is
				// non-zero, the transfer item gets a device submenu, and episode-only entries are
				// hidden.
				if (menuType == 2)
				{
					if (Res.MNU_PodcastUpdate == header)
					{
						menuItem.Header = (selectedChannel.ChannelState == ChannelStatus.Updating) ? Res.MNU_PodcastUpdateCancle : Res.MNU_PodcastUpdate;
					}
					else if (Res.MNU_PodcastSubscription == header || Res.MNU_CnacelSubscriber == header)
					{
						menuItem.Header = selectedChannel.SubscriptChannel ? Res.MNU_CnacelSubscriber : Res.MNU_PodcastSubscription;
					}
					else if (Res.MNU_AllDownload == header || Res.MNU_CnacelGetAll == header)
					{
						menuItem.Header = (selectedChannel.ChannelState == ChannelStatus.Downloading) ? Res.MNU_CnacelGetAll : Res.MNU_AllDownload;
						menuItem.IsEnabled = selectedChannel.NotDownloadCount != 0;
					}
					else if (Res.MNU_TransferDevice == header)
					{
						menuItem.Visibility = Visibility.Visible;
						menuItem.IsEnabled = true;
						this.MakeMenuItemByTransferDevice(menuItem);
					}
					else if (Res.MNU_PlayBack == header || Res.MNU_Pause == header || Res.MNU_DownloadPodcast == header || Res.MNU_CancleGetAll == header)
					{
						menuItem.Visibility = Visibility.Collapsed;
					}
				}
				else if (menuType == 4)
				{
					if (Res.MNU_PlayBack == header || Res.MNU_Pause == header || Res.MNU_DownloadPodcast == header || Res.MNU_CancleGetAll == header || Res.MNU_RippingInfo == header || Res.MNU_Description == header || Res.MNU_WindowsExplorer == header || Res.MNU_PodcastCopyURL == header)
					{
						menuItem.Visibility = Visibility.Collapsed;
					}
				}
				else if (menuType == 6)
				{
					if (Res.MNU_PlayBack == header || Res.MNU_Pause == header)
					{
						menuItem.Visibility = Visibility.Visible;
						menuItem.Header = (selectedPost.PlayStatus == PostPlayStatus.Play) ? Res.MNU_Pause : Res.MNU_PlayBack;
					}
					else if (Res.MNU_TransferDevice == header)
					{
						menuItem.Visibility = Visibility.Visible;
						menuItem.IsEnabled = true;
						this.MakeMenuItemByTransferDevice(menuItem);
					}
					else if (Res.MNU_DownloadPodcast == header || Res.MNU_CancleGetAll == header || Res.MNU_AllDownload == header)
					{
						menuItem.Visibility = Visibility.Collapsed;
					}
					else if (Res.MNU_PodcastSubscription == header || Res.MNU_CnacelSubscriber == header)
					{
						this.SetSubscriptionHeader(menuItem);
					}
				}
				else if (menuType == 7)
				{
					if (Res.MNU_DownloadPodcast == header || Res.MNU_CancleGetAll == header)
					{
						menuItem.IsEnabled = true;
						menuItem.Visibility = Visibility.Visible;
						foreach (object current2 in this.SelectedItems)
						{
							PodcastPostItem podcastPostItem = current2 as PodcastPostItem;
							if (podcastPostItem != null)
							{
								if (podcastPostItem.Status == PodcastPostItemStatus.NotDownloaded)
								{
									menuItem.Header = Res.MNU_DownloadPodcast;
									menuItem.IsEnabled = true;
									break;
								}
								if (podcastPostItem.Status == PodcastPostItemStatus.Downloading || podcastPostItem.Status == PodcastPostItemStatus.DownloadStandby)
								{
									menuItem.Header = Res.MNU_CancleGetAll;
								}
								else if (podcastPostItem.Status == PodcastPostItemStatus.Default || podcastPostItem.Status == PodcastPostItemStatus.New)
								{
									menuItem.IsEnabled = false;
								}
							}
						}
					}
					else if (Res.MNU_CopyPodcast == header)
					{
						menuItem.IsEnabled = false;
					}
					else if (Res.MNU_CnacelSubscriber == header || Res.MNU_PodcastSubscription == header)
					{
						menuItem.Header = Res.MNU_CnacelSubscriber;
					}
					else if (Res.MNU_PlayBack == header || Res.MNU_Pause == header || Res.MNU_RippingInfo == header || Res.MNU_WindowsExplorer == header || Res.MNU_AllDownload == header || Res.MNU_TransferDevice == header)
					{
						menuItem.Visibility = Visibility.Collapsed;
					}
				}
				else if (menuType == 8)
				{
					if (Res.MNU_PodcastSubscription == header || Res.MNU_CnacelSubscriber == header)
					{
						this.SetSubscriptionHeader(menuItem);
					}
					else if (Res.MNU_PlayBack == header || Res.MNU_Pause == header)
					{
						menuItem.Visibility = Visibility.Visible;
					}
					else if (Res.MNU_TransferDevice == header)
					{
						menuItem.Visibility = Visibility.Visible;
						menuItem.IsEnabled = true;
						this.MakeMenuItemByTransferDevice(menuItem);
					}
					else if (Res.MNU_DownloadPodcast == header || Res.MNU_CancleGetAll == header || Res.MNU_AllDownload == header || Res.MNU_Description == header || Res.MNU_WindowsExplorer == header || Res.MNU_PodcastCopyURL == header)
					{
						menuItem.Visibility = Visibility.Collapsed;
					}
				}
				else if (menuType == 9)
				{
					if (Res.MNU_PodcastSubscription == header || Res.MNU_CnacelSubscriber == header)
					{
						this.SetSubscriptionHeader(menuItem);
					}
					else if (Res.MNU_DownloadPodcast == header || Res.MNU_CancleGetAll == header)
					{
						menuItem.IsEnabled = true;
						menuItem.Visibility = Visibility.Visible;
						foreach (object current3 in this.SelectedItems)
						{
							PodcastPostItem podcastPostItem2 = current3 as PodcastPostItem;
							if (podcastPostItem2 != null)
							{
								if (podcastPostItem2.Status == PodcastPostItemStatus.NotDownloaded)
								{
									menuItem.Header = Res.MNU_DownloadPodcast;
									menuItem.IsEnabled = true;
									break;
								}
								if (podcastPostItem2.Status == PodcastPostItemStatus.Downloading || podcastPostItem2.Status == PodcastPostItemStatus.DownloadStandby)
								{
									menuItem.Header = Res.MNU_CancleGetAll;
									break;
								}
								if (podcastPostItem2.Status == PodcastPostItemStatus.Default || podcastPostItem2.Status == PodcastPostItemStatus.New)
								{
									menuItem.IsEnabled = false;
								}
							}
						}
					}
					else if (Res.MNU_CopyPodcast == header)
					{
						menuItem.IsEnabled = false;
					}
					else if (Res.MNU_AllDownload == header || Res.MNU_PlayBack == header || Res.MNU_RippingInfo == header || Res.MNU_Description == header || Res.MNU_WindowsExplorer == header || Res.MNU_PodcastCopyURL == header || Res.MNU_TransferDevice == header)
					{
						menuItem.Visibility = Visibility.Collapsed;
					}
				}
				else if (menuType == 10)
				{
					if (Res.MNU_PodcastSubscription == header || Res.MNU_CnacelSubscriber == header)
					{
						foreach (PodcastChannelInfo podcastChannelInfo in (this.DataContext as ChannelListVM).ChannelCollection)
						{
							foreach (PodcastPostItem podcastPostItem3 in podcastChannelInfo.ChannelItemCollection)
							{
								if (selectedPost.Equals(podcastPostItem3))
								{
									menuItem.Header = podcastChannelInfo.SubscriptChannel ? Res.MNU_CnacelSubscriber : Res.MNU_PodcastSubscription;
								}
							}
						}
					}
					else if (Res.MNU_TransferDevice == header)
					{
						menuItem.Visibility = Visibility.Visible;
						menuItem.IsEnabled = true;
						this.MakeMenuItemByTransferDevice(menuItem);
					}
					else if (Res.MNU_DownloadPodcast == header || Res.MNU_CancleGetAll == header || Res.MNU_AllDownload == header || Res.MNU_PodcastCopyURL == header)
					{
						menuItem.Visibility = Visibility.Collapsed;
					}
				}
				else if (menuType == 0)
				{
					if (Res.MNU_CopyPodcast == header)
					{
						menuItem.IsEnabled = false;
					}
					else if (Res.MNU_PlayBack == header || Res.MNU_CancleGetAll == header || Res.MNU_DownloadPodcast == header || Res.MNU_PodcastUpdate == header || Res.MNU_AllDownload == header || Res.MNU_CnacelGetAll == header || Res.MNU_CnacelSubscriber == header || Res.MNU_PodcastSubscription == header || Res.MNU_RippingInfo == header || Res.MNU_Description == header || Res.MNU_WindowsExplorer == header || Res.MNU_TransferDevice == header || Res.MNU_PodcastCopyURL == header || Res.MNU_Delete == header)
					{
						menuItem.Visibility = Visibility.Collapsed;
					}
				}
				// Applied after the rules for each code: Select All is enabled only while not
				// everything is selected, and Deselect only while the selection is non-empty.
				if (menuItem.Header.ToString().Equals(Res.MNU_SelectAll))
				{
					menuItem.IsEnabled = !this.IsAllSelected;
				}
				else if (menuItem.Header.ToString().Equals(Res.MNU_Deselect))
				{
					menuItem.IsEnabled = (this.SelectedItems != null && this.SelectedItems.Count != 0);
				}
			}
		}

		/// <summary>
		/// Walks the channels that own the selection, in order. The first unsubscribed one sets the
		/// subscribe wording and stops, and if all are subscribed the last one leaves the cancel
		/// wording. With no owning channels the header is not changed.
		/// </summary>
		private void SetSubscriptionHeader(MenuItem menuItem)
		{
			foreach (PodcastChannelInfo podcastChannelInfo in this.GetLibraryAreaItemFromSelectedItems())
			{
				if (podcastChannelInfo.SubscriptChannel)
				{
					menuItem.Header = Res.MNU_CnacelSubscriber;
				}
				else
				{
					menuItem.Header = Res.MNU_PodcastSubscription;
					break;
				}
			}
		}

		/// <summary>
		/// Enables the transfer entry only if some selected episode, or some episode of a selected
		/// channel, can be sent. It must be playable (Default or New) and pass the feature flags
		/// returned by HasSKTFeature: any playable episode qualifies when flag 0 is false or both
		/// flags are true, and only video qualifies when flag 0 is true and flag 1 is false. The
		/// returned array must hold at least two flags. If one qualifies, the device sub-items are
		/// built with DeviceMenuItem_Click as their handler.
		/// </summary>
		private void MakeMenuItemByTransferDevice(MenuItem menuItem)
		{
			bool hasTargetItem = false;
			bool[] hasVELLAVANFeature = PodcastUtil.HasSKTFeature();
			foreach (object current in this.SelectedItems)
			{
				if (current is PodcastChannelInfo)
				{
					PodcastChannelInfo podcastChannelInfo = current as PodcastChannelInfo;
					foreach (PodcastPostItem podcastPostItem in podcastChannelInfo.ChannelItemCollection)
					{
						if ((podcastPostItem.Status == PodcastPostItemStatus.Default || podcastPostItem.Status == PodcastPostItemStatus.New) && (!hasVELLAVANFeature[0] || (hasVELLAVANFeature[0] && hasVELLAVANFeature[1]) || (hasVELLAVANFeature[0] && !hasVELLAVANFeature[1] && podcastPostItem.Media.MediaType == MediaType.Video)))
						{
							hasTargetItem = true;
							break;
						}
					}
					if (hasTargetItem)
					{
						break;
					}
					continue;
				}
				if (current is PodcastPostItem)
				{
					PodcastPostItem podcastPostItem2 = current as PodcastPostItem;
					if ((podcastPostItem2.Status == PodcastPostItemStatus.Default || podcastPostItem2.Status == PodcastPostItemStatus.New) && (!hasVELLAVANFeature[0] || (hasVELLAVANFeature[0] && hasVELLAVANFeature[1]) || (hasVELLAVANFeature[0] && !hasVELLAVANFeature[1] && podcastPostItem2.Media.MediaType == MediaType.Video)))
					{
						hasTargetItem = true;
						break;
					}
				}
			}
			if (hasTargetItem)
			{
				PodcastUtil.AddMenuItemByTransferDevice(menuItem, PodcastUtil.ConnectedPodcastDevices, new RoutedEventHandler(this.DeviceMenuItem_Click), this.mainView.HasOnlyMusicItem());
				return;
			}
			menuItem.IsEnabled = false;
		}

		/// <summary>
		/// The chosen device comes from the clicked sub-item's Tag. All selected channels and
		/// episodes are sent together as one SendToDeviceArgs, and nothing is sent if the Tag is
		/// not a device or the selection holds neither kind. Errors are only logged.
		/// </summary>
		private void DeviceMenuItem_Click(object sender, RoutedEventArgs e)
		{
			MenuItem menuItem = sender as MenuItem;
			if (menuItem == null)
			{
				return;
			}
			try
			{
				IList list = new List<object>();
				foreach (object current in this.SelectedItems)
				{
					if (current is PodcastChannelInfo || current is PodcastPostItem)
					{
						list.Add(current);
					}
				}
				PodcastDeviceDriveInfo podcastDeviceDriveInfo = menuItem.Tag as PodcastDeviceDriveInfo;
				if (podcastDeviceDriveInfo != null && list.Count > 0)
				{
					SendToDeviceArgs sendToDeviceArgs = new SendToDeviceArgs(list, podcastDeviceDriveInfo);
					this.PodCastCommand.Execute(sendToDeviceArgs);
				}
			}
			catch (Exception ex)
			{
				THNRLogger.Log(ex.Message);
			}
		}

		/// <summary>
		/// Applies the rating named by the item's Tag ("Rating0" to "Rating5" become 0 to 5; any
		/// other Tag gives 0) to each selected episode and to every episode of each selected
		/// channel. For example, "Rating3" with a selection of one four-episode channel and one
		/// episode sets five ratings to 3. A selected entry that is neither kind ends the loop, and
		/// entries after it are not rated.
		/// </summary>
		private void MenuItem_Click(object sender, RoutedEventArgs e)
		{
			int rating = 0;
			MenuItem menuItem = sender as MenuItem;
			if ((string)menuItem.Tag == "Rating0")
			{
				rating = 0;
			}
			else if ((string)menuItem.Tag == "Rating1")
			{
				rating = 1;
			}
			else if ((string)menuItem.Tag == "Rating2")
			{
				rating = 2;
			}
			else if ((string)menuItem.Tag == "Rating3")
			{
				rating = 3;
			}
			else if ((string)menuItem.Tag == "Rating4")
			{
				rating = 4;
			}
			else if ((string)menuItem.Tag == "Rating5")
			{
				rating = 5;
			}
			foreach (object current in this.SelectedItems)
			{
				if (current is PodcastPostItem)
				{
					PodcastPostItem podcastPostItem = current as PodcastPostItem;
					podcastPostItem.Rating = rating;
				}
				else
				{
					PodcastChannelInfo podcastChannelInfo = current as PodcastChannelInfo;
					if (podcastChannelInfo == null)
					{
						return;
					}
					foreach (PodcastPostItem podcastPostItem2 in podcastChannelInfo.ChannelItemCollection)
					{
						podcastPostItem2.Rating = rating;
					}
				}
			}
		}

		/// <summary>
		/// Dispatches a list context-menu choice by its localized header text. With no current item
		/// only Select All is honoured. Exceptions from any action are logged.
		/// </summary>
		private void ListView_ContextMenu_Click(object sender, RoutedEventArgs e)
		{
			MenuItem menuItem = sender as MenuItem;
			if (sender == null)
			{
				return;
			}
			if (menuItem.Header == null)
			{
				return;
			}
			if (string.IsNullOrEmpty(menuItem.Header.ToString()))
			{
				return;
			}
			TreeListViewItem treeListViewItem = this.ui_lsvChannels.CurrentSelectedItem as TreeListViewItem;
			if (treeListViewItem == null)
			{
				if (menuItem.Header.ToString().Equals(Res.MNU_SelectAll))
				{
					this.SelectedAllViewSetting();
				}
				return;
			}
			try
			{
				string header = menuItem.Header.ToString();
				if (header.Equals(Res.MNU_PlayBack) || header.Equals(Res.MNU_Pause))
				{
					this.Play();
				}
				else if (header.Equals(Res.MNU_PodcastUpdate))
				{
					// From an episode row, Update targets the channel or channels that contain
					// that episode. From a channel row it targets the row's own item.
					PodcastPostItem podcastPostItem = treeListViewItem.DataContext as PodcastPostItem;
					IList list = new List<LibraryAreaItem>();
					if (podcastPostItem != null)
					{
						foreach (PodcastChannelInfo podcastChannelInfo in (this.DataContext as ChannelListVM).ChannelCollection)
						{
							foreach (PodcastPostItem podcastPostItem2 in podcastChannelInfo.ChannelItemCollection)
							{
								if (podcastPostItem2.Equals(podcastPostItem))
								{
									list.Add(podcastChannelInfo);
								}
							}
						}
					}
					else
					{
						list.Add(treeListViewItem.DataContext);
					}
					UpdateArgs updateArgs = new UpdateArgs(list);
					this.PodCastCommand.Execute(updateArgs);
				}
				else if (header.Equals(Res.MNU_PodcastSubscription) || header.Equals(Res.MNU_CnacelSubscriber))
				{
					if (header.Equals(Res.MNU_PodcastSubscription))
					{
						this.DoSubscription();
					}
					else
					{
						this.CancelSubscription();
					}
				}
				else if (header.Equals(Res.MNU_DownloadPodcast) || header.Equals(Res.MNU_CancleGetAll))
				{
					// The selected episodes are split by status: NotDownloaded and New go to
					// download, Downloading and DownloadStandby go to cancel, and one click can
					// send both commands. Example: NotDownloaded, Downloading and Default episodes
					// send DownloadArgs with the first and CancelDownloadArgs with the second, and
					// the Default one is skipped.
					IList list2 = new List<PodcastPostItem>();
					IList cancelList = new List<PodcastPostItem>();
					foreach (object current in this.SelectedItems)
					{
						PodcastPostItem podcastPostItem3 = current as PodcastPostItem;
						if (podcastPostItem3 != null)
						{
							if (podcastPostItem3.Status == PodcastPostItemStatus.NotDownloaded || podcastPostItem3.Status == PodcastPostItemStatus.New)
							{
								list2.Add(podcastPostItem3);
							}
							else if (podcastPostItem3.Status == PodcastPostItemStatus.Downloading || podcastPostItem3.Status == PodcastPostItemStatus.DownloadStandby)
							{
								cancelList.Add(podcastPostItem3);
							}
						}
					}
					if (list2.Count > 0)
					{
						DownloadArgs downloadArgs = new DownloadArgs(list2);
						this.PodCastCommand.Execute(downloadArgs);
					}
					if (cancelList.Count > 0)
					{
						CancelDownloadArgs cancelDownloadArgs = new CancelDownloadArgs(cancelList);
						this.PodCastCommand.Execute(cancelDownloadArgs);
					}
				}
				else if (header.Equals(Res.MNU_AllDownload))
				{
					// Download-all and cancel-all work on the channel in the current row only, not
					// on the whole selection, and a non-channel row does nothing.
					PodcastChannelInfo podcastChannelInfo2 = treeListViewItem.DataContext as PodcastChannelInfo;
					if (podcastChannelInfo2 == null)
					{
						return;
					}
					IList list3 = new List<PodcastPostItem>();
					foreach (PodcastPostItem podcastPostItem4 in podcastChannelInfo2.ChannelItemCollection)
					{
						if (podcastPostItem4.Status == PodcastPostItemStatus.NotDownloaded)
						{
							list3.Add(podcastPostItem4);
						}
					}
					if (list3.Count > 0)
					{
						DownloadArgs downloadArgs2 = new DownloadArgs(list3);
						this.PodCastCommand.Execute(downloadArgs2);
					}
				}
				else if (header.Equals(Res.MNU_CnacelGetAll))
				{
					PodcastChannelInfo podcastChannelInfo3 = treeListViewItem.DataContext as PodcastChannelInfo;
					if (podcastChannelInfo3 == null)
					{
						return;
					}
					IList list4 = new List<PodcastPostItem>();
					foreach (PodcastPostItem podcastPostItem5 in podcastChannelInfo3.ChannelItemCollection)
					{
						if (podcastPostItem5.Status == PodcastPostItemStatus.Downloading || podcastPostItem5.Status == PodcastPostItemStatus.DownloadStandby)
						{
							list4.Add(podcastPostItem5);
						}
					}
					if (list4.Count > 0)
					{
						CancelDownloadArgs cancelDownloadArgs2 = new CancelDownloadArgs(list4);
						this.PodCastCommand.Execute(cancelDownloadArgs2);
					}
				}
				else if (header.Equals(Res.MNU_RippingInfo))
				{
					this.OpenPropertyDlg();
				}
				else if (header.Equals(Res.MNU_Description))
				{
					PodcastChannelInfo podcastChannelInfo4 = treeListViewItem.DataContext as PodcastChannelInfo;
					if (podcastChannelInfo4 != null)
					{
						InfoDlg infoDlg = new InfoDlg();
						infoDlg.ui_spURL.Visibility = Visibility.Visible;
						infoDlg.ui_spEpisode.Visibility = Visibility.Collapsed;
						infoDlg.ui_tblkTitle.Text = podcastChannelInfo4.Title;
						infoDlg.ui_tblkURL.Text = podcastChannelInfo4.Link;
						infoDlg.Desc = podcastChannelInfo4.Description;
						EvvinorPopupFrame.Show(Application.Current.MainWindow, infoDlg, Res.MNU_Information, true);
					}
					else
					{
						PodcastPostItem podcastPostItem6 = treeListViewItem.DataContext as PodcastPostItem;
						if (podcastPostItem6 == null)
						{
							return;
						}
						InfoDlg infoDlg2 = new InfoDlg();
						infoDlg2.ui_spURL.Visibility = Visibility.Collapsed;
						infoDlg2.ui_spEpisode.Visibility = Visibility.Visible;
						infoDlg2.ui_tblkTitle.Text = podcastPostItem6.ChannelTitle;
						infoDlg2.ui_tblkEpisode.Text = podcastPostItem6.Title;
						infoDlg2.Desc = podcastPostItem6.Description;
						EvvinorPopupFrame.Show(Application.Current.MainWindow, infoDlg2, Res.MNU_Information, true);
					}
				}
				else if (header.Equals(Res.MNU_WindowsExplorer))
				{
					this.OpenWindowsExplorer();
				}
				else if (header.Equals(Res.MNU_PodcastCopyURL))
				{
					// Copies the channel URL of the row, taken from the episode or the channel.
					// The clipboard is cleared and replaced only when a URL was found, and an
					// empty URL leaves it untouched.
					PodcastPostItem podcastPostItem7 = treeListViewItem.DataContext as PodcastPostItem;
					string channelURL = string.Empty;
					if (podcastPostItem7 != null)
					{
						channelURL = podcastPostItem7.ChannelURL;
					}
					else
					{
						PodcastChannelInfo podcastChannelInfo5 = treeListViewItem.DataContext as PodcastChannelInfo;
						if (podcastChannelInfo5 != null)
						{
							channelURL = podcastChannelInfo5.ChannelURL;
						}
					}
					if (!string.IsNullOrEmpty(channelURL))
					{
						Clipboard.Clear();
						Clipboard.SetText(channelURL);
					}
				}
				else if (header.Equals(Res.MNU_SelectAll))
				{
					this.SelectedAllViewSetting();
				}
				else if (header.Equals(Res.MNU_Deselect))
				{
					this.UnSelectedViewSetting();
				}
				else if (header.Equals(Res.MNU_Delete))
				{
					this.Delete();
				}
			}
			catch (Exception ex)
			{
				Podcast.Plugin.EvvinorLogger.Log(ex.Message);
			}
		}

		/// <summary>
		/// Restores the column layout from settings. On first run, with no saved headers, it
		/// creates empty lists and installs the defaults through InitializeColumn_Click. Otherwise
		/// the grid is rebuilt as the first header-less column followed by the columns whose
		/// headers appear in the saved list, in saved order, and every other column becomes hidden
		/// in columnList. Saved widths are then applied by position.
		/// </summary>
		private void InitTreeListColumn()
		{
			if (Settings.Default.MainViewColumnHeaders == null)
			{
				Settings.Default.MainViewColumnHeaders = new ArrayList();
				Settings.Default.MainViewColumnHeaderSize = new ArrayList();
				this.InitializeColumn_Click(null, null);
				return;
			}
			List<GridViewColumn> list = new List<GridViewColumn>();
			GridViewColumnCollection columns = this.ui_lsvChannels.Columns;
			SortableGridViewColumn sortableGridViewColumn = new SortableGridViewColumn();
			// GetHeaders turns the saved keys into current header text, with Title always first.
			ArrayList headers = this.GetHeaders();
			int num = 0;
			this.columnList.Clear();
			// Only the first header-less column is kept at the front of the grid. Any other
			// header-less column ends up in the hidden list.
			foreach (SortableGridViewColumn sortableGridViewColumn2 in columns)
			{
				if (sortableGridViewColumn2.Header == null)
				{
					sortableGridViewColumn = sortableGridViewColumn2;
					this.columnList.Insert(0, sortableGridViewColumn);
					break;
				}
			}
			foreach (string headerText in headers)
			{
				// A column is matched by comparing its Header with the saved text, so only headers
				// that are strings equal to that text match.
				foreach (SortableGridViewColumn sortableGridViewColumn3 in columns)
				{
					if (sortableGridViewColumn3.Header != null && headerText.Equals(sortableGridViewColumn3.Header))
					{
						this.columnList.Add(sortableGridViewColumn3);
					}
				}
			}
			foreach (SortableGridViewColumn sortableGridViewColumn4 in columns)
			{
				if (!this.columnList.Contains(sortableGridViewColumn4))
				{
					list.Add(sortableGridViewColumn4);
				}
			}
			columns.Clear();
			foreach (SortableGridViewColumn sortableGridViewColumn5 in this.columnList)
			{
				columns.Add(sortableGridViewColumn5);
			}
			// From here columnList holds the hidden columns that AddListViewColumn can restore.
			this.columnList = list;
			// With no saved widths, the current width of each headered column is recorded in grid
			// order, so the next restore has sizes to apply.
			if (Settings.Default.MainViewColumnHeaderSize.Count == 0)
			{
				foreach (object current in columns)
				{
					if ((current as SortableGridViewColumn).Header != null)
					{
						Settings.Default.MainViewColumnHeaderSize.Add((current as SortableGridViewColumn).Width);
					}
				}
				return;
			}
			// num counts the columns that take no saved width: each header-less column, and each
			// column for which no saved width exists. A column's saved width is read at its grid
			// index minus num. Example: grid [header-less, Title, PlayingTime] with sizes [288,
			// 113] gives Title index 1−1=0 (288) and PlayingTime 2−1=1 (113). If only one size
			// were saved, PlayingTime would keep its width.
			num = 0;
			foreach (SortableGridViewColumn sortableGridViewColumn6 in columns)
			{
				if (sortableGridViewColumn6.Header == null)
				{
					num++;
				}
				else
				{
					int num2 = columns.IndexOf(sortableGridViewColumn6);
					if (Settings.Default.MainViewColumnHeaderSize.Count <= num2 - num)
					{
						num++;
					}
					else
					{
						if (num2 - num < 0)
						{
							num++;
						}
						else
						{
							try
							{
								// A saved entry that is not a boxed double fails to unbox here and
								// is skipped without changing the width.
								sortableGridViewColumn6.Width = (double)Settings.Default.MainViewColumnHeaderSize[num2 - num];
							}
							catch
							{
							}
						}
					}
				}
			}
		}
		/// <summary>
		/// Prepares the column-header menu. Each item is ticked if a visible column has the same
		/// header text, and text keeps the last string header that matched. The right-clicked
		/// column is then found through the menu's placement grid and its templated parents, and
		/// iClickedHeaderIndex is set to the number of headered columns before it, or −1 when it is
		/// the first headered column. Example: grid [header-less, Title, PlayingTime] right-clicked
		/// on PlayingTime gives 1, and on Title gives −1.
		/// </summary>
		private void TreeViewHeader_ContextMenu_Opened(object sender, RoutedEventArgs e)
		{
			GridViewColumnCollection columns = this.ui_lsvChannels.Columns;
			string text = null;
			ContextMenu contextMenu = sender as ContextMenu;
			this.iClickedHeaderIndex = 0;
			if (columns == null || contextMenu == null)
			{
				return;
			}
			bool isChecked = false;
			for (int i = 0; i < contextMenu.Items.Count; i++)
			{
				MenuItem menuItem = contextMenu.Items[i] as MenuItem;
				if (menuItem != null)
				{
					isChecked = false;
					foreach (GridViewColumn gridViewColumn in columns)
					{
						if (gridViewColumn.Header != null)
						{
							string text2 = gridViewColumn.Header as string;
							if (text2 == null)
							{
								if (!menuItem.Header.ToString().Equals(gridViewColumn.Header.ToString()))
								{
									continue;
								}
								isChecked = true;
								break;
							}
							else
							{
								if (text2 != null && menuItem.Header.ToString().Equals(text2))
								{
									text = text2;
									isChecked = true;
									break;
								}
							}
						}
					}
					menuItem.IsChecked = isChecked;
				}
			}
			Grid grid = contextMenu.PlacementTarget as Grid;
			if (grid != null)
			{
				ContentPresenter contentPresenter = grid.TemplatedParent as ContentPresenter;
				if (contentPresenter != null)
				{
					GridViewColumnHeader gridViewColumnHeader = contentPresenter.TemplatedParent as GridViewColumnHeader;
					if (gridViewColumnHeader != null)
					{
						GridViewColumn column = gridViewColumnHeader.Column;
						if (column != null)
						{
							SortableGridViewColumn sortableGridViewColumn = column as SortableGridViewColumn;
							// The index is computed only when some menu item matched a string
							// column header. Otherwise it stays 0.
							if (text != null && !string.IsNullOrEmpty(text))
							{
								foreach (SortableGridViewColumn sortableGridViewColumn2 in columns)
								{
									if (sortableGridViewColumn2.Header != null)
									{
										if (string.IsNullOrEmpty(sortableGridViewColumn2.Header.ToString()) || string.IsNullOrEmpty(text))
										{
											this.iClickedHeaderIndex++;
										}
										else
										{
											if (sortableGridViewColumn.Header.ToString() == sortableGridViewColumn2.Header.ToString())
											{
												// The clicked column is the first headered one, so
												// the index becomes −1, which AddListViewColumn
												// treats as "insert after the first headered
												// column".
												if (this.iClickedHeaderIndex < 1)
												{
													this.iClickedHeaderIndex--;
													break;
												}
												break;
											}
											else
											{
												this.iClickedHeaderIndex++;
											}
										}
									}
								}
							}
						}
					}
				}
			}
		}
		/// <summary>
		/// Resets the columns to the default set and order. The saved keys become the five default
		/// headers, and every hidden column is put back into the grid so all columns can be
		/// reordered together. The rebuild matches columns by resource key, so a header with no key
		/// mapping is hidden. Saved widths are cleared and left empty, so the next
		/// InitTreeListColumn records the widths set by AutoFitColumns_Click. Any exception is
		/// swallowed.
		/// </summary>
		private void InitializeColumn_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				List<GridViewColumn> list = new List<GridViewColumn>();
				Settings.Default.MainViewColumnHeaders.Clear();
				Settings.Default.MainViewColumnHeaderSize.Clear();
				GridViewColumnCollection columns = this.ui_lsvChannels.Columns;
				string[] source = new string[]
				{
					Res.MNU_Title,
					Res.MNU_PlayingTime,
					Res.MNU_PodcastKind,
					Res.MNU_ReleaseDate,
					Res.MNU_PodcastDesc
				};
				foreach (string headerText in source)
				{
					Settings.Default.MainViewColumnHeaders.Add(this.GetResourceName(headerText));
				}
				ArrayList arrayList = new ArrayList();
				foreach (string current in source)
				{
					arrayList.Add(this.GetResourceName(current));
				}
				SortableGridViewColumn sortableGridViewColumn = new SortableGridViewColumn();
				foreach (SortableGridViewColumn sortableGridViewColumn2 in this.columnList)
				{
					columns.Add(sortableGridViewColumn2);
				}
				this.columnList.Clear();
				foreach (SortableGridViewColumn sortableGridViewColumn3 in columns)
				{
					if (sortableGridViewColumn3.Header == null)
					{
						sortableGridViewColumn = sortableGridViewColumn3;
						this.columnList.Insert(0, sortableGridViewColumn);
						break;
					}
				}
				foreach (string current2 in arrayList)
				{
					foreach (SortableGridViewColumn sortableGridViewColumn4 in columns)
					{
						// Matching goes through GetResourceName, which returns an empty string for
						// unknown headers, so such a column never matches a default key.
						if (sortableGridViewColumn4.Header != null && current2.Equals(this.GetResourceName(sortableGridViewColumn4.Header.ToString())))
						{
							this.columnList.Add(sortableGridViewColumn4);
						}
					}
				}
				foreach (SortableGridViewColumn sortableGridViewColumn5 in columns)
				{
					if (!this.columnList.Contains(sortableGridViewColumn5))
					{
						list.Add(sortableGridViewColumn5);
					}
				}
				columns.Clear();
				for (int num = 0; num < this.columnList.Count<GridViewColumn>(); num++)
				{
					columns.Add(this.columnList[num] as SortableGridViewColumn);
				}
				this.columnList.Clear();
				this.columnList = list;
				this.AutoFitColumns_Click(null, null);
			}
			catch
			{
			}
		}
		/// <summary>
		/// Sets fixed widths for the known headers, in device-independent units: Title 288, Podcast
		/// kind 109, Playing time 113, Release date 137, Description 298, Category and File size 97
		/// each. A header-less column whose header template's second child is a TextBlock showing
		/// the Title text is pinned to its current ActualWidth, as long as that width is positive.
		/// </summary>
		private void AutoFitColumns_Click(object sender, RoutedEventArgs e)
		{
			GridViewColumnCollection columns = this.ui_lsvChannels.Columns;
			foreach (GridViewColumn gridViewColumn in columns)
			{
				if (gridViewColumn.Header == null)
				{
					DataTemplate headerTemplate = gridViewColumn.HeaderTemplate;
					if (headerTemplate != null)
					{
						DockPanel dockPanel = headerTemplate.LoadContent() as DockPanel;
						if (dockPanel != null && dockPanel.Children.Count > 1)
						{
							TextBlock textBlock = dockPanel.Children[1] as TextBlock;
							if (textBlock != null && textBlock.Text.Equals(Res.MNU_Title) && gridViewColumn.ActualWidth > 0)
							{
								gridViewColumn.Width = gridViewColumn.ActualWidth;
							}
						}
					}
				}
				else if (!string.IsNullOrEmpty(gridViewColumn.Header.ToString()))
				{
					if (gridViewColumn.Header.ToString() == Res.MNU_Title)
					{
						gridViewColumn.Width = 288.0;
					}
					else if (gridViewColumn.Header.ToString() == Res.MNU_PodcastKind)
					{
						gridViewColumn.Width = 109.0;
					}
					else if (gridViewColumn.Header.ToString() == Res.MNU_PlayingTime)
					{
						gridViewColumn.Width = 113.0;
					}
					else if (gridViewColumn.Header.ToString() == Res.MNU_ReleaseDate)
					{
						gridViewColumn.Width = 137.0;
					}
					else if (gridViewColumn.Header.ToString() == Res.MNU_PodcastDesc)
					{
						gridViewColumn.Width = 298.0;
					}
					else if (gridViewColumn.Header.ToString() == Res.MNU_PodcastCategory)
					{
						gridViewColumn.Width = 97.0;
					}
					else if (gridViewColumn.Header.ToString() == Res.MNU_PodcastFileSize)
					{
						gridViewColumn.Width = 97.0;
					}
				}
			}
		}
		private void ListViewHeader_ContextMenu_Checked(object sender, RoutedEventArgs e)
		{
			MenuItem menuItem = sender as MenuItem;
			if (menuItem == null)
			{
				return;
			}
			string text = menuItem.Header as string;
			if (string.IsNullOrEmpty(text))
			{
				return;
			}
			this.AddListViewColumn(text);
		}
		/// <summary>
		/// Hiding a column is refused while the grid has two or fewer columns, the header-less
		/// column included: the menu item is re-checked instead. For example, a grid of just the
		/// checkbox column and Title cannot lose Title.
		/// </summary>
		private void ListViewHeader_ContextMenu_Unchecked(object sender, RoutedEventArgs e)
		{
			MenuItem menuItem = sender as MenuItem;
			if (menuItem == null)
			{
				return;
			}
			GridViewColumnCollection columns = this.ui_lsvChannels.Columns;
			if (columns == null)
			{
				return;
			}
			if (columns.Count <= 2)
			{
				menuItem.IsChecked = true;
				return;
			}
			string text = menuItem.Header as string;
			if (string.IsNullOrEmpty(text))
			{
				return;
			}
			this.RemoveListViewColumn(text);
		}
		/// <summary>
		/// Shows a hidden column again. Nothing happens if a column with that header is already
		/// visible or if none is found in the hidden list. The column keeps its last positive
		/// ActualWidth, or gets 100 if it never had one. It is then inserted at the position set by
		/// the header menu and removed from the hidden list.
		/// </summary>
		private void AddListViewColumn(string headerName)
		{
			GridViewColumnCollection columns = this.ui_lsvChannels.Columns;
			if (columns == null)
			{
				return;
			}
			bool flag = false;
			foreach (GridViewColumn gridViewColumn in columns)
			{
				if (gridViewColumn.Header != null && headerName.Equals(gridViewColumn.Header.ToString()))
				{
					flag = true;
					break;
				}
			}
			GridViewColumn gridViewColumn2 = null;
			if (flag)
			{
				return;
			}
			foreach (GridViewColumn gridViewColumn3 in this.columnList)
			{
				if (headerName.Equals(gridViewColumn3.Header.ToString()))
				{
					gridViewColumn2 = gridViewColumn3;
					break;
				}
			}
			if (gridViewColumn2 != null)
			{
				if (!double.IsNaN(gridViewColumn2.ActualWidth) && gridViewColumn2.ActualWidth > 0.0)
				{
					gridViewColumn2.Width = gridViewColumn2.ActualWidth;
				}
				else
				{
					gridViewColumn2.Width = 100.0;
				}
				// Grid positions are one higher than saved-list positions because the header-less
				// column sits at grid index 0 with no saved entry. An index of −1 means the first
				// headered column was right-clicked, so the new column goes right after it: grid
				// position 2 and saved position 1. Any other index k inserts at grid k+1 and saved
				// k, just before the clicked column.
				if (this.iClickedHeaderIndex == -1)
				{
					columns.Insert(this.iClickedHeaderIndex + 3, gridViewColumn2);
					Settings.Default.MainViewColumnHeaders.Insert(this.iClickedHeaderIndex + 2, this.GetResourceName(gridViewColumn2.Header.ToString()));
				}
				else
				{
					columns.Insert(this.iClickedHeaderIndex + 1, gridViewColumn2);
					Settings.Default.MainViewColumnHeaders.Insert(this.iClickedHeaderIndex, this.GetResourceName(gridViewColumn2.Header.ToString()));
				}
				this.columnList.Remove(gridViewColumn2);
			}
		}
		/// <summary>
		/// Hides a visible column: it leaves the grid and, if not already hidden, joins columnList
		/// and loses its key from the saved header list. Saved widths are not changed.
		/// </summary>
		private void RemoveListViewColumn(string headerName)
		{
			GridViewColumnCollection columns = this.ui_lsvChannels.Columns;
			GridViewColumn gridViewColumn = null;
			foreach (GridViewColumn gridViewColumn2 in columns)
			{
				if (gridViewColumn2.Header != null && headerName.Equals(gridViewColumn2.Header.ToString()))
				{
					gridViewColumn = gridViewColumn2;
					break;
				}
			}
			if (gridViewColumn != null)
			{
				columns.Remove(gridViewColumn);
				if (!this.columnList.Contains(gridViewColumn))
				{
					this.columnList.Add(gridViewColumn);
					Settings.Default.MainViewColumnHeaders.Remove(this.GetResourceName(gridViewColumn.Header.ToString()));
				}
			}
		}
		/// <summary>
		/// Keys rather than display text are saved, so the layout matches the columns whatever the
		/// current resource strings are. Title is always put first. There is no case for the Title
		/// key, so the Title entry that InitializeColumn_Click saves is skipped here and Title
		/// appears only once. Other unknown keys are skipped too.
		/// </summary>
		private ArrayList GetHeaders()
		{
			ArrayList arrayList = new ArrayList();
			arrayList.Add(Res.MNU_Title);
			foreach (object current in Settings.Default.MainViewColumnHeaders)
			{
				if (current.ToString() == "Res.MNU_PodcastFileSize")
				{
					arrayList.Add(Res.MNU_PodcastFileSize);
				}
				else
				{
					if (current.ToString() == "Res.MNU_PodcastKind")
					{
						arrayList.Add(Res.MNU_PodcastKind);
					}
					else
					{
						if (current.ToString() == "Res.MNU_PodcastCategory")
						{
							arrayList.Add(Res.MNU_PodcastCategory);
						}
						else
						{
							if (current.ToString() == "Res.MNU_PlayingTime")
							{
								arrayList.Add(Res.MNU_PlayingTime);
							}
							else
							{
								if (current.ToString() == "Res.MNU_ReleaseDate")
								{
									arrayList.Add(Res.MNU_ReleaseDate);
								}
								else
								{
									if (current.ToString() == "Res.MNU_PodcastDesc")
									{
										arrayList.Add(Res.MNU_PodcastDesc);
									}
								}
							}
						}
					}
				}
			}
			return arrayList;
		}
		/// <summary>
		/// The inverse of GetHeaders: header text becomes the saved key string, and text with no
		/// mapping gives an empty string.
		/// </summary>
		private string GetResourceName(string headerText)
		{
			string result = string.Empty;
			if (headerText.Equals(Res.MNU_Title))
			{
				return "Res.MNU_Title";
			}
			if (headerText.Equals(Res.MNU_PodcastFileSize))
			{
				return "Res.MNU_PodcastFileSize";
			}
			if (headerText.Equals(Res.MNU_PodcastKind))
			{
				return "Res.MNU_PodcastKind";
			}
			if (headerText.Equals(Res.MNU_PodcastCategory))
			{
				return "Res.MNU_PodcastCategory";
			}
			if (headerText.Equals(Res.MNU_PlayingTime))
			{
				return "Res.MNU_PlayingTime";
			}
			if (headerText.Equals(Res.MNU_ReleaseDate))
			{
				return "Res.MNU_ReleaseDate";
			}
			if (headerText.Equals(Res.MNU_PodcastDesc))
			{
				return "Res.MNU_PodcastDesc";
			}
			return result;
		}
		/// <summary>
		/// The paste command is always reported as unavailable. Other commands keep their
		/// CanExecute value.
		/// </summary>
		private void ContextCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			if (e.Command.Equals(ContextCommands.PastePodcast))
			{
				e.CanExecute = false;
			}
		}
		private void ContextCommand_Executed(object sender, ExecutedRoutedEventArgs e)
		{
			if (e.Command.Equals(ContextCommands.SelectAll))
			{
				this.SelectedAllViewSetting();
				return;
			}
			if (e.Command.Equals(ContextCommands.UnSelect))
			{
				this.UnSelectedViewSetting();
				return;
			}
			if (e.Command.Equals(ContextCommands.CopyPodcast))
			{
				this.Copy();
				return;
			}
			if (e.Command.Equals(ContextCommands.PastePodcast))
			{
				return;
			}
			if (e.Command.Equals(ContextCommands.DeletePodcast))
			{
				this.Delete();
				return;
			}
			if (e.Command.Equals(ContextCommands.OpenProperty))
			{
				this.OpenPropertyDlg();
			}
		}
		/// <summary>
		/// Opens properties for the current row. With more than one selected item, only the
		/// selected episodes go into Items, and channels are dropped. Otherwise the current row's
		/// item is sent with DataType "Podcast" when its exact runtime type is PodcastChannelInfo,
		/// and "Episode" for any other type. Focus returns to the tree, and errors are logged.
		/// </summary>
		internal void OpenPropertyDlg()
		{
			TreeListViewItem treeListViewItem = this.ui_lsvChannels.CurrentSelectedItem as TreeListViewItem;
			if (treeListViewItem == null)
			{
				return;
			}
			try
			{
				OpenPropertyArgs openPropertyArgs = new OpenPropertyArgs();
				if (this.SelectedItems.Count > 1)
				{
					foreach (object current in this.SelectedItems)
					{
						PodcastPostItem podcastPostItem = current as PodcastPostItem;
						if (podcastPostItem != null)
						{
							openPropertyArgs.Items.Add(podcastPostItem);
						}
					}
					this.PodCastCommand.Execute(openPropertyArgs);
				}
				else
				{
					if (treeListViewItem.DataContext.GetType().Equals(typeof(PodcastChannelInfo)))
					{
						openPropertyArgs.DataType = "Podcast";
					}
					else
					{
						openPropertyArgs.DataType = "Episode";
					}
					openPropertyArgs.Item = treeListViewItem.DataContext;
					this.PodCastCommand.Execute(openPropertyArgs);
				}
				this.ui_lsvChannels.Focus();
			}
			catch (Exception ex)
			{
				THNRLogger.Log(ex.Message);
			}
		}
		/// <summary>
		/// Opens Windows Explorer with the /select switch on a path for the current row. For a
		/// channel the path is the default podcast folder joined with the channel title made
		/// file-name safe. For an episode it is the media file if it exists, otherwise the owning
		/// channel's folder if that exists, otherwise the default podcast folder. Example: a
		/// missing file in a channel with no folder falls back to the default folder.
		/// </summary>
		internal void OpenWindowsExplorer()
		{
			TreeListViewItem treeListViewItem = this.ui_lsvChannels.CurrentSelectedItem as TreeListViewItem;
			if (treeListViewItem == null)
			{
				return;
			}
			object obj = (treeListViewItem.DataContext != null) ? treeListViewItem.DataContext : treeListViewItem.Header;
			string text = string.Empty;
			if (obj is PodcastChannelInfo)
			{
				PodcastChannelInfo podcastChannelInfo = obj as PodcastChannelInfo;
				text = string.Format("{0}\\{1}", Podcast.Plugin.PluginHost.EnvironVar.DefaultPodcastFolder, PodcastUtil.ConvertAvailableFileName(podcastChannelInfo.Title));
				if (!string.IsNullOrEmpty(text))
				{
					string arguments = " /select, \"" + text + "\"";
					Process.Start("explorer.exe", arguments);
					return;
				}
			}
			else
			{
				if (obj is PodcastPostItem)
				{
					PodcastPostItem podcastPostItem = obj as PodcastPostItem;
					if (podcastPostItem != null)
					{
						ChannelListVM channelListVM = this.DataContext as ChannelListVM;
						if (channelListVM == null)
						{
							return;
						}
						PodcastChannelInfo podcastChannelInfo2 = null;
						foreach (PodcastChannelInfo current in channelListVM.ChannelCollection)
						{
							foreach (PodcastPostItem current2 in current.ChannelItemCollection)
							{
								if (current2.Equals(podcastPostItem))
								{
									podcastChannelInfo2 = current;
									break;
								}
							}
							if (podcastChannelInfo2 != null)
							{
								break;
							}
						}
						if (File.Exists(podcastPostItem.Media.FilePath))
						{
							text = podcastPostItem.Media.FilePath;
						}
						else
						{
							if (podcastChannelInfo2 != null)
							{
								text = string.Format("{0}\\{1}", Podcast.Plugin.PluginHost.EnvironVar.DefaultPodcastFolder, podcastChannelInfo2.Title);
							}
							if (!Directory.Exists(text))
							{
								text = Podcast.Plugin.PluginHost.EnvironVar.DefaultPodcastFolder;
							}
						}
						if (!string.IsNullOrEmpty(text))
						{
							string arguments2 = " /select, \"" + text + "\"";
							Process.Start("explorer.exe", arguments2);
						}
					}
				}
			}
		}
		/// <summary>
		/// Select All: every item is selected and the flag set. Delete and Download follow whether
		/// the tree has rows, and the transfer button is rechecked.
		/// </summary>
		internal void SelectedAllViewSetting()
		{
			this.SelectAll();
			this.IsAllSelected = true;
			if (this.mainView != null)
			{
				this.mainView.ui_btnDelChannel.IsEnabled = (this.mainView.ui_btnDownload.IsEnabled = this.ui_lsvChannels.HasItems);
				this.CheckIsEnableOfTransferDeviceButton();
			}
		}
		/// <summary>
		/// Clear selection: the checkbox gate is closed before the flags change. The host's Delete
		/// and Download buttons are disabled, and the transfer target flag is cleared, but only
		/// while device transfer is usable.
		/// </summary>
		internal void UnSelectedViewSetting()
		{
			this.isUseCheckBoxEvent = false;
			if (this.ui_lsvChannels.Items.Count > 0)
			{
				this.UnselectAll();
			}
			if (this.IsAllSelected)
			{
				this.IsAllSelected = false;
			}
			if (this.mainView != null)
			{
				this.mainView.ui_btnDelChannel.IsEnabled = (this.mainView.ui_btnDownload.IsEnabled = false);
				MainVM mainVM = this.mainView.DataContext as MainVM;
				if (mainVM != null && PodcastUtil.IsUseableTransferDevice)
				{
					mainVM.IsExistTransferDeviceTargetItems = false;
				}
			}
		}
		/// <summary>
		/// Sets MainVM.IsExistTransferDeviceTargetItems to whether the selection holds something
		/// sendable, using the same status and feature-flag rule as MakeMenuItemByTransferDevice.
		/// The result is false when the tree is empty or device transfer is not usable. The outer
		/// loop stops at the first sendable item, and errors, including a missing mainView, are
		/// logged.
		/// </summary>
		private void CheckIsEnableOfTransferDeviceButton()
		{
			try
			{
				MainVM mainVM = this.mainView.DataContext as MainVM;
				if (mainVM != null)
				{
					if (!this.ui_lsvChannels.HasItems)
					{
						mainVM.IsExistTransferDeviceTargetItems = false;
					}
					else
					{
						bool isExistTransferDeviceTargetItems = false;
						if (PodcastUtil.IsUseableTransferDevice && this.SelectedItems != null)
						{
							bool[] hasVELLAVANFeature = PodcastUtil.HasSKTFeature();
							foreach (object current in this.SelectedItems)
							{
								PodcastChannelInfo podcastChannelInfo = current as PodcastChannelInfo;
								if (podcastChannelInfo != null)
								{
									foreach (PodcastPostItem podcastPostItem in podcastChannelInfo.ChannelItemCollection)
									{
										if ((podcastPostItem.Status == PodcastPostItemStatus.Default || podcastPostItem.Status == PodcastPostItemStatus.New) && (!hasVELLAVANFeature[0] || (hasVELLAVANFeature[0] && hasVELLAVANFeature[1]) || (hasVELLAVANFeature[0] && !hasVELLAVANFeature[1] && podcastPostItem.Media.MediaType == MediaType.Video)))
										{
											isExistTransferDeviceTargetItems = true;
											break;
										}
									}
								}
								else
								{
									PodcastPostItem podcastPostItem2 = current as PodcastPostItem;
									if (podcastPostItem2 != null && (podcastPostItem2.Status == PodcastPostItemStatus.Default || podcastPostItem2.Status == PodcastPostItemStatus.New) && (!hasVELLAVANFeature[0] || (hasVELLAVANFeature[0] && hasVELLAVANFeature[1]) || (hasVELLAVANFeature[0] && !hasVELLAVANFeature[1] && podcastPostItem2.Media.MediaType == MediaType.Video)))
									{
										isExistTransferDeviceTargetItems = true;
									}
								}
								if (isExistTransferDeviceTargetItems)
								{
									break;
								}
							}
						}
						mainVM.IsExistTransferDeviceTargetItems = isExistTransferDeviceTargetItems;
					}
				}
			}
			catch (Exception ex)
			{
				Podcast.Plugin.EvvinorLogger.Log(ex.Message);
			}
		}
		/// <summary>
		/// The selection is copied into a new list, so later selection changes do not alter the
		/// list that CopyPodcastArgs holds.
		/// </summary>
		internal void Copy()
		{
			List<object> list = new List<object>();
			foreach (object current in this.SelectedItems)
			{
				list.Add(current);
			}
			if (list.Count > 0)
			{
				CopyPodcastArgs copyPodcastArgs = new CopyPodcastArgs(list);
				this.PodCastCommand.Execute(copyPodcastArgs);
			}
		}

		private void Delete()
		{
			if (!this.ui_lsvChannels.HasItems)
			{
				return;
			}
			if (this.mainView != null)
			{
				this.mainView.Delete();
			}
		}
		/// <summary>
		/// Builds the playlist for a multi-selection in display order, not selection order. It
		/// takes the playable episodes that are themselves selected or that belong to a channel
		/// whose title matches a selected channel's title. Example: selected episode b2 and channel
		/// A, with A[a1 New, a2 NotDownloaded] and B[b1, b2 Default], give [a1, b2]. Duplicates are
		/// skipped.
		/// </summary>
		private List<PodcastPostItem> GetSortedPlayList()
		{
			List<PodcastPostItem> list = new List<PodcastPostItem>();
			foreach (object current in this.ui_lsvChannels.Items)
			{
				PodcastChannelInfo podcastChannelInfo = current as PodcastChannelInfo;
				if (podcastChannelInfo != null)
				{
					bool flag = false;
					foreach (object current2 in this.SelectedItems)
					{
						PodcastChannelInfo podcastChannelInfo2 = current2 as PodcastChannelInfo;
						if (podcastChannelInfo2 != null && podcastChannelInfo2.Title == podcastChannelInfo.Title)
						{
							flag = true;
							break;
						}
					}
					foreach (PodcastPostItem podcastPostItem in podcastChannelInfo.ChannelItemCollection)
					{
						if (podcastPostItem.IsSelected || flag)
						{
							if (podcastPostItem.Status == PodcastPostItemStatus.Default || podcastPostItem.Status == PodcastPostItemStatus.New)
							{
								if (!list.Contains(podcastPostItem))
								{
									list.Add(podcastPostItem);
								}
							}
						}
					}
				}
			}
			return list;
		}
		/// <summary>
		/// The flag is true unless some channel breaks it: an expanded channel with an unselected
		/// episode, an expanded empty channel that is unselected, or a collapsed channel that is
		/// unselected. An empty collection, or a DataContext that is not a ChannelListVM, leaves it
		/// true. The host buttons then follow the selection, so this needs mainView and its MainVM.
		/// Example: A collapsed and selected, with B expanded [b1 selected, b2 not], gives false.
		/// </summary>
		public void CheckIsAllSelected()
		{
			bool flag = true;
			ChannelListVM channelListVM = this.DataContext as ChannelListVM;
			if (channelListVM != null)
			{
				foreach (PodcastChannelInfo podcastChannelInfo in channelListVM.ChannelCollection)
				{
					if (podcastChannelInfo.IsExpanded && flag != false)
					{
						if (podcastChannelInfo.ChannelItemCollection.Count > 0)
						{
							foreach (PodcastPostItem podcastPostItem in podcastChannelInfo.ChannelItemCollection)
							{
								if (!podcastPostItem.IsSelected)
								{
									flag = false;
								}
							}
						}
						else if (!podcastChannelInfo.IsSelected)
						{
							flag = false;
						}
					}
					else
					{
						if (!podcastChannelInfo.IsSelected)
						{
							flag = false;
						}
					}
					if (!flag)
					{
						break;
					}
				}
			}
			this.IsAllSelected = flag;
			if (this.SelectedItems.Count <= 0)
			{
				this.mainView.ui_btnDelChannel.IsEnabled = false;
				MainVM mainVM = this.mainView.DataContext as MainVM;
				mainVM.IsExistTransferDeviceTargetItems = false;
				return;
			}
			this.mainView.ui_btnDelChannel.IsEnabled = true;
			this.CheckIsEnableOfTransferDeviceButton();
			this.mainView.Update_btnTransferDevice();
		}
		/// <summary>
		/// Writes the status bar summary. With a selection, each selected channel counts once. A
		/// channel none of whose episodes are selected adds all its playable episodes. Otherwise
		/// only the selected playable episodes count. Example: channel A selected with a1 also
		/// selected counts one channel and one episode, a1. With no selection, totals cover every
		/// displayed channel. Duration and size come from the channels' totals, but the count
		/// includes only playable episodes.
		/// </summary>
		private void UpdateDisplayStatusInfo()
		{
			if (this.mainView == null)
			{
				return;
			}
			this.mainView.DisplayStatusbar.Init();
			if (this.SelectedItems != null && this.SelectedItems.Count > 0)
			{
				List<PodcastChannelInfo> list = new List<PodcastChannelInfo>();
				bool flag = false;
				foreach (object current in this.SelectedItems)
				{
					PodcastChannelInfo podcastChannelInfo = current as PodcastChannelInfo;
					if (podcastChannelInfo != null)
					{
						this.mainView.DisplayStatusbar.ChannelSumValue++;
						flag = false;
						foreach (PodcastPostItem podcastPostItem in podcastChannelInfo.ChannelItemCollection)
						{
							if (this.SelectedItems.Contains(podcastPostItem))
							{
								flag = true;
								break;
							}
						}
						if (!flag)
						{
							list.Add(podcastChannelInfo);
						}
					}
				}
				foreach (object current2 in this.SelectedItems)
				{
					PodcastPostItem podcastPostItem2 = current2 as PodcastPostItem;
					if (podcastPostItem2 != null && (podcastPostItem2.Status == PodcastPostItemStatus.Default || podcastPostItem2.Status == PodcastPostItemStatus.New))
					{
						this.mainView.DisplayStatusbar.EpisodeSumValue++;
						this.mainView.DisplayStatusbar.FileLengthSumValue += podcastPostItem2.Media.Length;
						this.mainView.DisplayStatusbar.PlayTimeSumValue += podcastPostItem2.Media.Duration;
					}
				}
				foreach (PodcastChannelInfo current3 in list)
				{
					foreach (PodcastPostItem current4 in current3.ChannelItemCollection)
					{
						if (current4.Status == PodcastPostItemStatus.Default || current4.Status == PodcastPostItemStatus.New)
						{
							this.mainView.DisplayStatusbar.EpisodeSumValue++;
							this.mainView.DisplayStatusbar.FileLengthSumValue += current4.Media.Length;
							this.mainView.DisplayStatusbar.PlayTimeSumValue += current4.Media.Duration;
						}
					}
				}
				string channelCount;
				if (this.mainView.DisplayStatusbar.ChannelSumValue > 0)
				{
					// "{0:0,0}" always shows at least two digits, so counts under 10 use ToString
					// to avoid a leading zero (5 would show as "05"). Larger values get group
					// separators, for example 1234 shown as "1,234" under an English culture.
					channelCount = ((this.mainView.DisplayStatusbar.ChannelSumValue < 10) ? this.mainView.DisplayStatusbar.ChannelSumValue.ToString() : string.Format("{0:0,0}", this.mainView.DisplayStatusbar.ChannelSumValue));
					this.EpisodeCount = new StringBuilder((this.mainView.DisplayStatusbar.EpisodeSumValue < 10) ? this.mainView.DisplayStatusbar.EpisodeSumValue.ToString() : string.Format("{0:0,0}", this.mainView.DisplayStatusbar.EpisodeSumValue));
					// Total seconds are truncated to a whole number before being formatted as a
					// play length.
					this.Playtime = new StringBuilder(Podcast.Plugin.PluginHost.MetadataManager.GetPlayLengthString((long)((int)this.mainView.DisplayStatusbar.PlayTimeSumValue.TotalSeconds)));
					this.fileLength = new StringBuilder(string.Format("{0:0,0}", PodcastUtil.GetFileSize(this.mainView.DisplayStatusbar.FileLengthSumValue)));
					Podcast.Plugin.StatusBarMessage = string.Format(Res.MNU_PodcastCont, new object[]
					{
						this.EpisodeCount.ToString(),
						channelCount,
						this.Playtime.ToString(),
						this.fileLength.ToString()
					});
					return;
				}
				// No channel is selected, only episodes, so the message without a channel count is
				// used.
				this.EpisodeCount = new StringBuilder((this.mainView.DisplayStatusbar.EpisodeSumValue < 10) ? this.mainView.DisplayStatusbar.EpisodeSumValue.ToString() : string.Format("{0:0,0}", this.mainView.DisplayStatusbar.EpisodeSumValue));
				this.Playtime = new StringBuilder(Podcast.Plugin.PluginHost.MetadataManager.GetPlayLengthString((long)((int)this.mainView.DisplayStatusbar.PlayTimeSumValue.TotalSeconds)));
				this.fileLength = new StringBuilder(string.Format("{0:0,0}", PodcastUtil.GetFileSize(this.mainView.DisplayStatusbar.FileLengthSumValue)));
				Podcast.Plugin.StatusBarMessage = string.Format(Res.MSG_EpisodContentsInfo, this.EpisodeCount, this.Playtime, this.fileLength);
				return;
			}
			foreach (PodcastChannelInfo current5 in this.ui_lsvChannels.Items)
			{
				this.mainView.DisplayStatusbar.FileLengthSumValue += current5.TotalFileLength;
				this.mainView.DisplayStatusbar.PlayTimeSumValue += current5.TotalDuration;
				foreach (PodcastPostItem podcastPostItem3 in current5.ChannelItemCollection)
				{
					if (podcastPostItem3.Status == PodcastPostItemStatus.Default || podcastPostItem3.Status == PodcastPostItemStatus.New)
					{
						this.mainView.DisplayStatusbar.EpisodeSumValue++;
					}
				}
			}
			this.EpisodeCount = new StringBuilder((this.mainView.DisplayStatusbar.EpisodeSumValue < 10) ? this.mainView.DisplayStatusbar.EpisodeSumValue.ToString() : string.Format("{0:0,0}", this.mainView.DisplayStatusbar.EpisodeSumValue));
			this.Playtime = new StringBuilder(Podcast.Plugin.PluginHost.MetadataManager.GetPlayLengthString((long)((int)this.mainView.DisplayStatusbar.PlayTimeSumValue.TotalSeconds)));
			this.fileLength = new StringBuilder(string.Format("{0:0,0}", PodcastUtil.GetFileSize(this.mainView.DisplayStatusbar.FileLengthSumValue)));
			Podcast.Plugin.StatusBarMessage = string.Format(Res.MSG_EpisodContentsInfo, this.EpisodeCount.ToString(), this.Playtime.ToString(), this.fileLength.ToString());
		}

		/// <summary>
		/// Subscribes the channels that own the selection but are not yet subscribed. It returns
		/// false when none qualify or when the command reports Fail.
		/// </summary>
		private bool DoSubscription()
		{
			bool result = true;
			IList libraryAreaItemFromSelectedItems = this.GetLibraryAreaItemFromSelectedItems();
			IList list = new List<LibraryAreaItem>();
			foreach (PodcastChannelInfo podcastChannelInfo in libraryAreaItemFromSelectedItems)
			{
				if (!podcastChannelInfo.SubscriptChannel)
				{
					list.Add(podcastChannelInfo);
				}
			}
			if (list.Count > 0)
			{
				SubscriptionArgs subscriptionArgs = new SubscriptionArgs(list);
				this.PodCastCommand.Execute(subscriptionArgs);
				if (subscriptionArgs.Result == CommandResult.Fail)
				{
					result = false;
				}
			}
			else
			{
				result = false;
			}
			return result;
		}
		/// <summary>
		/// The mirror of DoSubscription: only subscribed owning channels are sent for cancellation,
		/// with the same false results.
		/// </summary>
		private bool CancelSubscription()
		{
			bool result = true;
			IList libraryAreaItemFromSelectedItems = this.GetLibraryAreaItemFromSelectedItems();
			IList list = new List<LibraryAreaItem>();
			foreach (PodcastChannelInfo podcastChannelInfo in libraryAreaItemFromSelectedItems)
			{
				if (podcastChannelInfo.SubscriptChannel)
				{
					list.Add(podcastChannelInfo);
				}
			}
			if (list.Count > 0)
			{
				CancelSubscriptionArgs cancelSubscriptionArgs = new CancelSubscriptionArgs(list);
				this.PodCastCommand.Execute(cancelSubscriptionArgs);
				if (cancelSubscriptionArgs.Result == CommandResult.Fail)
				{
					result = false;
				}
			}
			else
			{
				result = false;
			}
			return result;
		}
		/// <summary>
		/// Lists the channels behind the selection, each once. Selected channels come first in
		/// selection order. Each selected episode whose channel is not yet listed then adds its
		/// owning channel from the displayed rows. Example: selection [b1, channel A, a2] gives [A,
		/// B].
		/// </summary>
		private List<LibraryAreaItem> GetLibraryAreaItemFromSelectedItems()
		{
			List<LibraryAreaItem> list = new List<LibraryAreaItem>();
			foreach (object current in this.SelectedItems)
			{
				PodcastChannelInfo podcastChannelInfo = current as PodcastChannelInfo;
				if (podcastChannelInfo != null)
				{
					list.Add(podcastChannelInfo);
				}
			}
			foreach (object current2 in this.SelectedItems)
			{
				PodcastPostItem podcastPostItem = current2 as PodcastPostItem;
				if (podcastPostItem != null)
				{
					bool flag = false;
					foreach (PodcastChannelInfo current3 in list)
					{
						foreach (PodcastPostItem current4 in current3.ChannelItemCollection)
						{
							if (podcastPostItem.Equals(current4))
							{
								flag = true;
								break;
							}
						}
						if (flag)
						{
							break;
						}
					}
					if (!flag)
					{
						foreach (PodcastChannelInfo podcastChannelInfo2 in this.ui_lsvChannels.Items)
						{
							if (!list.Contains(podcastChannelInfo2))
							{
								foreach (PodcastPostItem current5 in podcastChannelInfo2.ChannelItemCollection)
								{
									if (podcastPostItem.Equals(current5))
									{
										flag = true;
										list.Add(podcastChannelInfo2);
										break;
									}
								}
								if (flag)
								{
									break;
								}
							}
						}
					}
				}
			}
			return list;
		}

		/// <summary>
		/// Stops the sidebar animation and shows the sum of UnreadCount over the displayed
		/// channels, with a sum of zero or less shown as 0.
		/// </summary>
		public void UpdateSideBarItem()
		{
			if (this.SidebarItem != null)
			{
				this.SidebarItem.IsUsedUpdateAnimation = false;
				int num = 0;
				foreach (PodcastChannelInfo podcastChannelInfo in this.ui_lsvChannels.Items)
				{
					num += podcastChannelInfo.UnreadCount;
				}
				this.SidebarItem.UpdateItemCount = ((num > 0) ? num : 0);
			}
		}

		/// <summary>
		/// Plays from the list. A multi-selection plays GetSortedPlayList from its first entry.
		/// Otherwise the target is the current row's episode. For a channel row it is the first
		/// playable episode of that channel, or, when none are downloaded, of that channel or a
		/// later one. The list then holds every playable episode of all displayed channels, and num
		/// counts those before the target. Example: A[a1 New, a2 NotDownloaded] and B[b1 Default,
		/// b2 New] with target b2 give list [a1, b1, b2] and index 2.
		/// </summary>
		public void Play()
		{
			List<PodcastPostItem> list = new List<PodcastPostItem>();
			int num = 0;
			bool flag = false;
			if (this.ui_lsvChannels.Items.Count < 1)
			{
				return;
			}
			if (this.SelectedItems.Count > 1)
			{
				list = this.GetSortedPlayList();
				num = 0;
			}
			else
			{
				PodcastPostItem podcastPostItemToPlay = null;
				TreeListViewItem treeListViewItem = this.ui_lsvChannels.CurrentSelectedItem as TreeListViewItem;
				if (treeListViewItem != null)
				{
					podcastPostItemToPlay = ((treeListViewItem.DataContext == null) ? treeListViewItem.Header : treeListViewItem.DataContext) as PodcastPostItem;
					if (podcastPostItemToPlay == null)
					{
						PodcastChannelInfo podcastChannelInfo = ((treeListViewItem.DataContext == null) ? treeListViewItem.Header : treeListViewItem.DataContext) as PodcastChannelInfo;
						if (podcastChannelInfo != null)
						{
							// When NotDownloadCount equals the episode count, no episode of this
							// channel is playable, so the search moves on to the following
							// channels.
							if (podcastChannelInfo.NotDownloadCount == podcastChannelInfo.ChannelItemCollection.Count)
							{
								podcastPostItemToPlay = this.FindNextPlayableEpisode(podcastChannelInfo);
							}
							else
							{
								foreach (PodcastPostItem current in podcastChannelInfo.ChannelItemCollection)
								{
									if (current.Status == PodcastPostItemStatus.Default || current.Status == PodcastPostItemStatus.New)
									{
										podcastPostItemToPlay = current;
										break;
									}
								}
							}
						}
					}
				}
				
				foreach (object current2 in this.ui_lsvChannels.Items)
				{
					PodcastChannelInfo podcastChannelInfo2 = current2 as PodcastChannelInfo;
					if (podcastChannelInfo2 != null)
					{
						foreach (PodcastPostItem current3 in podcastChannelInfo2.ChannelItemCollection)
						{
							if (current3.Status == PodcastPostItemStatus.Default || current3.Status == PodcastPostItemStatus.New)
							{
								list.Add(current3);
								if (podcastPostItemToPlay != null)
								{
									if (current3.Equals(podcastPostItemToPlay))
									{
										flag = true;
									}
									// num stops growing once the target is met. With no target,
									// num stays 0 and playback starts at the first entry.
									if (!flag)
									{
										num++;
									}
								}
							}
						}
					}
					
				}
			}
			// No command is sent when there is nothing playable.
			if (list.Count > 0)
			{
				PlayPostItemArgs playPostItemArgs = new PlayPostItemArgs(list, num);
				this.PodCastCommand.Execute(playPostItemArgs);
			}
		}
		/// <summary>
		/// Returns the first playable episode (Default or New) of the given channel or of any
		/// channel displayed after it, or null if there is none, including when the channel is not
		/// among the displayed rows.
		/// </summary>
		private PodcastPostItem FindNextPlayableEpisode(PodcastChannelInfo selectedChannel)
		{
			PodcastPostItem result = null;
			bool flag = false;
			foreach (object current in this.ui_lsvChannels.Items)
			{
				PodcastChannelInfo podcastChannelInfo = current as PodcastChannelInfo;
				if (podcastChannelInfo != null)
				{
					if (podcastChannelInfo.Equals(selectedChannel))
					{
						flag = true;
					}
					if (flag)
					{
						foreach (PodcastPostItem current2 in podcastChannelInfo.ChannelItemCollection)
						{
							if (current2.Status == PodcastPostItemStatus.Default || current2.Status == PodcastPostItemStatus.New)
							{
								result = current2;
								break;
							}
						}
						if (result != null)
						{
							break;
						}
					}
				}
			}
			return result;
		}
		/// <summary>
		/// Starts a drag only when the press landed on an already selected row. The selection is
		/// flattened to episodes in selection order: a channel adds all of its episodes, an episode
		/// adds itself, and duplicates are skipped. The helper gets thumbnail and drop-source
		/// callbacks, plus channel images when the host view is available. The playable subset is
		/// then reported with DragStartArgs.
		/// </summary>
		public void StartDrag(DragInfo dragInfo)
		{
			if (!this.IsDragging)
			{
				return;
			}
			List<PodcastPostItem> list = new List<PodcastPostItem>();
			foreach (object current in this.SelectedItems)
			{
				// The exact runtime type is compared here, so only objects whose type is
				// PodcastChannelInfo itself are expanded into their episodes.
				if (current.GetType() == typeof(PodcastChannelInfo))
				{
					PodcastChannelInfo podcastChannelInfo = current as PodcastChannelInfo;
					foreach (PodcastPostItem podcastPostItem in podcastChannelInfo.ChannelItemCollection)
					{
						if (!list.Contains(podcastPostItem))
						{
							list.Add(podcastPostItem);
						}
					}
				}
				else
				{
					PodcastPostItem podcastPostItem2 = current as PodcastPostItem;
					if (podcastPostItem2 != null && !list.Contains(podcastPostItem2))
					{
						list.Add(podcastPostItem2);
					}
				}
			}
			if (this.mainView == null)
			{
				PodcastDragDropHelper.OnStartPodcastDrag(dragInfo, list, new Converter<object, byte[]>(this.GetThumbnail), new Action<DataObject>(this.SetDropSource));
			}
			else
			{
				Dictionary<string, string> channelImage = this.mainView.GetChannelImage(list);
				PodcastDragDropHelper.OnStartPodcastDrag(dragInfo, list, new Converter<object, byte[]>(this.GetThumbnail), new Action<DataObject>(this.SetDropSource), channelImage);
			}
			List<PodcastPostItem> list3 = new List<PodcastPostItem>();
			for (int i = 0; i < list.Count; i++)
			{
				if (list[i].Status == PodcastPostItemStatus.Default || list[i].Status == PodcastPostItemStatus.New)
				{
					list3.Add(list[i]);
				}
			}
			if (list3.Count > 0)
			{
				DragStartArgs dragStartArgs = new DragStartArgs(list3);
				this.PodCastCommand.Execute(dragStartArgs);
				if (dragStartArgs.Result == CommandResult.Success)
				{
					list.Clear();
					list3.Clear();
				}
			}
		}

		/// <summary>
		/// Marks the drag data with a drag-info object stored under the IDragInfoObject type, for
		/// drop targets that look for it.
		/// </summary>
		private void SetDropSource(DataObject dobj)
		{
			dobj.SetData(typeof(IDragInfoObject), new PCPodcastDragInfoObject());
		}
		/// <summary>
		/// Every episode gets the same default podcast thumbnail from the application's resources,
		/// re-encoded as BMP bytes. A channel gets the raw bytes of its local image file when that
		/// file exists. Anything else gives null.
		/// </summary>
		protected byte[] GetThumbnail(object data)
		{
			if (data is PodcastPostItem)
			{
				byte[] result = null;
				Uri uri = new Uri("pack://application:,,,/Evvinor.Theme;Component/Images/Podcast/podcast_thumbnail_default.png");
				BmpBitmapEncoder bmpBitmapEncoder = new BmpBitmapEncoder();
				bmpBitmapEncoder.Frames.Add(BitmapFrame.Create(uri));
				using (MemoryStream memoryStream = new MemoryStream())
				{
					bmpBitmapEncoder.Save(memoryStream);
					result = memoryStream.ToArray();
				}
				return result;
			}
			PodcastChannelInfo podcastChannelInfo = data as PodcastChannelInfo;
			if (podcastChannelInfo != null)
			{
				FileInfo fileInfo = new FileInfo(podcastChannelInfo.LocalImagePath);
				if (fileInfo.Exists)
				{
					return File.ReadAllBytes(fileInfo.FullName);
				}
			}
			return null;
		}
		/// <summary>
		/// Runs the same Explorer-file check as Drop while the pointer moves over the list, through
		/// the drag-drop helper.
		/// </summary>
		public void DragOver(DropInfo dropInfo)
		{
			List<string> list = new List<string>();
			PodcastDragDropHelper.AvailableDragDropFromExplorer(dropInfo, ref list);
		}
		/// <summary>
		/// Collects the dropped file paths through the helper and adds them to the podcast
		/// database. The channel list data is reloaded only when the database reports success.
		/// </summary>
		public void Drop(DropInfo dropInfo)
		{
			List<string> list = new List<string>();
			PodcastDragDropHelper.AvailableDragDropFromExplorer(dropInfo, ref list);
			if (Podcast.Plugin.PluginHost.PodcastDB.AddItem(list))
			{
				ChannelListVM channelListVM = this.DataContext as ChannelListVM;
				if (channelListVM != null)
				{
					channelListVM.InitializeChannelListData();
				}
			}
		}

		/// <summary>
		/// Only the Release Date header sorts. The first click on it sorts ascending and stores
		/// that direction, and each later click flips it. The direction lives in a static
		/// dictionary on PodcastManagerView, so it carries over between view instances. Header
		/// templates of all sortable columns are then reset, and the clicked header gets the arrow
		/// template for the new direction.
		/// </summary>
		private void TreeListView_ColumnHeader_Click(object sender, RoutedEventArgs e)
		{
			GridViewColumnHeader gridViewColumnHeader = e.OriginalSource as GridViewColumnHeader;
			if (gridViewColumnHeader == null || gridViewColumnHeader.Content == null)
			{
				return;
			}
			if (!gridViewColumnHeader.Content.ToString().Equals(Res.MNU_ReleaseDate))
			{
				return;
			}
			string text = gridViewColumnHeader.Content.ToString();
			ListSortDirection listSortDirection = ListSortDirection.Descending;
			if (!PodcastManagerView.TreeListViewSortDic.ContainsKey(text))
			{
				listSortDirection = ListSortDirection.Ascending;
				PodcastManagerView.TreeListViewSortDic.Add(text, listSortDirection);
			}
			else
			{
				listSortDirection = PodcastManagerView.TreeListViewSortDic[text];
				if (listSortDirection == ListSortDirection.Ascending)
				{
					listSortDirection = ListSortDirection.Descending;
				}
				else
				{
					listSortDirection = ListSortDirection.Ascending;
				}
				PodcastManagerView.TreeListViewSortDic[text] = listSortDirection;
			}
			this.Sorting(text, listSortDirection);
			foreach (SortableGridViewColumn sortableGridViewColumn in this.ui_lsvChannels.Columns)
			{
				if (!string.IsNullOrEmpty(sortableGridViewColumn.HeaderInfo))
				{
					// Clearing the old template first removes the arrow from whichever column
					// showed it before. PlayingTime takes the right-aligned template and the rest
					// the default one.
					sortableGridViewColumn.ClearValue(GridViewColumn.HeaderTemplateProperty);
					if (sortableGridViewColumn.HeaderInfo.Equals(Res.MNU_PlayingTime))
					{
						sortableGridViewColumn.HeaderTemplate = (base.FindResource("dtp_gvcRightHeaderTemplate") as DataTemplate);
					}
					else
					{
						sortableGridViewColumn.HeaderTemplate = (base.FindResource("dtp_gvcHeaderTemplate") as DataTemplate);
					}
				}
			}
			if (text.Equals(Res.MNU_PlayingTime))
			{
				if (listSortDirection == ListSortDirection.Ascending)
				{
					gridViewColumnHeader.ContentTemplate = (base.FindResource("dtp_gvcHeaderRightArrowUp") as DataTemplate);
					return;
				}
				gridViewColumnHeader.ContentTemplate = (base.FindResource("dtp_gvcHeaderRightArrowDown") as DataTemplate);
				return;
			}
			else
			{
				if (listSortDirection == ListSortDirection.Ascending)
				{
					gridViewColumnHeader.ContentTemplate = (base.FindResource("dtp_gvcHeaderArrowUp") as DataTemplate);
					return;
				}
				gridViewColumnHeader.ContentTemplate = (base.FindResource("dtp_gvcHeaderArrowDown") as DataTemplate);
			}
		}
		/// <summary>
		/// Only Release Date is handled. The direction goes to the view model's SortingCommand,
		/// which needs the DataContext to be a ChannelListVM.
		/// </summary>
		private void Sorting(string header, ListSortDirection direction)
		{
			if (header.Equals(Res.MNU_ReleaseDate))
			{
				ChannelListVM channelListVM = this.DataContext as ChannelListVM;
				channelListVM.SortingCommand.Execute(direction);
			}
		}

	}
}
