/*
 * Code-behind for a WPF view that lists one podcast channel's episodes in ui_lsvPost and turns
 * user input into requests to the surrounding application. Keys, clicks, row and header context
 * menus, per-row buttons and drags each build an argument object (PlayPostItemArgs, DownloadArgs,
 * SelectPostArgs and so on) and pass it to PodCastCommand, which is bound to the DataContext's
 * Command property. On Loaded the view finds its PodcastManagerView ancestor and the
 * ThumbnailSubView below it. It attaches list, key and collection handlers there, and Unloaded
 * removes them again. Selection changes are mirrored into the main view's buttons, its status bar
 * and the channel lists that appear when this view is hidden. The column layout is stored in
 * Settings as resource-name strings, and columnList holds the columns that are currently hidden.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.IO;
using System.Windows.Threading;
using Evvinor.Interface.Multimedia;
using Evvinor.Interface.Util;
using Evvinor.Common.Util;
using Evvinor.Locale.Resources;
using Evvinor.Plugin.Podcast.Commands;
using Evvinor.Plugin.Podcast.Common;
using Evvinor.Plugin.Podcast.Model;
using Evvinor.Plugin.Podcast.Properties;
using Evvinor.Plugin.Podcast.View.Popup;
using Evvinor.Plugin.Podcast.View.SubView;
using Evvinor.Plugin.Podcast.ViewModel;
using Evvinor.UI.Controls;
using Evvinor.UI.Dialogs;
using Evvinor.UI.Util;
using GongSolutions.Wpf.DragDrop;
using System.Collections;
using System.Collections.Generic;

using DependencyProperty = System.Windows.DependencyProperty;

namespace Evvinor.Plugin.Podcast.View
{
    /// <summary>
    /// Interaction logic for ChannelView.xaml
    /// </summary>
    public partial class ChannelView : UserControl, IDragSource, IDropTarget
    {
        #region Property

        /// <summary>
        /// Backing field for the command that receives every request from this view. The property
        /// has no public setter; its value comes only from the binding to the DataContext's Command
        /// property made in ChannelView_Loaded. Until the first Loaded it holds the default null.
        /// </summary>
        public static readonly DependencyProperty PodCastCommandProperty =
        DependencyProperty.Register("PodCastCommand", typeof(ICommand), typeof(ChannelView)
            , new PropertyMetadata(null));

        /// <summary>
        /// Every action in this view wraps its data in its own argument class and hands it to
        /// Execute on this one command, instead of calling separate commands.
        /// </summary>
        public ICommand PodCastCommand
        {
            get { return (ICommand)GetValue(PodCastCommandProperty); }
        }

        /// <summary>
        /// True when every row of ui_lsvPost is selected. The selection handler and the select-all
        /// and deselect actions keep it current, and ContextMenu_Opened reads it to disable Select
        /// All.
        /// </summary>
        public static readonly DependencyProperty IsAllSelectedProperty =
            DependencyProperty.Register("IsAllSelected", typeof(bool), typeof(ChannelView)
                                                , new PropertyMetadata(false));

        public bool IsAllSelected
        {
            get { return (bool)GetValue(IsAllSelectedProperty); }
            set { SetValue(IsAllSelectedProperty, value); }
        }

        /// <summary>
        /// Bound in ChannelView_Loaded to the DataContext's CurrentGroupingType. Each change is
        /// pushed to the grouping radio buttons through OnGroupingTypeChanged.
        /// </summary>
        public static readonly DependencyProperty GroupingTypeProperty =
            DependencyProperty.Register("GroupingType", typeof(GroupingKind), typeof(ChannelView)
                                    , new PropertyMetadata(GroupingKind.None, OnGroupingTypeChanged));

        /// <summary>
        /// Static change callback required by the dependency property system. It forwards the new
        /// GroupingKind to the ChannelView instance whose value changed.
        /// </summary>
        private static void OnGroupingTypeChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            ChannelView channelView = o as ChannelView;
            if (channelView != null)
            {
                channelView.ChangedGroupingType((GroupingKind)e.NewValue);
            }
        }

        public GroupingKind GroupingType
        {
            get { return (GroupingKind)GetValue(GroupingTypeProperty); }
            set { SetValue(GroupingTypeProperty, value); }
        }

        #endregion

        /// <summary>
        /// Cached PodcastManagerView ancestor, found by walking up the visual tree. It is set in
        /// ChannelView_Loaded, looked up on demand when the view becomes visible, and cleared in
        /// Unloaded. It stays null when the view is not hosted inside that window, which is why
        /// many uses check it first.
        /// </summary>
        private PodcastManagerView _mainView = null;
        /// <summary>
        /// Pool of the columns that are not shown. While InitListViewColumns and
        /// InitializeColumn_Click run, it briefly holds the visible order and is then replaced by
        /// the unmatched columns. AddListViewColumn takes columns out of the pool and
        /// RemoveListViewColumn puts them back.
        /// </summary>
        private List<GridViewColumn> columnList = new List<GridViewColumn>();

        /// <summary>
        /// MainVM read from the main view's DataContext. It is kept so that the
        /// MainViewChangedEvent subscription can be removed again in Unloaded.
        /// </summary>
        private MainVM _mainVM;
        /// <summary>
        /// Thumbnail channel list found under the main view. Its item order drives the
        /// previous/next channel buttons, and its CollectionChanged event re-evaluates them.
        /// </summary>
        private ThumbnailSubView _thumbView;
        /// <summary>
        /// Grid index of the column header whose context menu was opened last. AddListViewColumn
        /// inserts a re-shown column at this position, using 2 as the lowest position.
        /// </summary>
        private int iClickedHeaderIndex = 0;

        #region Constructors

        public ChannelView()
        {
            // InitializeComponent must run first so that ui_lsvPost and its GridView exist before
            // handlers are attached and the columns are reordered.
            InitializeComponent();

            // Loaded attaches the list and key handlers and Unloaded detaches them. Because they
            // are paired this way, a view that is loaded again does not collect duplicate
            // handlers.
            this.Loaded += new RoutedEventHandler(ChannelView_Loaded);
            this.Unloaded += new RoutedEventHandler(ChannelView_Unloaded);

            this.IsVisibleChanged += new DependencyPropertyChangedEventHandler(ChannelView_IsVisibleChanged);

            // This handler is attached here rather than in Loaded, so it stays for the control's
            // whole lifetime and Unloaded never removes it.
            this.ui_lsvPost.PreviewMouseLeftButtonUp += new MouseButtonEventHandler(ui_lsvPost_PreviewMouseLeftButtonUp);
           
            // Column order and widths are restored from Settings at construction, before the view
            // is first shown.
            InitListViewColumns();
        }

        /// <summary>
        /// Only a release whose original source is a Grid element clears the selection. Marking the
        /// event handled stops the list from processing that release any further, while releases on
        /// other elements pass through untouched.
        /// </summary>
        void ui_lsvPost_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (e.OriginalSource is Grid)
            {
                //마우스 왼쪽 클릭을 했을 경우에도 선택해지 하기 위해서 사용한다.
                ui_lsvPost.UnselectAll();
                e.Handled = true;
            }
        }

        void ChannelView_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // On becoming visible, the selection is reset to the first row if one exists. The main
            // view's delete button then follows whether anything is selected. For example, five
            // episodes give a selected first row and an enabled button, while an empty list leaves
            // nothing selected and the button disabled.
            if ((bool)e.NewValue) //보이는 상태가 되었을 경우
            {
                ui_lsvPost.SelectedItems.Clear();

                if (ui_lsvPost.SelectedItems == null || ui_lsvPost.SelectedItems.Count == 0)
                {
                    if (ui_lsvPost.SelectedItems == null || ui_lsvPost.SelectedItems.Count == 0)
                    {
                        if (ui_lsvPost.Items.Count > 0)
                        {
                            ui_lsvPost.SelectedItem = ui_lsvPost.Items[0];
                        }
                    }
                }

                #region Select Item

                // Visibility can change before Loaded has run, so the main view is looked up here
                // if it has not been cached yet.
                if (_mainView == null)
                {
                    _mainView = VisualTreeSearch.FindParentControlOfType(this, typeof(PodcastManagerView)) as
                                PodcastManagerView;
                }

                if (ui_lsvPost.SelectedItems.Count > 0)
                {
                    if (_mainView != null)
                    {
                        _mainView.ui_btnDelChannel.IsEnabled = true;
                    }
                }
                else
                {
                    if (_mainView != null)
                    {
                        _mainView.ui_btnDelChannel.IsEnabled = false;
                    }
                }
                #endregion
            }
            else  //보이지 나타나 상태가 되었을 경우
            {
                // On hiding, the selection is handed back to whichever channel list is showing.
                // When the thumbnail list is visible, every selected channel is cleared and only
                // this view's channel is selected.
                if (_thumbView != null && _thumbView.IsVisible)
                {
                    ChannelInfoVM channelInfoVM = this.DataContext as ChannelInfoVM;
                    if (channelInfoVM != null)
                    {
                        foreach (PodcastChannelInfo item in _thumbView.ui_lsvChannels.SelectedItems)
                        {
                            item.IsSelected = false;
                        }

                        _thumbView.ui_lsvChannels.UnselectAll();

                        _thumbView.ui_lsvChannels.SelectedItem = channelInfoVM.ChannelInfo;
                    }
                }
                else
                { 
                    // Otherwise the tree list is synchronised. Without a ChannelInfoVM that
                    // carries a channel there is nothing to select, and the method returns before
                    // reaching SetMoveButtonEnabled.
                    ChannelInfoVM channelInfoVM = this.DataContext as ChannelInfoVM;
                    if (channelInfoVM == null)
                    {
                        return;
                    }

                    if (channelInfoVM.ChannelInfo == null)
                    {
                        return;
                    }

                    // isUseCheckBoxEvent is switched off around UnselectAll so the tree's checkbox
                    // handling does not react to the bulk deselection, then switched back on.
                    _mainView.MainListView.TreeListSubView.isUseCheckBoxEvent = false;
                    _mainView.MainListView.TreeListSubView.UnselectAll();
                    _mainView.MainListView.TreeListSubView.isUseCheckBoxEvent = true;

                    // With no episode selected, the channel row itself is selected in the tree.
                    // Every channel's IsSelected is cleared on the way, so only the matching
                    // channel ends up selected.
                    if (ui_lsvPost.SelectedItem == null)
                    {
                        foreach (object o in _mainView.MainListView.TreeListSubView.ui_lsvChannels.Items)
                        {
                            PodcastChannelInfo channelItem = o as PodcastChannelInfo;

                            if (channelItem != null)
                            {
                                channelItem.IsSelected = false;
                                if (channelItem.Equals(channelInfoVM.ChannelInfo))
                                {
                                    _mainView.MainListView.TreeListSubView.Select(channelItem);
                                }
                            }
                        }
                    }
                    else
                    {
                        // With episodes selected, each selected post is selected in the tree
                        // instead. This only happens when the channel's row container exists;
                        // ContainerFromItem returns null for an item that has no generated
                        // container.
                        foreach (object o in _mainView.MainListView.TreeListSubView.ui_lsvChannels.Items)
                        {
                            PodcastChannelInfo channelItem = o as PodcastChannelInfo;

                            if (channelItem != null)
                            {
                                channelItem.IsSelected = false;
                                if (channelItem.Equals(channelInfoVM.ChannelInfo))
                                {
                                    TreeListViewItem item =  _mainView.MainListView.TreeListSubView.ui_lsvChannels.ItemContainerGenerator.ContainerFromItem(channelItem) as TreeListViewItem;

                                    if (item != null)
                                    {
                                        foreach (PodcastPostItem post in ui_lsvPost.SelectedItems)
                                        {

                                            _mainView.MainListView.TreeListSubView.Select(post);
                                        }

                                    }
                                }
                            }
                        }
                    }
                }
            }

            // Both branches fall through to here, so previous/next availability is recomputed
            // after every visibility change that does not return early.
            SetMoveButtonEnabled();
        }

        void ChannelView_Unloaded(object sender, RoutedEventArgs e)
        {
            // Re-attaching Loaded undoes the self-removal in ChannelView_Loaded. Without it, the
            // view would not wire itself up again the next time it enters the tree.
            if (!this.IsLoaded)
            {
                this.Loaded += new RoutedEventHandler(ChannelView_Loaded);
            }

            // The cached main view is dropped and looked up again on the next Loaded.
            if (_mainView != null)
            {
                _mainView = null;
            }

            // Handlers on the longer-lived MainVM and thumbnail list are removed so those objects
            // stop calling into a view that has left the tree.
            if (_mainVM != null)
            {
                _mainVM.MainViewChangedEvent -= mainVm_MainViewChangedEvent;
            }

            if (_thumbView != null)
            {
                ((System.Collections.Specialized.INotifyCollectionChanged)_thumbView.ui_lsvChannels.Items).CollectionChanged -= ChannelView_CollectionChanged;
            }


            // These lines mirror the += lines in ChannelView_Loaded. A handler added there but not
            // removed here would fire twice after a reload.
            ui_lsvPost.SelectionChanged -= ui_lsvPost_SelectionChanged;
            ui_lsvPost.MouseRightButtonDown -= ui_lsvPost_MouseRightButtonDown;
            ui_lsvPost.PreviewMouseLeftButtonDown -= ui_lsvPost_PreviewMouseLeftButtonDown;
            ui_lsvPost.MouseDoubleClick -= ui_lsvPost_MouseDoubleClick;
            this.PreviewKeyDown -= ChannelView_PreviewKeyDown;
        }

        void ChannelView_Loaded(object sender, RoutedEventArgs e)
        {
            // The handler detaches itself once the view is loaded, and ChannelView_Unloaded
            // re-attaches it when the view leaves the tree.
            if (this.IsLoaded)
            {
                this.Loaded -= new RoutedEventHandler(ChannelView_Loaded);
            }

            // Create the binding expression for PodCastCommand
            SetBinding(PodCastCommandProperty, "Command");
            // Both bindings use the DataContext as their source, so requests and grouping only
            // work when the DataContext exposes Command and CurrentGroupingType properties.
            SetBinding(GroupingTypeProperty, "CurrentGroupingType");

            ui_lsvPost.SelectionChanged += ui_lsvPost_SelectionChanged;
            ui_lsvPost.MouseRightButtonDown += ui_lsvPost_MouseRightButtonDown;
            ui_lsvPost.PreviewMouseLeftButtonDown += ui_lsvPost_PreviewMouseLeftButtonDown;
            ui_lsvPost.MouseDoubleClick += ui_lsvPost_MouseDoubleClick;


            // The main view is an ancestor in the visual tree, so it can only be found once the
            // control has been loaded into that tree.
            _mainView = VisualTreeSearch.FindParentControlOfType(this, typeof(PodcastManagerView)) as
                                PodcastManagerView;

            if (_mainView != null)
            {
                // The delete and download buttons are enabled exactly when a row is selected. The
                // selection handler repeats this same chained assignment.
                _mainView.ui_btnDelChannel.IsEnabled = _mainView.ui_btnDownload.IsEnabled
                    = ui_lsvPost.SelectedItem != null;

                CheckIsEnableOfTransferDeviceButton();

                _mainVM = _mainView.DataContext as MainVM;
            }

            // The thumbnail sub view is searched among the main list view's descendants. Without a
            // main view there is no thumbnail view either.
            _thumbView = _mainView == null ? null : VisualTreeSearch.GetDescendantByType(_mainView.MainListView, typeof(ThumbnailSubView)) as ThumbnailSubView;
            // Listening to the thumbnail list's item changes keeps the previous/next buttons
            // correct when channels are added or removed.
            if (_thumbView != null)
            {
                ((System.Collections.Specialized.INotifyCollectionChanged)_thumbView.ui_lsvChannels.Items).CollectionChanged += new System.Collections.Specialized.NotifyCollectionChangedEventHandler(ChannelView_CollectionChanged);
            }
            this.PreviewKeyDown += new KeyEventHandler(ChannelView_PreviewKeyDown);

            if (_mainVM != null)
            {
                // This subscription is what moves keyboard focus to the episode list whenever the
                // main view switches to the channel page.
                _mainVM.MainViewChangedEvent += mainVm_MainViewChangedEvent;
            }
        }

        /// <summary>
        /// Only PageType.Channel moves focus. The Focus call is queued at Background priority,
        /// which the dispatcher runs after higher-priority work such as layout and rendering, so it
        /// happens after the page switch has been processed.
        /// </summary>
        void mainVm_MainViewChangedEvent(PageType type)
        {
            if (type.Equals(PageType.Channel))
            {
                this.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(
                    () =>
                    {
                        ui_lsvPost.Focus();
                    })
                );
            }
        }

        /// <summary>
        /// Any change to the thumbnail channel list can change this channel's position in it, so
        /// the move buttons are re-evaluated.
        /// </summary>
        void ChannelView_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            SetMoveButtonEnabled();
        }

        /// <summary>
        /// Sets IsPreviousMovable and IsNextMovable on the ChannelInfoVM from this channel's
        /// position in the thumbnail list. With three channels, index 0 gives previous false and
        /// next true, index 2 gives true and false, and index 1 gives both true. With one channel
        /// or none, both are false. An index of -1, meaning the channel is not in the list, lands
        /// in the last branch and enables both.
        /// </summary>
        private void SetMoveButtonEnabled()
        {
            ChannelInfoVM channelInfoVM = this.DataContext as ChannelInfoVM;
            if (_thumbView == null || channelInfoVM == null)
            {
                return;
            }

            if (_thumbView.ui_lsvChannels.Items.Count <= 1)
            {
                channelInfoVM.IsPreviousMovable = false;
                channelInfoVM.IsNextMovable = false;
                return;
            }
            int index = _thumbView.ui_lsvChannels.Items.IndexOf(channelInfoVM.ChannelInfo);

            if (index == 0)
            {
                channelInfoVM.IsPreviousMovable = false;
                channelInfoVM.IsNextMovable = true;
                return;
            }
            else if (index == _thumbView.ui_lsvChannels.Items.Count - 1)
            {
                channelInfoVM.IsPreviousMovable = true;
                channelInfoVM.IsNextMovable = false;
                return;
            }
            else
            {
                channelInfoVM.IsPreviousMovable = true;
                channelInfoVM.IsNextMovable = true;
                return;
            }

        }
        #endregion

        #region Events

        /// <summary>
        /// Player shortcuts are handled in the preview phase, so they run before the list's own key
        /// handling. The event is not marked handled, so the list still receives the keys
        /// afterwards.
        /// </summary>
        private void ChannelView_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                if (ui_lsvPost.SelectedItem != null)
                {
                    PodcastPostItem postItem = ui_lsvPost.SelectedItem as PodcastPostItem;
                    // Return plays only a playable episode (Default or New). It skips the case
                    // where that episode's file is already the player's source and is playing. If
                    // that file is paused, or another file is loaded, Play() builds the list
                    // starting at this episode.
                    if (postItem != null
                        && (postItem.Status == PodcastPostItemStatus.Default || postItem.Status == PodcastPostItemStatus.New)
                        && (!postItem.Media.FilePath.Equals(Podcast.Plugin.PluginHost.Player.Source)
                        || Podcast.Plugin.PluginHost.Player.CurrentPlayState != PlayStates.Playing))
                    {
                        Play();
                    }
                }
            }
            else if (e.Key == Key.Space)
            {
                // Space toggles between playing and paused. In any other play state it does
                // nothing.
                if (Podcast.Plugin.PluginHost.Player.CurrentPlayState == PlayStates.Playing)
                {
                    Podcast.Plugin.PluginHost.Player.Pause();
                }
                else if (Podcast.Plugin.PluginHost.Player.CurrentPlayState == PlayStates.Paused)
                {
                    Podcast.Plugin.PluginHost.Player.Play();
                }
            }
            else if (e.Key == Key.Left)
            {
                // Left and Right step to the previous and next track only while the player is not
                // stopped.
                if (Podcast.Plugin.PluginHost.Player.CurrentPlayState != PlayStates.Stopped)
                {
                    Podcast.Plugin.PluginHost.Player.PlayPrev();
                }
            }
            else if (e.Key == Key.Right)
            {
                if (Podcast.Plugin.PluginHost.Player.CurrentPlayState != PlayStates.Stopped)
                {
                    Podcast.Plugin.PluginHost.Player.PlayNext();
                }
            }
        }

        /// <summary>
        /// A double click outside a row finds no MultiDragListViewItem ancestor and is ignored. On
        /// a row, a playable episode is played and anything else goes to DownloadEpisode, which
        /// acts only on NotDownloaded items.
        /// </summary>
        void ui_lsvPost_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            //Check clicked item
            MultiDragListViewItem clickedItem
                        = VisualTreeSearch.FindParentControlOfType(e.OriginalSource, typeof(MultiDragListViewItem))
                        as MultiDragListViewItem;

            if (clickedItem == null)
            {
                return;
            }

            PodcastPostItem postItem = ui_lsvPost.SelectedItem as PodcastPostItem;
            if (postItem != null)
            {
                if (postItem.Status == PodcastPostItemStatus.Default || postItem.Status == PodcastPostItemStatus.New)
                {
                    Play();
                }
                else
                {
                    DownloadEpisode();
                }
            }
        }

        /// <summary>
        /// This runs in the preview phase, before the list changes its selection for this press.
        /// The drag helper therefore receives the pressed element together with the selection as it
        /// was before the press.
        /// </summary>
        void ui_lsvPost_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (e.OriginalSource != null)
            {
                PodcastDragDropHelper.CheckIsOnDraggableControl(e.OriginalSource as FrameworkElement);
                PodcastDragDropHelper.CheckPointIsInSelectedItems(e.OriginalSource as FrameworkElement,
                                                                 ui_lsvPost.SelectedItems);
            }
        }

        /// <summary>
        /// A right press whose original source is the ScrollViewer, rather than a row, clears the
        /// selection. The list is focused in either case, so keyboard commands and the context menu
        /// act on it.
        /// </summary>
        void ui_lsvPost_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (e.OriginalSource is ScrollViewer)
            {
                ui_lsvPost.UnselectAll();
            }

            ui_lsvPost.Focus();
        }

        // 항상 주의 할것 
        private void ui_lsvPost_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            MultiDragListView lView = sender as MultiDragListView;
            if (lView == null) return;

            // Example: four rows with four selected set IsAllSelected true, and four rows with
            // three selected set it false. An empty list compares 0 == 0 and therefore also sets
            // it true.
            if (lView.Items.Count == lView.SelectedItems.Count)
            {
                IsAllSelected = true;
            }
            else
            {
                IsAllSelected = false;
            }

            // Status bar totals follow the selection, so they are rebuilt on every change.
            UpdateDisplayStatusInfo();
            
            #region Select Item

            if (_mainView != null)
            {
                _mainView.ui_btnDelChannel.IsEnabled = _mainView.ui_btnDownload.IsEnabled
                    = ui_lsvPost.SelectedItem != null;

                CheckIsEnableOfTransferDeviceButton();
            }
            #endregion

            // Selection is reported to the command only when it is not empty, so clearing the
            // selection sends no request.
            if (ui_lsvPost.SelectedItems != null && ui_lsvPost.SelectedItems.Count > 0)
            {
                SelectPostArgs args = new SelectPostArgs();
                args.SelectedPost = ui_lsvPost.SelectedItems;

                this.PodCastCommand.Execute(args);
            }
        }

        /// <summary>
        /// Sets MainVM.IsExistTransferDeviceTargetItems to true when transfer devices are usable
        /// and at least one selected episode is playable; the loop stops at the first such item. It
        /// dereferences _mainView without a check, and both callers call it only after confirming
        /// that _mainView is set.
        /// </summary>
        private void CheckIsEnableOfTransferDeviceButton()
        {
            MainVM mainVm = _mainView.DataContext as MainVM;
            if (mainVm != null)
            {
                bool isExistTransferTarget = false;

                if (PodcastUtil.IsUseableTransferDevice
                    && ui_lsvPost.SelectedItems != null)
                {
                    foreach (PodcastPostItem item in ui_lsvPost.SelectedItems)
                    {
                        if (item.Status == PodcastPostItemStatus.Default
                            || item.Status == PodcastPostItemStatus.New)
                        {
                            isExistTransferTarget = true;
                        }

                        if (isExistTransferTarget)
                        {
                            break;
                        }
                    }
                }

                mainVm.IsExistTransferDeviceTargetItems = isExistTransferTarget;
            }
        }

        

        /// <summary>
        /// Fills the main status bar with totals and then sets a summary message. With a selection
        /// the totals cover the selected rows, otherwise every row, and in both cases only playable
        /// episodes are counted. Nothing happens for an empty list or when there is no main view.
        /// </summary>
        public void UpdateDisplayStatusInfo()
        {
            if (_mainView != null && ui_lsvPost.Items.Count > 0)
            {
                _mainView.DisplayStatusbar.Init();
                IList targetList = ui_lsvPost.SelectedItems.Count > 0 ? ui_lsvPost.SelectedItems : ui_lsvPost.Items;
                foreach (PodcastPostItem item in targetList)
                {
                    if (item.Status == PodcastPostItemStatus.Default
                        || item.Status == PodcastPostItemStatus.New)
                    {
                        // Count, byte length and duration are added onto the status bar's values
                        // after Init has been called on it.
                        _mainView.DisplayStatusbar.EpisodeSumValue++;
                        _mainView.DisplayStatusbar.FileLengthSumValue += item.Media.Length;
                        _mainView.DisplayStatusbar.PlayTimeSumValue += item.Media.Duration;
                    }
                }

                // The "0,0" custom format forces at least two digits, so a single digit would show
                // a leading zero (5 becomes "05"). Values below 10 therefore use plain ToString.
                // Larger values get the current culture's group separator, for example 1234
                // becomes "1,234".
                string episodeNumber = _mainView.DisplayStatusbar.EpisodeSumValue < 10
                                            ? _mainView.DisplayStatusbar.EpisodeSumValue.ToString()
                                            : string.Format("{0:0,0}", _mainView.DisplayStatusbar.EpisodeSumValue);
                // The int cast drops fractional seconds; for example, a total of 90.7 seconds is
                // passed as 90.
                string time =
                    Podcast.Plugin.PluginHost.MetadataManager.GetPlayLengthString(
                        (int)_mainView.DisplayStatusbar.PlayTimeSumValue.TotalSeconds);
                string capacity = PodcastUtil.GetFileSize(_mainView.DisplayStatusbar.FileLengthSumValue);
                Podcast.Plugin.StatusBarMessage = string.Format(Res.MSG_EpisodContentsInfo, episodeNumber, time, capacity); // 이피소드 X개, 재생 시간  XXX시간, XX분, XX초, X.X GB
            }
        }

        
        
        #region HeaderContextMenu Events

        /// <summary>
        /// A header click only switches the arrow template and MySortedType on the clicked column.
        /// Headers without a SortableGridViewColumn, and the column whose HeaderInfo is empty, are
        /// ignored.
        /// </summary>
        private void ui_lsvPostColumnHeader_Click(object sender, RoutedEventArgs e)
        {
            GridViewColumnHeader column = e.OriginalSource as GridViewColumnHeader;
            if (column == null) return;

            SortableGridViewColumn sortableColumn = column.Column as SortableGridViewColumn;
            if (sortableColumn == null) return;

            if (string.IsNullOrEmpty(sortableColumn.HeaderInfo)) return;

            GridView view = ui_lsvPost.View as GridView;
            DataTemplate templateHeader = this.FindResource("dtp_gvcHeaderTemplate") as DataTemplate;
            DataTemplate templateRightHeader = this.FindResource("dtp_gvcRightHeaderTemplate") as DataTemplate;

            // The playing-time column uses right-aligned template variants. The toggle works like
            // this: ASC becomes DESC with the up-arrow template, and any other value becomes ASC
            // with the down-arrow template.
            if (sortableColumn.HeaderInfo.Equals(Res.MNU_PlayingTime))
            {
                if (sortableColumn.MySortedType == SortedType.ASC)
                {
                    sortableColumn.HeaderTemplate = this.FindResource("dtp_gvcHeaderRightArrowUp") as DataTemplate;
                    sortableColumn.MySortedType = SortedType.DESC;
                }
                else
                {
                    sortableColumn.HeaderTemplate = this.FindResource("dtp_gvcHeaderRightArrowDown") as DataTemplate;
                    sortableColumn.MySortedType = SortedType.ASC;
                }
            }
            else
            {
                if (sortableColumn.MySortedType == SortedType.ASC)
                {
                    sortableColumn.HeaderTemplate = this.FindResource("dtp_gvcHeaderArrowUp") as DataTemplate;
                    sortableColumn.MySortedType = SortedType.DESC;
                }
                else
                {
                    sortableColumn.HeaderTemplate = this.FindResource("dtp_gvcHeaderArrowDown") as DataTemplate;
                    sortableColumn.MySortedType = SortedType.ASC;
                }
            }

            // 나머지 헤더들은 초기화 한다.
            foreach (SortableGridViewColumn col in view.Columns)
            {
                // Every other column with a HeaderInfo gets its plain template back, the
                // right-aligned one for playing time, so only the clicked column shows an arrow.
                if (!string.IsNullOrEmpty(col.HeaderInfo) && !col.HeaderInfo.Equals(sortableColumn.HeaderInfo))
                {
                    if (col.HeaderInfo.Equals(Res.MNU_PlayingTime))
                    {
                        col.HeaderTemplate = this.FindResource("dtp_gvcRightHeaderTemplate") as
                                             DataTemplate;
                    }
                    else
                    {
                        col.HeaderTemplate = this.FindResource("dtp_gvcHeaderTemplate") as DataTemplate;
                    }
                }
            }
        }

        #endregion

        #region Post Button Events

        /// <summary>
        /// Both radio buttons return to the all-channel thumbnail page and differ only in grouping:
        /// Podcast for ui_rdbPodcast and Category for any other button.
        /// </summary>
        private void ui_rdbTabHeader_Click(object sender, RoutedEventArgs e)
        {
            RadioButton rdoButton = sender as RadioButton;
            if (rdoButton == null) return;

            SetPageArgs args = new SetPageArgs(PageType.AllChannel);

            if (rdoButton.Name.Equals("ui_rdbPodcast"))
            {
                args.ListViewType = ListViewKind.Thumbnail;
                args.GroupType = GroupingKind.Podcast;
            }
            else
            {
                args.ListViewType = ListViewKind.Thumbnail;
                args.GroupType = GroupingKind.Category;
            }

            PodCastCommand.Execute(args);
        }

        /// <summary>
        /// Serves three kinds of button. ui_btnNext and ui_btnPrevious step through the thumbnail
        /// list's channel order, and any other ImageButton returns to the all-channel thumbnail
        /// page.
        /// </summary>
        private void PostMoveButton_Click(object sender, RoutedEventArgs e)
        {
            ImageButton btn = sender as ImageButton;
            if (btn.Name.Equals(ui_btnNext.Name))
            {
                ChannelInfoVM channelInfoVM = this.DataContext as ChannelInfoVM;
                // Next selects the channel after this one in thumbnail order, if there is one.
                // With four channels and index 2, item 3 is selected and next is disabled because
                // 3 is the last index. With index 1, item 2 is selected and both buttons stay
                // enabled.
                int index = _thumbView.ui_lsvChannels.Items.IndexOf(channelInfoVM.ChannelInfo);

                if (_thumbView.ui_lsvChannels.Items.Count - 1 >= index + 1)
                {
                    SelectChannelArgs args = new SelectChannelArgs(_thumbView.ui_lsvChannels.Items[index + 1] as PodcastChannelInfo);
                    PodCastCommand.Execute(args);

                    if(_thumbView.ui_lsvChannels.Items.Count - 1 == index + 1)
                    {
                        channelInfoVM.IsNextMovable = false;
                        channelInfoVM.IsPreviousMovable = true;
                        return;
                    }
                    channelInfoVM.IsNextMovable = true;
                    channelInfoVM.IsPreviousMovable = true;
                    return;
                }
            }
            else if (btn.Name.Equals(ui_btnPrevious.Name))
            {
                ChannelInfoVM channelInfoVM = this.DataContext as ChannelInfoVM;
                int index = _thumbView.ui_lsvChannels.Items.IndexOf(channelInfoVM.ChannelInfo);

                // When the channel object is not found in the list, its position is recovered by
                // comparing ChannelURL. If no URL matches either, the index ends up equal to the
                // item count.
                if (index == -1)
                {   
                    index = 0;
                    foreach (PodcastChannelInfo ch in _thumbView.ui_lsvChannels.Items)
                    {
                        if (ch.ChannelURL == channelInfoVM.ChannelInfo.ChannelURL)
                            break;
                        index++;
                    }
                }

                // Example: index 1 selects item 0 and disables previous, while index 3 selects
                // item 2 and leaves both enabled. Index 0 sends nothing.
                if ((index - 1) >= 0)
                {
                  
                    SelectChannelArgs args = new SelectChannelArgs(_thumbView.ui_lsvChannels.Items[index - 1] as PodcastChannelInfo);
                    PodCastCommand.Execute(args);

                    if ((index -1) == 0)
                    {
                        channelInfoVM.IsNextMovable = true;
                        channelInfoVM.IsPreviousMovable = false;
                        return;
                    }

                    channelInfoVM.IsNextMovable = true;
                    channelInfoVM.IsPreviousMovable = true;
                    return;
                }
            }
            else
            {
                SetPageArgs args = new SetPageArgs(PageType.AllChannel); 
                args.ListViewType = ListViewKind.Thumbnail;
                
                bool? _ischecked = ui_rdbPodcast.IsChecked;

                // The condition is true only when IsChecked is true. Both false and null
                // (indeterminate) give Category grouping.
                if (_ischecked.GetValueOrDefault() == true && _ischecked.HasValue)
                {
                    args.GroupType = GroupingKind.Podcast;
                }
                else 
                {
                    args.GroupType = GroupingKind.Category;
                }

                PodCastCommand.Execute(args);
            }
        }

        /// <summary>
        /// Plays every New episode of the current channel in collection order; Default episodes are
        /// left out. No request is sent when there are none.
        /// </summary>
        private void ui_btnNewEpisode_Click(object sender, RoutedEventArgs e)
        {
            ChannelInfoVM _vm = this.DataContext as ChannelInfoVM;

            if (_vm != null)
            {
                List<PodcastPostItem> list = new List<PodcastPostItem>();
                foreach (PodcastPostItem item in _vm.ChannelInfo.ChannelItemCollection)
                {
                    if (item.Status == PodcastPostItemStatus.New)
                    {
                        list.Add(item);
                    }
                }

                if (list.Count > 0)
                {
                    PlayPostItemArgs args = new PlayPostItemArgs(list);
                    PodCastCommand.Execute(args);
                }
            }
        }

        /// <summary>
        /// Downloads every NotDownloaded episode of the channel, whatever the list selection is.
        /// </summary>
        private void ui_btnNotDownload_Click(object sender, RoutedEventArgs e)
        {
            ChannelInfoVM _vm = this.DataContext as ChannelInfoVM;
            if (_vm != null)
            {
                IList selectedList = new List<PodcastPostItem>();
                foreach (PodcastPostItem item in _vm.ChannelInfo.ChannelItemCollection)
                {
                    if (item.Status == PodcastPostItemStatus.NotDownloaded)
                    {
                        selectedList.Add(item);
                    }
                }

                if (selectedList.Count > 0)
                {
                    DownloadArgs args = new DownloadArgs(selectedList);
                    PodCastCommand.Execute(args);
                }
            }
        }

        /// <summary>
        /// The toolbar buttons reuse the same routines as the matching context menu items.
        /// </summary>
        private void ui_btnSubscription_Click(object sender, RoutedEventArgs e)
        {
            SubscribePodcast();
        }
        private void ui_btnCancelSubscription_Click(object sender, RoutedEventArgs e)
        {
            CancelSubscription();
        }

        private void ui_btnInfo_Click(object sender, RoutedEventArgs e)
        {
            OpenInfoDlg();
        }

        /// <summary>
        /// Per-row download button. The row is found by walking up from the button, and the row's
        /// DataContext gives the episode, so this works regardless of the list selection. Only a
        /// NotDownloaded episode is sent.
        /// </summary>
        private void EpisodeDown_Click(object sender, RoutedEventArgs e)
        {
            Button btn = sender as Button;
            if(btn == null)
            {
                btn = sender as ImageButton;
            }

            if(btn == null)
            {
                return;
            }

            MultiDragListViewItem item = VisualTreeSearch.FindParentControlOfType(btn, typeof(MultiDragListViewItem)) as MultiDragListViewItem;

            if(item == null)
            {
                return;
            }

            PodcastPostItem post = item.DataContext as PodcastPostItem;
            
            if(post == null)
            {
                return;
            }

            IList selectedList = new List<PodcastPostItem>();
            if (post.Status == PodcastPostItemStatus.NotDownloaded)
            {
                selectedList.Add(post);
            }

            if (selectedList.Count > 0)
            {
                DownloadArgs args = new DownloadArgs(selectedList);
                PodCastCommand.Execute(args);
            }
        }

        /// <summary>
        /// Per-row cancel button. It sends the row's episode only when that episode is Downloading
        /// or DownloadStandby.
        /// </summary>
        private void EpisodeDownCancel_Click(object sender, RoutedEventArgs e)
        {
            Button btn = sender as Button;
            if (btn == null)
            {
                btn = sender as ImageButton;
            }

            if (btn == null)
            {
                return;
            }

            MultiDragListViewItem item = VisualTreeSearch.FindParentControlOfType(btn, typeof(MultiDragListViewItem)) as MultiDragListViewItem;

            if (item == null)
            {
                return;
            }

            PodcastPostItem post = item.DataContext as PodcastPostItem;

            if (post == null)
            {
                return;
            }

            IList selectedList = new List<PodcastPostItem>();
            if (post.Status == PodcastPostItemStatus.Downloading || post.Status == PodcastPostItemStatus.DownloadStandby)
            {
                selectedList.Add(post);
            }

            if (selectedList.Count > 0)
            {
                CancelDownloadArgs args = new CancelDownloadArgs(selectedList);
                PodCastCommand.Execute(args);
            }
        }

        #endregion

        #region ListView

        /// <summary>
        /// Rebuilds column order and widths from Settings. On first use, when either setting is
        /// null, empty lists are created and the default layout is applied through
        /// InitializeColumn_Click.
        /// </summary>
        private void InitListViewColumns()
        {
            if (Settings.Default.EpisodeViewColumnHeaders == null ||
                Settings.Default.EpisodeViewColumnHeaderSize == null)
            {
                Settings.Default.EpisodeViewColumnHeaders = new System.Collections.ArrayList();
                Settings.Default.EpisodeViewColumnHeaderSize = new System.Collections.ArrayList();

                InitializeColumn_Click(null,null);
            }
            else
            {
                List<GridViewColumn> unMatchedColumnList = new List<GridViewColumn>();

                System.Collections.ArrayList savedHeaders = GetHeaders();
                GridView gridView = ui_lsvPost.View as GridView;
                SortableGridViewColumn fixedHeader = new SortableGridViewColumn();

                int index = 0;
                columnList.Clear();
                // The column whose HeaderInfo is empty is treated as the fixed column and placed
                // first. Only the first such column is taken.
                foreach (SortableGridViewColumn column in gridView.Columns)
                {
                    if (string.IsNullOrEmpty(column.HeaderInfo))
                    {
                        fixedHeader = column;
                        columnList.Insert(0, fixedHeader);
                        break;
                    }
                }

                //설정에 저장되어져 있는 컬럼을 순서대로 컬럼 리스트에 추가한다.
                foreach (string header in savedHeaders)
                {
                    // Columns are appended in saved order, so the saved list decides the display
                    // order, and GetHeaders always puts the title first. For example, saved
                    // [Res.MNU_Title, Res.MNU_ReleaseDate, Res.MNU_PlayingTime] gives fixed,
                    // Title, ReleaseDate, PlayingTime.
                    foreach (SortableGridViewColumn column in gridView.Columns)
                    {
                        if (header.Equals(column.HeaderInfo))
                        {
                            columnList.Add(column);
                        }
                    }
                }

                //설정에 정의되어 있지 않은 컬럼 리스트를 따로 저장 시키는 리스트
                foreach (SortableGridViewColumn column in gridView.Columns)
                {
                    if (!columnList.Contains(column))
                    {
                        unMatchedColumnList.Add(column);
                    }
                }

                // The grid is emptied and refilled in the new order. From this point columnList
                // means the pool of hidden columns.
                gridView.Columns.Clear();

                for (int i = 0; i < columnList.Count(); i++)
                {
                    gridView.Columns.Add(columnList[i] as SortableGridViewColumn);
                }
                columnList = unMatchedColumnList;

                // Width Setting
                if (Settings.Default.EpisodeViewColumnHeaderSize.Count == 0)
                {
                    // Without saved sizes, the default widths are applied.
                    AutoFitColumns_Click(null, null);
                }
                else
                {
                    // index counts columns that have no saved width: the fixed column, or a
                    // position past the end of the size list. IndexOf(column) - index therefore
                    // maps grid positions to entries of the size list. For example, a fixed column
                    // at 0 makes index 1, so the column at grid position 1 reads size[0] and the
                    // one at position 2 reads size[1].
                    index = 0;
                    foreach (SortableGridViewColumn column in gridView.Columns)
                    {
                        if (string.IsNullOrEmpty(column.HeaderInfo))
                            index += 1;
                        else
                        {
                            int settingValue = gridView.Columns.IndexOf(column);

                            if (Settings.Default.EpisodeViewColumnHeaderSize.Count <= settingValue - index)
                                index += 1;
                            else if (settingValue - index < 0)
                                index += 1;
                            else
                                column.Width = (double)Settings.Default.EpisodeViewColumnHeaderSize[settingValue - index];
                        }
                    }
                }
            } 
        }

        /// <summary>
        /// When the header menu opens, each item whose header text matches a shown column is
        /// ticked, then the header that was right-clicked is recorded.
        /// </summary>
        private void ListViewHeader_ContextMenu_Opened(object sender, RoutedEventArgs e)
        {
            iClickedHeaderIndex = 0;

            GridView gridViewController = ui_lsvPost.View as GridView;
            ContextMenu header_ContextMenu = sender as ContextMenu;


            if (gridViewController == null || header_ContextMenu == null)
            {
                return;
            }

            for (int i = 0; i < header_ContextMenu.Items.Count; i++)
            {
                MenuItem handler = header_ContextMenu.Items[i] as MenuItem;
                if (handler != null)
                {
                    bool bMatched = false;
                    foreach (SortableGridViewColumn column in gridViewController.Columns)
                    {
                        if (!string.IsNullOrEmpty(column.HeaderInfo) && column.HeaderInfo.Equals(handler.Header))
                        {
                            bMatched = true;
                            break;
                        }
                    }
                    // Changing IsChecked raises the menu item's Checked or Unchecked handler,
                    // which in turn calls AddListViewColumn or RemoveListViewColumn.
                    handler.IsChecked = bMatched;
                }
            }

            // IndexOf returns -1 for a column not in the grid, and AddListViewColumn turns any
            // negative index into 2.
            SortableGridViewColumn col = ((sender as ContextMenu).PlacementTarget as GridViewColumnHeader).Column as SortableGridViewColumn;
            iClickedHeaderIndex = gridViewController.Columns.IndexOf(col);
        }

        private void ListViewHeader_ContextMenu_Checked(object sender, RoutedEventArgs e)
        {
            MenuItem handler = sender as MenuItem;
            if (handler == null)
            {
                return;
            }

            string strHeader = handler.Header as string;
            if (string.IsNullOrEmpty(strHeader))
            {
                return;
            }

            // The menu item's header text is the column's displayed header, and AddListViewColumn
            // matches it against HeaderInfo.
            AddListViewColumn(strHeader);
        }

        private void ListViewHeader_ContextMenu_Unchecked(object sender, RoutedEventArgs e)
        {
            MenuItem handler = sender as MenuItem;
            if (handler == null)
            {
                return;
            }

            GridView gridViewController = ui_lsvPost.View as GridView;
            if (gridViewController == null)
            {
                return;
            }

            // At two columns or fewer the uncheck is refused by restoring the tick, so the grid
            // never drops below two columns. Restoring IsChecked raises Checked, and its
            // AddListViewColumn finds the column still shown.
            if (gridViewController.Columns.Count <= 2)
            {
                handler.IsChecked = true;
                return;
            }

            string strHeader = handler.Header as string;
            if (string.IsNullOrEmpty(strHeader))
            {
                return;
            }

            RemoveListViewColumn(strHeader);
        }

        /// <summary>
        /// Restores the default layout: five columns in a fixed order with default widths. Both
        /// Settings lists are cleared first, then the header names are written back.
        /// </summary>
        private void InitializeColumn_Click(object sender, RoutedEventArgs e)
        {
            List<GridViewColumn> unMatchedColumnList = new List<GridViewColumn>();

            Settings.Default.EpisodeViewColumnHeaders.Clear();
            Settings.Default.EpisodeViewColumnHeaderSize.Clear();

            string[] strHeaders = { Res.MNU_Title, Res.MNU_PlayingTime, Res.MNU_PodcastKind, Res.MNU_ReleaseDate, Res.MNU_PodcastDesc };
            foreach (string strHeader in strHeaders)
            {
                Settings.Default.EpisodeViewColumnHeaders.Add(GetResourceName(strHeader));
            }

            System.Collections.ArrayList savedHeaders = new System.Collections.ArrayList();
            foreach (string strHeader in strHeaders)
            {
                savedHeaders.Add(GetResourceName(strHeader));
            }

            GridView gridView = ui_lsvPost.View as GridView;

            SortableGridViewColumn fixedHeader = new SortableGridViewColumn();
            //정의되지 않은 컬럼들을 다시 정상화 시킴
            foreach (SortableGridViewColumn column in columnList)
            {
                // Hidden columns are put back into the grid first, so every column takes part in
                // the reorder below.
                gridView.Columns.Add(column);
            }
            columnList.Clear();

            // Every column with an empty HeaderInfo is inserted at the front. Unlike
            // InitListViewColumns there is no break, so all such columns are taken.
            foreach (SortableGridViewColumn column in gridView.Columns)
            {
                if (string.IsNullOrEmpty(column.HeaderInfo))
                {
                    fixedHeader = column;
                    columnList.Insert(0, fixedHeader);
                }
            }

            // Columns are matched by resource name in default order. Columns outside the five
            // defaults, such as category and file size, end up in the hidden pool.
            foreach (string header in savedHeaders)
            {
                foreach (SortableGridViewColumn column in gridView.Columns)
                {
                    if (header.Equals(GetResourceName(column.HeaderInfo)))
                    {
                        columnList.Add(column);
                    }
                }
            }
            foreach (SortableGridViewColumn column in gridView.Columns)
            {
                if (!columnList.Contains(column))
                {
                    unMatchedColumnList.Add(column);
                }
            }

            gridView.Columns.Clear();

            for (int i = 0; i < columnList.Count(); i++)
            {
                gridView.Columns.Add(columnList[i] as SortableGridViewColumn);
            }
            columnList.Clear();
            columnList = unMatchedColumnList;

            // Widths are reset to the defaults after the reorder.
            AutoFitColumns_Click(null, null);
        }

        /// <summary>
        /// Assigns a fixed width per header text. A column whose text matches none of these keeps
        /// its current width.
        /// </summary>
        private void AutoFitColumns_Click(object sender, RoutedEventArgs e)
        {
            GridView gridView = ui_lsvPost.View as GridView;

            foreach (SortableGridViewColumn column in gridView.Columns)
            {
                if (column.HeaderInfo.Equals(Res.MNU_Title))
                    column.Width = 288;
                else if (column.HeaderInfo.Equals(Res.MNU_PodcastKind))
                    column.Width = 109;
                else if (column.HeaderInfo.Equals(Res.MNU_PlayingTime))
                    column.Width = 113;
                else if (column.HeaderInfo.Equals(Res.MNU_ReleaseDate))
                    column.Width = 137;
                else if (column.HeaderInfo.Equals(Res.MNU_PodcastDesc))
                    column.Width = 298;
                else if (column.HeaderInfo.Equals(Res.MNU_PodcastCategory))
                    column.Width = 97;
                else if (column.HeaderInfo.Equals(Res.MNU_PodcastFileSize))
                    column.Width = 97;
            }     
        }

        /// <summary>
        /// Re-shows a hidden column. If the header at grid index 3 was clicked, the column is
        /// inserted at 3 and its resource name at index 2 of EpisodeViewColumnHeaders, because that
        /// list has no entry for the fixed column. Clicked indices 0, 1 and -1 all map to 2, so new
        /// columns land after the first two.
        /// </summary>
        private void AddListViewColumn(string headerName)
        {
            GridView dataGrid = ui_lsvPost.View as GridView;
            if (dataGrid == null)
            {
                return;
            }

            bool bMatched = false;
            foreach (SortableGridViewColumn column in dataGrid.Columns)
            {
                if (!string.IsNullOrEmpty(column.HeaderInfo) && column.HeaderInfo.Equals(headerName))
                {
                    bMatched = true;
                    break;
                }
            }

            if (!bMatched)
            {
                SortableGridViewColumn selectedColumn = null;
                // Search Item
                foreach (SortableGridViewColumn column in columnList)
                {
                    if (!string.IsNullOrEmpty(column.HeaderInfo) && column.HeaderInfo.Equals(headerName))
                    {
                        selectedColumn = column;
                        break;
                    }
                }

                if (selectedColumn != null) // Find Item
                {
                    // Uses the column's last rendered width when it is positive, otherwise 100.
                    selectedColumn.Width = !double.IsNaN(selectedColumn.ActualWidth) && selectedColumn.ActualWidth > 0 ? selectedColumn.ActualWidth : 100;

                    if(iClickedHeaderIndex < 0)
                        iClickedHeaderIndex = 2;
                    int insertingIndex = iClickedHeaderIndex > 1 ? iClickedHeaderIndex : 2;
                    dataGrid.Columns.Insert(insertingIndex, selectedColumn);

                    // Column 넣는 순서를 Setting 에 저장함.             
                    columnList.Remove(selectedColumn);
                    Settings.Default.EpisodeViewColumnHeaders.Insert(insertingIndex - 1, GetResourceName(selectedColumn.HeaderInfo));
                }
            }
        }

        /// <summary>
        /// Finds the column by its displayed header, not by HeaderInfo: either the string form of
        /// Header, or the Content of a GridViewColumnHeader. It then removes the column from the
        /// grid and its name from Settings, and returns it to the hidden pool without duplicating
        /// it.
        /// </summary>
        private void RemoveListViewColumn(string headerName)
        {
            GridView dataGrid = ui_lsvPost.View as GridView;

            SortableGridViewColumn removedColumn = null;
            foreach (SortableGridViewColumn column in dataGrid.Columns)
            {
                if (column.Header != null)
                {
                    GridViewColumnHeader columnHeader = column.Header as GridViewColumnHeader;
                    if (columnHeader == null)
                    {
                        if (!headerName.Equals(column.Header.ToString()))
                        {
                            continue;
                        }

                        removedColumn = column;
                        break;
                    }
                    if (columnHeader.Content != null)
                    {
                        if (headerName.Equals(columnHeader.Content.ToString()))
                        {
                            removedColumn = column;
                            break;
                        }
                    }
                }
            }

            if (removedColumn != null)
            {
                dataGrid.Columns.Remove(removedColumn);
                
                Settings.Default.EpisodeViewColumnHeaders.Remove(GetResourceName(removedColumn.HeaderInfo));

                if(!columnList.Contains(removedColumn))
                {
                    columnList.Add(removedColumn);
                }
            }
        }

        /// <summary>
        /// Turns saved resource names back into current header texts. Title is always first, and
        /// names not listed, including "Res.MNU_Title" itself, are skipped, so Title appears only
        /// once.
        /// </summary>
        private System.Collections.ArrayList GetHeaders()
        {
            System.Collections.ArrayList headers = new System.Collections.ArrayList();
            headers.Add(Res.MNU_Title);

            foreach (object header in Settings.Default.EpisodeViewColumnHeaders)
            {
                if (header.ToString() == "Res.MNU_PodcastFileSize")
                    headers.Add(Res.MNU_PodcastFileSize);
                else if (header.ToString() == "Res.MNU_PodcastKind")
                    headers.Add(Res.MNU_PodcastKind);
                else if (header.ToString() == "Res.MNU_PodcastCategory")
                    headers.Add(Res.MNU_PodcastCategory);
                else if (header.ToString() == "Res.MNU_PlayingTime")
                    headers.Add(Res.MNU_PlayingTime);
                else if (header.ToString() == "Res.MNU_ReleaseDate")
                    headers.Add(Res.MNU_ReleaseDate);
                else if (header.ToString() == "Res.MNU_PodcastDesc")
                    headers.Add(Res.MNU_PodcastDesc);
            }

            return headers;
        }

        /// <summary>
        /// Inverse mapping from header text to the resource-name string kept in Settings. Text that
        /// matches none of the headers yields an empty string. Storing names rather than header
        /// text ties saved layouts to the resource instead of the displayed wording.
        /// </summary>
        private string GetResourceName(string headerText)
        {
            string strResourceName = string.Empty;

            if (headerText.Equals(Res.MNU_Title))
            {
                strResourceName = "Res.MNU_Title";
            }
            else if (headerText.Equals(Res.MNU_PodcastFileSize))
            {
                strResourceName = "Res.MNU_PodcastFileSize";
            }
            else if (headerText.Equals(Res.MNU_PodcastKind))
            {
                strResourceName = "Res.MNU_PodcastKind";
            }
            else if (headerText.Equals(Res.MNU_PodcastCategory))
            {
                strResourceName = "Res.MNU_PodcastCategory";
            }
            else if (headerText.Equals(Res.MNU_PlayingTime))
            {
                strResourceName = "Res.MNU_PlayingTime";
            }
            else if (headerText.Equals(Res.MNU_ReleaseDate))
            {
                strResourceName = "Res.MNU_ReleaseDate";
            }
            else if (headerText.Equals(Res.MNU_PodcastDesc))
            {
                strResourceName = "Res.MNU_PodcastDesc";
            }

            return strResourceName;
        }

        /// <summary>
        /// Prepares the row context menu each time it opens. Items are identified by their current
        /// Header text, and some swap headers here (Play/Pause, Download/Cancel, Subscribe/Cancel
        /// subscription). ListView_ContextMenu_Click then relies on those swapped headers to decide
        /// what to do.
        /// </summary>
        private void ContextMenu_Opened(object sender, RoutedEventArgs e)
        {
            // The direct cast yields null when nothing is selected.
            PodcastPostItem selitem = (PodcastPostItem)ui_lsvPost.SelectedItem;
            ContextMenu cont_menu = (ContextMenu)sender;

            // Separator flags work as follows. Null means no item above has reported since the
            // last separator. False means the group above is hidden, so the next separator
            // collapses. Each flag is reset to null once a separator has used it.
            bool? lastSeparator = null;
            bool? lastChannelGetSeparator = null;
            bool? lastChannelEditSeparator = null;
            bool? lastViewSeparator = null;
            bool? lastInfoSeparator = null;

            for (int i = 0; i < cont_menu.Items.Count; i++)
            {
                Separator spt = cont_menu.Items[i] as Separator;
                if (spt != null)
                {
                    spt.Visibility = System.Windows.Visibility.Visible;

                    // With nothing selected, every separator collapses.
                    if (ui_lsvPost.SelectedItems.Count < 1)
                    {
                        spt.Visibility = System.Windows.Visibility.Collapsed;
                    }
                    if (lastSeparator != null)
                    {
                        if (lastSeparator.GetValueOrDefault() == false)
                        {
                            spt.Visibility = System.Windows.Visibility.Collapsed;
                        }
                        lastSeparator = null;
                    }
                    if (lastChannelGetSeparator != null)
                    {
                        if (lastChannelGetSeparator.GetValueOrDefault() == false)
                        {
                            spt.Visibility = System.Windows.Visibility.Collapsed;
                        }
                        lastChannelGetSeparator = null;
                    }
                    // This check needs both the Description and edit-metadata flags to be set. The
                    // separator collapses only when both of those groups are hidden.
                    if (lastInfoSeparator != null && lastChannelEditSeparator != null)
                    {
                        if (lastInfoSeparator.GetValueOrDefault() == false
                            && lastChannelEditSeparator.GetValueOrDefault() == false)
                        {
                            spt.Visibility = System.Windows.Visibility.Collapsed;
                        }
                        lastInfoSeparator = null;
                        lastChannelEditSeparator = null;
                    }
                    if (lastViewSeparator != null)
                    {
                        if (lastViewSeparator.GetValueOrDefault() == false)
                        {
                            spt.Visibility = System.Windows.Visibility.Collapsed;
                        }
                        lastViewSeparator = null;
                    }

                    continue;
                }

                MenuItem rightButton = cont_menu.Items[i] as MenuItem;
                if (rightButton != null)
                {
                    if (Res.MNU_PlayBack == rightButton.Header.ToString() || Res.MNU_Pause == rightButton.Header.ToString())
                    {
                        if (selitem == null)
                        {
                            rightButton.Visibility = System.Windows.Visibility.Collapsed;
                            rightButton.IsEnabled = false;
                        }
                        else
                        {
                            rightButton.IsEnabled = false;
                            rightButton.Visibility = System.Windows.Visibility.Visible;
                            // With several rows selected, the header is forced to PlayBack and
                            // enabled when any selected episode is playable.
                            if (ui_lsvPost.SelectedItems.Count > 1)
                            {
                                rightButton.Header = Res.MNU_PlayBack;

                                foreach (PodcastPostItem item in ui_lsvPost.SelectedItems)
                                {
                                    if (item.Status == PodcastPostItemStatus.Default
                                        || item.Status == PodcastPostItemStatus.New)
                                    {
                                        rightButton.IsEnabled = true;
                                        break;
                                    }
                                }
                            }
                            else
                            {
                                // With one row selected, the header reads Pause while that
                                // episode's PlayStatus is Play and PlayBack otherwise. A
                                // non-playable episode leaves the item disabled.
                                if (selitem.Status == PodcastPostItemStatus.Default
                                        || selitem.Status == PodcastPostItemStatus.New)
                                {
                                    rightButton.Header = (selitem.PlayStatus == PostPlayStatus.Play) ? Res.
                                    MNU_Pause : Res.MNU_PlayBack;
                                    rightButton.IsEnabled = true;
                                }
                                else
                                {
                                    rightButton.IsEnabled = false;
                                }
                            }
                        }
                    }

                    if (Res.MNU_DownloadPodcast == rightButton.Header.ToString() || Res.MNU_CancleGetAll == rightButton.Header.ToString())
                    {
                        if (selitem == null)
                        {
                            rightButton.IsEnabled = false;
                        }
                    }

                    // The header follows the single selected episode: Downloading shows cancel and
                    // NotDownloaded shows download. A playable episode hides the item and makes
                    // the next separator collapse. Any other status keeps the current header shown
                    // and enabled.
                    if (Res.MNU_DownloadPodcast == rightButton.Header.ToString() || Res.MNU_CancleGetAll == rightButton.Header.ToString())
                    {
                        if (selitem == null)
                        {
                            rightButton.Visibility = System.Windows.Visibility.Collapsed;
                            rightButton.IsEnabled = false;
                        }
                        else
                        {
                            rightButton.Visibility = System.Windows.Visibility.Visible;
                            rightButton.IsEnabled = true;

                            if (selitem.Status == PodcastPostItemStatus.Downloading)
                            {
                                rightButton.Header = Res.MNU_CancleGetAll;
                            }
                            else if (selitem.Status == PodcastPostItemStatus.NotDownloaded)
                            {
                                rightButton.Header = Res.MNU_DownloadPodcast;
                            }
                            else if (selitem.Status == PodcastPostItemStatus.Default ||
                                selitem.Status == PodcastPostItemStatus.New)
                            {
                                rightButton.IsEnabled = false;
                                rightButton.Visibility = System.Windows.Visibility.Collapsed;
                                lastChannelGetSeparator = false;
                            }
                        }
                    }

                    if (Res.MNU_PodcastUpdate == rightButton.Header.ToString())
                    {
                        if (selitem == null)
                        {
                            rightButton.Visibility = System.Windows.Visibility.Collapsed;
                            rightButton.IsEnabled = false;
                        }
                        else
                        {
                            rightButton.Visibility = System.Windows.Visibility.Visible;

                            ChannelInfoVM channelInfoVM = this.DataContext as ChannelInfoVM;
                            // Updating is enabled only for a subscribed channel.
                            rightButton.IsEnabled = channelInfoVM.ChannelInfo.SubscriptChannel;
                        }
                    }

                    if (Res.MNU_PodcastSubscription == rightButton.Header.ToString() || Res.MNU_CnacelSubscriber == rightButton.Header.ToString())
                    {
                        if (selitem == null)
                        {
                            rightButton.Visibility = System.Windows.Visibility.Collapsed;
                            rightButton.IsEnabled = false;
                        }
                        else
                        {
                            rightButton.Visibility = System.Windows.Visibility.Visible;
                            rightButton.IsEnabled = true;
                            // The label offers the opposite of the channel's current subscription
                            // state.
                            rightButton.Header = (this.DataContext as ChannelInfoVM).ChannelInfo.SubscriptChannel
                                ? Res.MNU_CnacelSubscriber : Res.MNU_PodcastSubscription;
                        }
                    }

                    if (Res.MNU_RippingInfo == rightButton.Header.ToString())
                    {
                        if (selitem == null)
                        {
                            rightButton.IsEnabled = false;
                            rightButton.Visibility = System.Windows.Visibility.Collapsed;

                            lastChannelEditSeparator = false;
                        }
                        else
                        {
                            rightButton.IsEnabled = true;
                            
                            // The metadata item is visible when the selection contains a playable
                            // episode, either among several selected rows or as the single one.
                            // The result is recorded for the separator check.
                            if (ui_lsvPost.SelectedItems.Count > 1)
                            {
                                bool bEditMetadataEnabled = false;

                                foreach (PodcastPostItem postItem in ui_lsvPost.SelectedItems)
                                {
                                    if (postItem.Status == PodcastPostItemStatus.Default
                                        || postItem.Status == PodcastPostItemStatus.New)
                                    {
                                        bEditMetadataEnabled = true;
                                        break;
                                    }
                                }

                                if (bEditMetadataEnabled)
                                {
                                    rightButton.Visibility = System.Windows.Visibility.Visible;
                                    lastChannelEditSeparator = true;
                                }
                                else
                                {
                                    rightButton.Visibility = System.Windows.Visibility.Collapsed;
                                    lastChannelEditSeparator = false;
                                }
                            }
                            else if (selitem.Status == PodcastPostItemStatus.Default
                                || selitem.Status == PodcastPostItemStatus.New)
                            {
                                rightButton.Visibility = System.Windows.Visibility.Visible;
                                lastChannelEditSeparator = true;
                            }
                            else
                            {
                                rightButton.Visibility = System.Windows.Visibility.Collapsed;
                                lastChannelEditSeparator = false;
                            }
                        }
                    }

                    if (Res.MNU_Description == rightButton.Header.ToString())
                    {
                        rightButton.IsEnabled = (selitem == null) ? false : true;
                        // Description is shown only when exactly one row is selected, and that
                        // also decides the info separator flag.
                        rightButton.Visibility = ui_lsvPost.SelectedItems.Count == 1 ?
                                                    Visibility.Visible : Visibility.Collapsed;
                        lastInfoSeparator = ui_lsvPost.SelectedItems.Count == 1;
                    }

                    if (Res.MNU_WindowsExplorer == rightButton.Header.ToString())
                    {
                        // The Explorer item appears only for a single playable episode; a
                        // multi-selection hides it.
                        if (selitem == null)
                        {
                            rightButton.IsEnabled = false;
                            rightButton.Visibility = System.Windows.Visibility.Collapsed;
                        }
                        else if (ui_lsvPost.SelectedItems.Count > 1)
                        {
                            rightButton.IsEnabled = true;
                            rightButton.Visibility = System.Windows.Visibility.Collapsed;
                        }
                        else if (selitem.Status == PodcastPostItemStatus.Default
                                        || selitem.Status == PodcastPostItemStatus.New)
                        {
                            rightButton.IsEnabled = true;
                            rightButton.Visibility = System.Windows.Visibility.Visible;
                        }
                        else
                        {
                            rightButton.Visibility = System.Windows.Visibility.Collapsed;
                        }
                    }

                    if(rightButton.Header.ToString().Equals(Res.MNU_CopyPodcast))
                    {
                        rightButton.IsEnabled = selitem == null ? false : true;
                        
                        // Copy is enabled only when the selected episode is playable.
                        if (selitem == null)
                        {
                            rightButton.IsEnabled = false;
                        }
                        else if (selitem.Status == PodcastPostItemStatus.Default
                            || selitem.Status == PodcastPostItemStatus.New)
                        {
                            rightButton.IsEnabled = true;
                        }
                        else
                        {
                            rightButton.IsEnabled = false;
                        }
                    }

                    if(rightButton.Header.ToString().Equals(Res.MNU_Paste))
                    {
                        // When the clipboard holds no data in this custom format, Paste is
                        // disabled; otherwise its state is left as it was.
                        object data = Clipboard.GetData("Evvinor.Podcast");
                        if(data == null)
                        {
                            rightButton.IsEnabled = false;
                        }                       
                    }

                    if (Res.MNU_PodcastCopyURL == rightButton.Header.ToString())
                    {
                        rightButton.IsEnabled = (selitem == null) ? false : true;
                        // Copy URL is shown only for a single selected row.
                        rightButton.Visibility = ui_lsvPost.SelectedItems.Count == 1 ?
                                                    Visibility.Visible : Visibility.Collapsed;
                    }

                    if (Res.MNU_TransferDevice == rightButton.Header.ToString())
                    {
                        // The transfer item starts visible and enabled. For a playable episode,
                        // AddMenuItemByTransferDevice receives the connected devices,
                        // DeviceMenuItem_Click as the click handler, and whether the media is
                        // audio. If the item ends up collapsed, the next separator collapses too.
                        rightButton.IsEnabled = true;
                        rightButton.Visibility = System.Windows.Visibility.Visible;
                        lastViewSeparator = true;

                        if (selitem == null)
                        {
                            rightButton.Visibility = System.Windows.Visibility.Collapsed;
                            lastViewSeparator = false;
                        }
                        else
                        {
                            PodcastPostItem postItem = ui_lsvPost.SelectedItem as PodcastPostItem;

                            if (postItem == null)
                            {
                                return;
                            }
                           
                            if (postItem.Status == PodcastPostItemStatus.Default
                                       || postItem.Status == PodcastPostItemStatus.New)
                            {
                                PodcastUtil.AddMenuItemByTransferDevice(rightButton,
                                    PodcastUtil.ConnectedPodcastDevices,
                                    new RoutedEventHandler(DeviceMenuItem_Click),
                                    postItem.Media.MediaType == MediaType.Audio);
                            }

                            if (rightButton.Visibility == Visibility.Collapsed)
                            {
                                lastViewSeparator = false;
                            }
                        }
                    }
                    else if (rightButton.Header.ToString().Equals(Res.MNU_SelectAll))
                    {
                        // Select All is disabled once every row is selected.
                        rightButton.IsEnabled = !IsAllSelected;
                    }
                    else if (rightButton.Header.ToString().Equals(Res.MNU_Deselect))
                    {
                        if (ui_lsvPost.SelectedItems == null || ui_lsvPost.SelectedItems.Count == 0)
                        {
                            rightButton.IsEnabled = false;
                        }
                        else
                        {
                            rightButton.IsEnabled = true;
                        }
                    }
                    else if (Res.MNU_Delete == rightButton.Header.ToString())
                    {
                        // Delete is shown only while something is selected.
                        if (ui_lsvPost.SelectedItems.Count < 1)
                        {
                            rightButton.Visibility = Visibility.Collapsed;

                        }
                        else
                        {
                            rightButton.Visibility = Visibility.Visible;
                        }
                    }

                    continue;
                }
            }
        }

        /// <summary>
        /// Handles a click on a device submenu item. The target drive is read from the clicked
        /// item's Tag, and the selected episodes are copied into a new list before SendToDeviceArgs
        /// is sent. Without drive info or a selection no request is made, and exceptions are logged
        /// and swallowed.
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
                IList itemList = new List<object>();
                foreach (PodcastPostItem item in ui_lsvPost.SelectedItems)
                {
                    itemList.Add(item);
                }

                PodcastDeviceDriveInfo driveInfo = menuItem.Tag as PodcastDeviceDriveInfo;
                if (driveInfo != null
                    &&itemList.Count > 0)
                {
                    SendToDeviceArgs args = new SendToDeviceArgs(itemList, driveInfo);
                    this.PodCastCommand.Execute(args);
                }
            }
            catch (System.Exception ex)
            {
                THNRLogger.Log(ex.Message);
            }
        }

        /// <summary>
        /// Dispatches on the clicked item's header text, so the header set in ContextMenu_Opened
        /// decides the action; both the Play and Pause labels call Play(). Any exception is logged
        /// and not rethrown.
        /// </summary>
        private void ListView_ContextMenu_Click(object sender, RoutedEventArgs e)
        {
            MenuItem chosedMenu = sender as MenuItem;

            if (chosedMenu == null)
            {
                return;
            }

            if (chosedMenu.Header == null)
            {
                return;
            }

            if (string.IsNullOrEmpty(chosedMenu.Header.ToString()))
            {
                return;
            }

            string header = chosedMenu.Header.ToString();

            try
            {
                if (header.Equals(Res.MNU_PlayBack) || header.Equals(Res.MNU_Pause))
                {
                    Play();
                }
                else if (header.Equals(Res.MNU_DownloadPodcast))
                {
                    DownloadEpisode();
                }
                else if (header.Equals(Res.MNU_CancleGetAll))
                {
                    CancelDownloadEpisode();
                }
                else if (header.Equals(Res.MNU_PodcastUpdate))
                {
                    UpdatePodcast();
                }
                else if (header.Equals(Res.MNU_PodcastSubscription))
                {
                    SubscribePodcast();
                }
                else if (header.Equals(Res.MNU_CnacelSubscriber))
                {
                    CancelSubscription();
                }
                else if (header.Equals(Res.MNU_RippingInfo))
                {
                    OpenPropertyDlg();
                }

                else if (header.Equals(Res.MNU_Description))
                {
                    OpenInfoDlg();
                }
                else if (header.Equals(Res.MNU_WindowsExplorer))
                {
                    OpenWindowsExplorer();
                }
                else if (header.Equals(Res.MNU_CopyPodcast))
                {
                    Copy();
                }
                else if (header.Equals(Res.MNU_Paste))
                {
                }
                else if (header.Equals(Res.MNU_PodcastCopyURL))
                {
                    // Replaces the clipboard contents with the selected episode's ChannelURL.
                    PodcastPostItem postItem = ui_lsvPost.SelectedItem as PodcastPostItem;
                    Clipboard.Clear();
                    Clipboard.SetText(postItem.ChannelURL);
                }
                else if (header.Equals(Res.MNU_SelectAll))
                {
                    // IsAllSelected is set directly here as well, in addition to the selection
                    // handler.
                    ui_lsvPost.SelectAll();
                    IsAllSelected = true;
                }
                else if (header.Equals(Res.MNU_DeselectedPodcast))
                {
                    ui_lsvPost.UnselectAll();
                    IsAllSelected = false;
                }
                else if (header.Equals(Res.MNU_Delete))
                {
                    Delete();
                }
            }
            catch (Exception ex)
            {
                THNRLogger.Log(ex.Message);
            }
        }

        private void ListViewHeader_AllCheck_Click(object sender, RoutedEventArgs e)
        {
            CheckBox allSelector = sender as CheckBox;

            if (allSelector != null)
            {
                // Comparing with true excludes null, so an indeterminate checkbox deselects all
                // rows.
                if (allSelector.IsChecked == true)
                {
                    ui_lsvPost.SelectAll();
                }
                else
                {
                    ui_lsvPost.UnselectAll();
                }
            }
        }

        private void ContextCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // PastePodcast is reported as not executable. This handler leaves CanExecute for the
            // other commands untouched.
            if (e.Command.Equals(ContextCommands.PastePodcast))
            {
                e.CanExecute = false;
                return;
            }
        }

        private void ContextCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // Routed-command counterparts of the context menu actions. SelectAll has no return,
            // but none of the later checks match it.
            if (e.Command.Equals(ContextCommands.SelectAll))
            {
                ui_lsvPost.SelectAll();
                IsAllSelected = true;
            }
            if (e.Command.Equals(ContextCommands.UnSelect))
            {
                ui_lsvPost.UnselectAll();
                IsAllSelected = false;
                return;
            }
            if (e.Command.Equals(ContextCommands.CopyPodcast))
            {
                Copy();
                return;
            }
            if (e.Command.Equals(ContextCommands.PastePodcast))
            {
                return;
            }
            if (e.Command.Equals(ContextCommands.DeletePodcast))
            {
                Delete();
                return;
            }
            if (e.Command.Equals(ContextCommands.OpenProperty))
            {
                OpenPropertyDlg();
                return;
            }
        }
        #endregion
        #endregion

        #region Methods

        /// <summary>
        /// Any grouping other than Podcast, including None, checks the Category radio button.
        /// </summary>
        private void ChangedGroupingType(GroupingKind groupingKind)
        {
            if (groupingKind == GroupingKind.Podcast)
            {
                this.ui_rdbPodcast.IsChecked = true;
            }
            else
            {
                this.ui_rdbCategory.IsChecked = true;
            }
        }

        /// <summary>
        /// Sends only the selected episodes whose status is NotDownloaded.
        /// </summary>
        private void DownloadEpisode()
        {
            if (ui_lsvPost.SelectedItems != null && ui_lsvPost.SelectedItems.Count > 0)
            {
                IList selectedList = new List<object>();
                foreach (PodcastPostItem item in ui_lsvPost.SelectedItems)
                {
                    if (item.Status == PodcastPostItemStatus.NotDownloaded)
                    {
                        selectedList.Add(item);
                    }
                }

                if (selectedList.Count > 0)
                {
                    DownloadArgs args = new DownloadArgs(selectedList);
                    PodCastCommand.Execute(args);
                }
            }
        }

        /// <summary>
        /// Unlike DownloadEpisode, this sends every selected episode whatever its status.
        /// </summary>
        private void CancelDownloadEpisode()
        {
            if (ui_lsvPost.SelectedItems != null && ui_lsvPost.SelectedItems.Count > 0)
            {
                IList selectedList = new List<object>();
                foreach (PodcastPostItem item in ui_lsvPost.SelectedItems)
                {
                    selectedList.Add(item);
                }

                if (selectedList.Count > 0)
                {
                    CancelDownloadArgs args = new CancelDownloadArgs(selectedList);
                    PodCastCommand.Execute(args);
                }
            }
        }

        /// <summary>
        /// Requests an update of the current channel as a one-item list.
        /// </summary>
        private void UpdatePodcast()
        {
            ChannelInfoVM channelInfoVM = this.DataContext as ChannelInfoVM;

            if (channelInfoVM == null)
            {
                return;
            }

            IList activedItemList = new List<PodcastChannelInfo>();
            activedItemList.Add(channelInfoVM.ChannelInfo);

            UpdateArgs args = new UpdateArgs(activedItemList);
            this.PodCastCommand.Execute(args);
        }

        private void SubscribePodcast()
        {
            ChannelInfoVM channelInfoVM = this.DataContext as ChannelInfoVM;
            if (channelInfoVM == null)
            {
                return;
            }

            IList activeList = new List<PodcastChannelInfo>();
            // The request is sent only when the view model carries a channel; otherwise the list
            // stays empty and nothing is executed.
            if (channelInfoVM.ChannelInfo != null)
            {
                activeList.Add(channelInfoVM.ChannelInfo);
            }

            if (activeList.Count > 0)
            {
                SubscriptionArgs args = new SubscriptionArgs(activeList);
                this.PodCastCommand.Execute(args);
            }
        }

        private void CancelSubscription()
        {
            ChannelInfoVM channelInfoVM = this.DataContext as ChannelInfoVM;
            if (channelInfoVM == null)
            {
                return;
            }

            IList activeList = new List<PodcastChannelInfo>();
            if (channelInfoVM.ChannelInfo != null)
            {
                // Same shape as SubscribePodcast: a one-item list containing the current channel,
                // sent only when that channel exists.
                activeList.Add(channelInfoVM.ChannelInfo);
            }

            if (activeList.Count > 0)
            {
                CancelSubscriptionArgs args = new CancelSubscriptionArgs(activeList);

                this.PodCastCommand.Execute(args);
            }
        }

        /// <summary>
        /// Shows the information dialog for the selected episode, with the URL panel hidden and the
        /// episode panel shown. The dialog is filled with the channel title, episode title and
        /// description, and shown over the application's main window.
        /// </summary>
        private void OpenInfoDlg()
        {
            PodcastPostItem selected = ui_lsvPost.SelectedItem as PodcastPostItem;
            if (selected == null)
            {
                return;
            }

            InfoDlg infoDlg = new InfoDlg();
            infoDlg.ui_spURL.Visibility = Visibility.Collapsed;
            infoDlg.ui_spEpisode.Visibility = Visibility.Visible;
            infoDlg.ui_tblkTitle.Text = selected.ChannelTitle;
            infoDlg.ui_tblkEpisode.Text = selected.Title;
            infoDlg.Desc = selected.Description;


            EvvinorPopupFrame.Show(Application.Current.MainWindow, infoDlg, Res.MNU_Information, true);
        }

        /// <summary>
        /// Does nothing without a selection. Exceptions from the command are logged instead of
        /// thrown.
        /// </summary>
        internal void OpenPropertyDlg()
        {
            if (ui_lsvPost.SelectedItem == null)
            {
                return;
            }

            try
            {
                OpenPropertyArgs args = new OpenPropertyArgs();

                //단일 선택시 선택된 아이템을 가져오고 다중 선택시 리스트를 가져옴

                if (ui_lsvPost.SelectedItems.Count > 1)
                {
                    foreach (PodcastPostItem item in ui_lsvPost.SelectedItems)
                    {
                        args.Items.Add(item);
                    }
                }
                else
                {

                    // DataType is set only for a single selection. The multi-selection arguments
                    // carry just the Items list.
                    args.DataType = "Episode";
                    args.Item = ui_lsvPost.SelectedItem;
                }


                this.PodCastCommand.Execute(args);
            }
            catch (System.Exception ex)
            {
                THNRLogger.Log(ex.Message);
            }
        }

        /// <summary>
        /// Explorer's /select switch opens the containing folder with the file highlighted. The
        /// path is quoted so spaces survive, and nothing starts unless the file exists.
        /// </summary>
        internal void OpenWindowsExplorer()
        {
            PodcastPostItem postItem = (PodcastPostItem)ui_lsvPost.SelectedItem;
            if (postItem != null)
            {
                if (System.IO.File.Exists(postItem.Media.FilePath))
                {

                    string path = postItem.Media.FilePath;

                    if (!string.IsNullOrEmpty(path))
                    {
                        string argument = " /select, \"" + path + "\"";
                        System.Diagnostics.Process.Start("explorer.exe", argument);
                    }
                }
            }
        }

        /// <summary>
        /// Sends the selected rows to the command as a copy request.
        /// </summary>
        internal void Copy()
        {
            if (ui_lsvPost.SelectedItems != null && ui_lsvPost.SelectedItems.Count > 0)
            {
                CopyPodcastArgs args = new CopyPodcastArgs(ui_lsvPost.SelectedItems);
                this.PodCastCommand.Execute(args);
            }
        }

        /// <summary>
        /// Deletion is carried out by the main view; without one nothing happens, and exceptions
        /// are logged.
        /// </summary>
        private void Delete()
        {
            try
            {
                if (_mainView != null)
                {
                    _mainView.Delete();
                }
            }
            catch (Exception ex)
            {
                THNRLogger.Log(ex.Message);
            }
        }

        /// <summary>
        /// Builds the play list and its start index from the current selection, then sends
        /// PlayPostItemArgs. Only playable episodes (Default or New) are ever included.
        /// </summary>
        public void Play()
        {
            List<PodcastPostItem> originList = new List<PodcastPostItem>();
            //플레이 리스트가 시작되는 위치
            int originStartPlayIndex = 0;
            bool bCheckCurrentIndex = false;

            if (ui_lsvPost.Items.Count < 1)
            {
                return;
            }

            //선택된 걸리가 없을 경우
            if (ui_lsvPost.SelectedItems == null || ui_lsvPost.SelectedItems.Count == 0)
            {
                // With no selection, every playable row is queued from the start.
                foreach (PodcastPostItem item in ui_lsvPost.Items)
                {
                    if (item.Status == PodcastPostItemStatus.Default
                        || item.Status == PodcastPostItemStatus.New)
                    {
                        originList.Add(item);
                    }
                }
            }
            else if (ui_lsvPost.SelectedItems.Count > 1) // 2개이상이 선택된 경우 셔플이 적용되어야 하므로 재생목록 변경을 요청애 준다.
            {
                // With several rows selected, only the selected playable episodes are queued, in
                // SelectedItems order, starting at the first.
                originList = GetSortedPlayList();

                originStartPlayIndex = 0;
            }
            else
            {

                PodcastPostItem podItem = ui_lsvPost.SelectedItem as PodcastPostItem;

                if (podItem == null)
                {
                    return;
                }

                // With one row selected, all playable rows are queued and the start index is the
                // number of playable rows before the selected one. For example, rows A(New),
                // B(NotDownloaded), C(Default), D(New) with C selected give [A, C, D]; only A is
                // counted before C is reached, so the index is 1.
                foreach (PodcastPostItem item in ui_lsvPost.Items)
                {
                    if (item.Status == PodcastPostItemStatus.Default
                        || item.Status == PodcastPostItemStatus.New)
                    {
                        originList.Add(item);

                        if (item.Equals(podItem))
                        {
                            bCheckCurrentIndex = true;
                        }

                        if (!bCheckCurrentIndex)
                        {
                            originStartPlayIndex += 1;
                        }
                    }

                }
            }

            // Clamps the start index into the list. If the selected row is not playable, say B
            // above, the flag is never set and the index reaches 3 = Count, so it is clamped to 2
            // and playback starts at D.
            if (originStartPlayIndex < 0)
            {
                originStartPlayIndex = 0;
            }
            if (originStartPlayIndex >= originList.Count)
            {
                originStartPlayIndex = originList.Count - 1;
            }

            // When no row is playable, nothing is sent.
            if (originList.Count > 0)
            {
                PlayPostItemArgs args = new PlayPostItemArgs(originList, originStartPlayIndex);
                this.PodCastCommand.Execute(args);
            }
        }

        /// <summary>
        /// Collects the selected playable episodes without reordering them.
        /// </summary>
        private List<PodcastPostItem> GetSortedPlayList()
        {
            List<PodcastPostItem> list = new List<PodcastPostItem>();

            foreach (PodcastPostItem item in ui_lsvPost.SelectedItems)
            {
                if (item.Status == PodcastPostItemStatus.Default
                    || item.Status == PodcastPostItemStatus.New)
                {
                    list.Add(item);
                }
            }

            return list;
        }

        #endregion

        #region drag & drop
        /// <summary>
        /// Drag Start 
        /// </summary>
        /// <param name="dragInfo"></param>
        public void StartDrag(DragInfo dragInfo)
        {
            // Without a main view the drag carries no channel images. Otherwise the main view
            // supplies images for the selected rows, and a DragStartArgs with a copy of the
            // selection follows.
            if (_mainView == null)
            {
                PodcastDragDropHelper.OnStartPodcastDrag(dragInfo, ui_lsvPost.SelectedItems,
                                                         GetThumbnail, SetDropSource);
            }
            else
            {
                Dictionary<string, string> imageDict = _mainView.GetChannelImage(ui_lsvPost.SelectedItems);
                PodcastDragDropHelper.OnStartPodcastDrag(dragInfo, ui_lsvPost.SelectedItems,
                                                         GetThumbnail, SetDropSource, imageDict);
            }

            List<PodcastPostItem> dragItemList = new List<PodcastPostItem>();
            foreach (PodcastPostItem item in ui_lsvPost.SelectedItems)
            {
                dragItemList.Add(item);
            }

            if (dragItemList.Count > 0)
            {
                DragStartArgs args = new DragStartArgs(dragItemList);

                this.PodCastCommand.Execute(args);
            }
        }

        /// <summary>
        /// Adds a PCPodcastDragInfoObject under the IDragInfoObject type key of the drag data
        /// object.
        /// </summary>
        private void SetDropSource(System.Windows.DataObject dobj)
        {
            dobj.SetData(typeof(IDragInfoObject), new PCPodcastDragInfoObject());
        }

        /// <summary>
        /// Returns drag thumbnail bytes. For an episode this is the bundled default image encoded
        /// as BMP. For anything else it is the channel's local image file read whole, or null when
        /// that file is missing or there is no ChannelInfoVM.
        /// </summary>
        protected byte[] GetThumbnail(object data)
        {
            if (data is PodcastPostItem) // Post List 에서 Drag 시작함
            {
                byte[] pbdata = null;

                Uri uri = new System.Uri("pack://application:,,,/Evvinor.Theme;Component/Images/Podcast/podcast_thumbnail_default.png");

                BmpBitmapEncoder encoder = new BmpBitmapEncoder();
                encoder.Frames.Add(BitmapFrame.Create(uri));

                using(MemoryStream ms = new MemoryStream())
                {
                    encoder.Save(ms);
                    pbdata = ms.ToArray();
                }

                return pbdata;
            }

            ChannelInfoVM channelInfoVM = this.DataContext as ChannelInfoVM;
            if (channelInfoVM != null)
            {
                FileInfo imageFile = new FileInfo(channelInfoVM.ChannelInfo.LocalImagePath);
                if (imageFile.Exists)
                {
                    return File.ReadAllBytes(imageFile.FullName);
                }
            }

            return null;
        }

        public void DragOver(DropInfo dropInfo)
        {
            // Every drag over this view is offered as Copy with a highlight adorner, whatever data
            // it carries.
            dropInfo.Effects = DragDropEffects.Copy;
            dropInfo.DropTargetAdorner = DropTargetAdorners.Highlight;
        }

        public void Drop(DropInfo dropInfo)
        {
            //nop
        }
        #endregion
    }
}
