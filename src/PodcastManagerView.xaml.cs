/*
 * Code-behind for the podcast manager control. It exposes menu commands for switching views,
 * opening in the file explorer, showing properties, select and unselect all, delete and copy, and
 * the host main menu is bound to them on Loaded. Each command is routed to the active sub-view:
 * the episode list on the channel page, the tree list or thumbnail grid on the all-channel page,
 * and the tree list on the search page. The view model and sub-view references are resolved on
 * demand and cached in fields shared by all commands. Changes to data are not made here; they are
 * sent as argument objects through PodCastCommand, which is bound to the data context's Command.
 * The control also rebuilds the device-transfer button on device events, debounces search typing
 * with a background worker and toggles mute on the M key.
 */
#region Using

using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

using Evvinor.Interface.Device;
using Evvinor.Interface.Multimedia.MediaPlay;
using Evvinor.Locale.Resources;
using Evvinor.MVVM;
using Evvinor.Plugin.ContentsManagerLib;
using Evvinor.Plugin.Podcast.Commands;
using Evvinor.Plugin.Podcast.Common;
using Evvinor.Plugin.Podcast.Model;
using Evvinor.Plugin.Podcast.View;
using Evvinor.Plugin.Podcast.View.Popup;
using Evvinor.Plugin.Podcast.View.SubView;
using Evvinor.Plugin.Podcast.ViewModel;
using Evvinor.UI.Controls;
using Evvinor.UI.Dialogs;
using Evvinor.UI.Util;

#endregion

namespace Evvinor.Plugin.Podcast {
  /// <summary>
  /// PodcastManagerView.xaml에 대한 상호 작용 논리
  /// </summary>
  public partial class PodcastManagerView : UserControl {
    /// <summary>
    /// Cached view model taken from DataContext in OnInitialized and read again by most handlers
    /// wherever it is still null, so a handler that runs before the data context is set simply
    /// returns or reports false.
    /// </summary>
    private MainVM vm;
    /// <summary>
    /// Cached tree list sub-view, filled from MainListView on first use by whichever command or
    /// Delete runs first, and kept afterwards.
    /// </summary>
    private TreeListSubView treeListSubView;
    /// <summary>
    /// Cached thumbnail sub-view, found by walking the visual tree, so it stays null until that
    /// view exists in the tree; a later call retries the lookup while it is null.
    /// </summary>
    private ThumbnailSubView thumbnailSubView;
    /// <summary>
    /// Cached episode view, taken from the named EpisodeView element on first use.
    /// </summary>
    private ChannelView channelView;

    /// <summary>
    /// Set to true by AddPodcastFromService just before the add-channel dialog is driven without
    /// user input; this class never sets it back.
    /// </summary>
    public bool ServiceCallPodcast;
    /// <summary>
    /// Episode details handed in by the AddPodcastFromService overload that takes an episode,
    /// stored before the add-channel flow starts.
    /// </summary>
    public PodcastServiceEpisodeInfo ServiceEpisodeInfo;

    #region Process Commands

    #region ShowThumbnailViewCommand

    /// <summary>
    /// Created lazily so that the CanExecute and Execute delegates are wired once and every menu
    /// binding shares the same instance.
    /// </summary>
    private RelayCommand _showThumbnailViewCommand;
    public ICommand ShowThumbnailViewCommand {
      get {
        if (this._showThumbnailViewCommand == null) {
          this._showThumbnailViewCommand = new RelayCommand(ShowThumbnailViewCommand_Execute, ShowThumbnailViewCommand_CanExecute);
        }
        return this._showThumbnailViewCommand;
      }
    }

    /// <summary>
    /// Besides answering enablement, this keeps the check mark of the View &gt; Thumbnail menu item
    /// in sync. The item is checked whenever the current status is not List. The returned value
    /// depends only on whether at least one channel exists. Example: status Thumbnail with 3
    /// channels leaves result false, so the menu item is checked, and the command returns true.
    /// </summary>
    public bool ShowThumbnailViewCommand_CanExecute(object sender) {
      var result = false;
      if (this.vm == null) {
        this.vm = this.DataContext as MainVM;
      }
      if (this.vm != null) {
        // result is true only in list mode, where switching to thumbnails would change something;
        // it is used only for the menu check mark below.
        if (this.vm.ChannelList.CurrentListViewStatus == ListViewKind.List) {
          result = true;
        }

        var menuItem = Podcast.Plugin.PluginHost.MainMenu.GetCategorySubMenu(Res.MNU_View, Res.MNU_ThumbnailView);
        if (menuItem != null) {
          // The check mark is the inverse of result, so it marks the view that is already showing.
          menuItem.IsChecked = (result == false ? true : false);
        }
      }
      // Enablement ignores result: with zero channels the command is disabled whatever the current
      // view is.
      return this.vm.ChannelList.ChannelCollection.Count > 0;
    }

    /// <summary>
    /// Raising Click runs RadioButton_Click, which sends SetListViewArgs. Raising the routed event
    /// does not toggle the button, so IsChecked is set explicitly afterwards to keep the toolbar in
    /// step.
    /// </summary>
    public void ShowThumbnailViewCommand_Execute(object sender) {
            this.ui_rbtnThumbnail.RaiseEvent(new RoutedEventArgs(ButtonBase.ClickEvent));
      this.ui_rbtnThumbnail.IsChecked = true;
    }

    #endregion

    #region ShowListViewCommand

    private RelayCommand _showListViewCommand;
    public ICommand ShowListViewCommand {
      get {
        if (this._showListViewCommand == null) {
          this._showListViewCommand = new RelayCommand(ShowListViewCommand_Execute, ShowListViewCommand_CanExecute);
        }
        return this._showListViewCommand;
      }
    }

    /// <summary>
    /// Mirror of the thumbnail check. The View &gt; List item is checked unless the status is
    /// Thumbnail, and the command is enabled only when at least one channel exists.
    /// </summary>
    public bool ShowListViewCommand_CanExecute(object sender) {
      var result = false;
      if (this.vm == null) {
        this.vm = this.DataContext as MainVM;
      }
      if (this.vm != null) {
        if (this.vm.ChannelList.CurrentListViewStatus == ListViewKind.Thumbnail) {
          result = true;
        }

        var menuItem = Podcast.Plugin.PluginHost.MainMenu.GetCategorySubMenu(Res.MNU_View, Res.MNU_ListView);
        if (menuItem != null) {
          menuItem.IsChecked = (result == false ? true : false);
        }
      }
      return this.vm.ChannelList.ChannelCollection.Count > 0;
    }

    /// <summary>
    /// Same order as the thumbnail command: first fire Click so the list mode is sent to the view
    /// model, then mark the radio button, which the raised event does not do.
    /// </summary>
    public void ShowListViewCommand_Execute(object sender) {
            this.ui_rbtnList.RaiseEvent(new RoutedEventArgs(ButtonBase.ClickEvent));
      this.ui_rbtnList.IsChecked = true;
    }

    #endregion ShowListViewCommand

    #region OpenFileByWindowExplorerCommand

    private RelayCommand _OpenFileByWindowExplorerCommand;
    public ICommand OpenFileByWindowExplorerCommand {
      get {
        if (this._OpenFileByWindowExplorerCommand == null) {
          this._OpenFileByWindowExplorerCommand = new RelayCommand(OpenFileByWindowExplorerCommand_Execute,
            OpenFileByWindowExplorerCommand_CanExecute);
        }
        return this._OpenFileByWindowExplorerCommand;
      }
    }

    /// <summary>
    /// Enabled only when the active view has a selection. On the channel page it looks at the
    /// episode list's SelectedItem. On the all-channel page it uses the tree list's SelectedItems
    /// count or the thumbnail grid's SelectedItem, by list type. On the search page it uses the
    /// tree list. Any other page gives false, and any exception, such as a sub-view that is still
    /// null, also gives false.
    /// </summary>
    public bool OpenFileByWindowExplorerCommand_CanExecute(object sender) {
      var result = false;
      if (this.vm == null) {
        this.vm = this.DataContext as MainVM;
        if (this.vm == null) {
          return false;
        }
      }
      try {
        // The three lookups below are repeated in every command handler so that each can run
        // first; a lookup that fails leaves its field null and is retried on the next call.
        if (this.treeListSubView == null) {
          this.treeListSubView = this.MainListView.TreeListSubView;
        }

        if (this.thumbnailSubView == null) {
          this.thumbnailSubView = VisualTreeSearch.GetDescendantByType(this, typeof (ThumbnailSubView)) as ThumbnailSubView;
        }

        if (this.channelView == null) {
          this.channelView = this.EpisodeView;
        }

        // Placeholder only: every branch below overwrites it.
        result = true;
        if (this.vm.CurrentPageType == PageType.Channel) {
          result = this.channelView.ui_lsvPost.SelectedItem != null ? true : false;
        }
        else if (this.vm.CurrentPageType == PageType.AllChannel) {
          // Page and list type pick which control's selection counts; the Execute handler below
          // uses the same dispatch, so both must be changed together.
          if (this.vm.ChannelList.CurrentListViewType == ListViewKind.List) {
            result = this.treeListSubView.SelectedItems.Count > 0 ? true : false;
          }
          else {
            result = this.thumbnailSubView.ui_lsvChannels.SelectedItem != null ? true : false;
          }
        }
        else if (this.vm.CurrentPageType == PageType.Search) {
          result = this.treeListSubView.SelectedItems.Count > 0 ? true : false;
        }
        else {
          result = false;
        }
      }
      catch {
        result = false;
      }

      return result;
    }

    /// <summary>
    /// Dispatches to the same sub-view that CanExecute checked and lets it open the explorer for
    /// its own selection. Exceptions are logged rather than rethrown, so a failing menu click
    /// leaves the UI as it was.
    /// </summary>
    public void OpenFileByWindowExplorerCommand_Execute(object sender) {
      try {
        if (this.vm == null) {
          this.vm = this.DataContext as MainVM;
          if (this.vm == null) {
            return;
          }
        }

        if (this.treeListSubView == null) {
          this.treeListSubView = this.MainListView.TreeListSubView;
        }

        if (this.thumbnailSubView == null) {
          this.thumbnailSubView = VisualTreeSearch.GetDescendantByType(this, typeof (ThumbnailSubView)) as ThumbnailSubView;
        }

        if (this.channelView == null) {
          this.channelView = this.EpisodeView;
        }

        if (this.vm.CurrentPageType == PageType.Channel) {
          this.channelView.OpenWindowsExplorer();
        }
        else if (this.vm.CurrentPageType == PageType.AllChannel) {
          if (this.vm.ChannelList.CurrentListViewType == ListViewKind.List) {
            this.treeListSubView.OpenWindowsExplorer();
          }
          else {
            this.thumbnailSubView.OpenWindowsExplorer();
          }
        }
        else if (this.vm.CurrentPageType == PageType.Search) {
          this.treeListSubView.OpenWindowsExplorer();
        }
      }
      catch (Exception ex) {
        Podcast.Plugin.EvvinorLogger.Log(ex.Message);
      }
    }

    #endregion OpenFileByWindowExplorerCommand

    #region ShowPropertyInfoCommand

    private RelayCommand _ShowPropertyInfoCommand;
    public ICommand ShowPropertyInfoCommand {
      get {
        if (this._ShowPropertyInfoCommand == null) {
          this._ShowPropertyInfoCommand = new RelayCommand(ShowPropertyInfoCommand_Execute,
            ShowPropertyInfoCommand_CanExecute);
        }
        return this._ShowPropertyInfoCommand;
      }
    }

    /// <summary>
    /// Same enablement rule as the explorer command: something must be selected in the view that
    /// matches the current page and list type.
    /// </summary>
    public bool ShowPropertyInfoCommand_CanExecute(object sender) {
      var result = false;
      if (this.vm == null) {
        this.vm = this.DataContext as MainVM;
        if (this.vm == null) {
          return false;
        }
      }
      try {
        if (this.treeListSubView == null) {
          this.treeListSubView = this.MainListView.TreeListSubView;
        }

        if (this.thumbnailSubView == null) {
          this.thumbnailSubView = VisualTreeSearch.GetDescendantByType(this, typeof (ThumbnailSubView)) as ThumbnailSubView;
        }

        if (this.channelView == null) {
          this.channelView = this.EpisodeView;
        }

        result = true;
        if (this.vm.CurrentPageType == PageType.Channel) {
          result = this.channelView.ui_lsvPost.SelectedItem != null ? true : false;
        }
        else if (this.vm.CurrentPageType == PageType.AllChannel) {
          if (this.vm.ChannelList.CurrentListViewType == ListViewKind.List) {
            result = this.treeListSubView.SelectedItems.Count > 0 ? true : false;
          }
          else {
            result = this.thumbnailSubView.ui_lsvChannels.SelectedItem != null ? true : false;
          }
        }
        else if (this.vm.CurrentPageType == PageType.Search) {
          result = this.treeListSubView.SelectedItems.Count > 0 ? true : false;
        }
        else {
          result = false;
        }
      }
      catch {
        result = false;
      }

      return result;
    }

    /// <summary>
    /// Asks the active sub-view to open its property dialog. The dispatch matches
    /// ShowPropertyInfoCommand_CanExecute, and failures are logged.
    /// </summary>
    public void ShowPropertyInfoCommand_Execute(object sender) {
      try {
        if (this.vm == null) {
          this.vm = this.DataContext as MainVM;
          if (this.vm == null) {
            return;
          }
        }

        if (this.treeListSubView == null) {
          this.treeListSubView = this.MainListView.TreeListSubView;
        }

        if (this.thumbnailSubView == null) {
          this.thumbnailSubView = VisualTreeSearch.GetDescendantByType(this, typeof (ThumbnailSubView)) as ThumbnailSubView;
        }

        if (this.channelView == null) {
          this.channelView = this.EpisodeView;
        }

        if (this.vm.CurrentPageType == PageType.Channel) {
          this.channelView.OpenPropertyDlg();
        }
        else if (this.vm.CurrentPageType == PageType.AllChannel) {
          if (this.vm.ChannelList.CurrentListViewType == ListViewKind.List) {
            this.treeListSubView.OpenPropertyDlg();
          }
          else {
            this.thumbnailSubView.OpenPropertyDlg();
          }
        }
        else if (this.vm.CurrentPageType == PageType.Search) {
          this.treeListSubView.OpenPropertyDlg();
        }
      }
      catch (Exception e) {
        Podcast.Plugin.EvvinorLogger.Log(e.Message);
      }
    }

    #endregion ShowPropertyInfoCommand
        
    #region SelectAllCommand

    private RelayCommand _SelectAllCommand;
    public ICommand SelectAllCommand {
      get {
        if (this._SelectAllCommand == null) {
          this._SelectAllCommand = new RelayCommand(SelectAllCommand_Execute, SelectAllCommand_CanExecute);
        }
        return this._SelectAllCommand;
      }
    }

    /// <summary>
    /// Enabled while not everything is selected. The channel page reads the IsAllSelected flag that
    /// the select and unselect commands and Delete keep on the episode view. The tree list also
    /// needs at least one item. The thumbnail grid compares counts: with 5 items, 5 selected gives
    /// false, 2 selected gives true, and none selected gives true. The search page checks only
    /// IsAllSelected.
    /// </summary>
    public bool SelectAllCommand_CanExecute(object sender) {
      var result = false;
      if (this.vm == null) {
        this.vm = this.DataContext as MainVM;
        if (this.vm == null) {
          return false;
        }
      }
      try {
        if (this.treeListSubView == null) {
          this.treeListSubView = this.MainListView.TreeListSubView;
        }

        if (this.thumbnailSubView == null) {
          this.thumbnailSubView = VisualTreeSearch.GetDescendantByType(this, typeof (ThumbnailSubView)) as ThumbnailSubView;
        }

        if (this.channelView == null) {
          this.channelView = this.EpisodeView;
        }

        result = true;
        if (this.vm.CurrentPageType == PageType.Channel) {
          // This flag is set by SelectAllCommand_Execute and cleared by UnselectAllCommand_Execute
          // and Delete, so it has to be updated wherever the episode selection is changed in bulk.
          result = this.channelView.IsAllSelected == false ? true : false;
        }
        else if (this.vm.CurrentPageType == PageType.AllChannel) {
          if (this.vm.ChannelList.CurrentListViewType == ListViewKind.List) {
            // An empty tree list disables the command even when its IsAllSelected flag is false.
            result = this.treeListSubView.ui_lsvChannels.HasItems ? this.treeListSubView.IsAllSelected == false : false;
          }
          else {
            if (this.thumbnailSubView.ui_lsvChannels.SelectedItems != null && this.thumbnailSubView.ui_lsvChannels.SelectedItems.Count > 0) {
              result = (this.thumbnailSubView.ui_lsvChannels.SelectedItems.Count == this.thumbnailSubView.ui_lsvChannels.Items.Count) ? false : true;
            }
            else {
              result = true;
            }
          }
        }
        else if (this.vm.CurrentPageType == PageType.Search) {
          result = this.treeListSubView.IsAllSelected == false ? true : false;
        }
        else {
          result = false;
        }
      }
      catch {
        result = false;
      }

      return result;
    }

    /// <summary>
    /// Selects everything in the active view. On the channel page the list selection and the
    /// IsAllSelected flag are both set, so that CanExecute then turns the command off. The tree
    /// list uses its own SelectedAllViewSetting instead of a plain ListView SelectAll.
    /// </summary>
    public void SelectAllCommand_Execute(object sender) {
      try {
        if (this.vm == null) {
          this.vm = this.DataContext as MainVM;
          if (this.vm == null) {
            return;
          }
        }

        if (this.treeListSubView == null) {
          this.treeListSubView = this.MainListView.TreeListSubView;
        }

        if (this.thumbnailSubView == null) {
          this.thumbnailSubView = VisualTreeSearch.GetDescendantByType(this, typeof (ThumbnailSubView)) as ThumbnailSubView;
        }

        if (this.channelView == null) {
          this.channelView = this.EpisodeView;
        }

        if (this.vm.CurrentPageType == PageType.Channel) {
          this.channelView.ui_lsvPost.SelectAll();
          this.channelView.IsAllSelected = true;
        }
        else if (this.vm.CurrentPageType == PageType.AllChannel) {
          if (this.vm.ChannelList.CurrentListViewType == ListViewKind.List) {
            this.treeListSubView.SelectedAllViewSetting();
          }
          else {
            this.thumbnailSubView.ui_lsvChannels.SelectAll();
          }
        }
        else if (this.vm.CurrentPageType == PageType.Search) {
          this.treeListSubView.SelectedAllViewSetting();
        }
      }
      catch (Exception e) {
        Podcast.Plugin.EvvinorLogger.Log(e.Message);
      }
    }

    #endregion SelectAllCommand

    #region UnselectAllCommand

    private RelayCommand _UnselectAllCommand;
    public ICommand UnselectAllCommand {
      get {
        if (this._UnselectAllCommand == null) {
          this._UnselectAllCommand = new RelayCommand(UnselectAllCommand_Execute, UnselectAllCommand_CanExecute);
        }
        return this._UnselectAllCommand;
      }
    }

    /// <summary>
    /// Enabled when anything is selected in the active view, with the same per-page rules as the
    /// explorer command.
    /// </summary>
    public bool UnselectAllCommand_CanExecute(object sender) {
      var result = false;
      if (this.vm == null) {
        this.vm = this.DataContext as MainVM;
        if (this.vm == null) {
          return false;
        }
      }
      try {
        if (this.treeListSubView == null) {
          this.treeListSubView = this.MainListView.TreeListSubView;
        }

        if (this.thumbnailSubView == null) {
          this.thumbnailSubView = VisualTreeSearch.GetDescendantByType(this, typeof (ThumbnailSubView)) as ThumbnailSubView;
        }

        if (this.channelView == null) {
          this.channelView = this.EpisodeView;
        }

        result = true;
        if (this.vm.CurrentPageType == PageType.Channel) {
          result = this.channelView.ui_lsvPost.SelectedItem != null ? true : false;
        }
        else if (this.vm.CurrentPageType == PageType.AllChannel) {
          if (this.vm.ChannelList.CurrentListViewType == ListViewKind.List) {
            result = this.treeListSubView.SelectedItems.Count > 0 ? true : false;
          }
          else {
            result = this.thumbnailSubView.ui_lsvChannels.SelectedItem != null ? true : false;
          }
        }
        else if (this.vm.CurrentPageType == PageType.Search) {
          result = this.treeListSubView.SelectedItems.Count > 0 ? true : false;
        }
        else {
          result = false;
        }
      }
      catch {
        result = false;
      }

      return result;
    }

    /// <summary>
    /// Clears the selection in the active view. On the channel page IsAllSelected is reset as well,
    /// so that Select All becomes available again.
    /// </summary>
    public void UnselectAllCommand_Execute(object sender) {
      try {
        if (this.vm == null) {
          this.vm = this.DataContext as MainVM;
          if (this.vm == null) {
            return;
          }
        }

        if (this.treeListSubView == null) {
          this.treeListSubView = this.MainListView.TreeListSubView;
        }

        if (this.thumbnailSubView == null) {
          this.thumbnailSubView = VisualTreeSearch.GetDescendantByType(this, typeof (ThumbnailSubView)) as ThumbnailSubView;
        }

        if (this.channelView == null) {
          this.channelView = this.EpisodeView;
        }

        if (this.vm.CurrentPageType == PageType.Channel) {
          this.channelView.ui_lsvPost.UnselectAll();
          this.channelView.IsAllSelected = false;
        }
        else if (this.vm.CurrentPageType == PageType.AllChannel) {
          if (this.vm.ChannelList.CurrentListViewType == ListViewKind.List) {
            this.treeListSubView.UnSelectedViewSetting();
          }
          else {
            this.thumbnailSubView.ui_lsvChannels.UnselectAll();
          }
        }
        else if (this.vm.CurrentPageType == PageType.Search) {
          this.treeListSubView.UnSelectedViewSetting();
        }
      }
      catch (Exception e) {
        Podcast.Plugin.EvvinorLogger.Log(e.Message);
      }
    }

    #endregion

    #region DeleteCommand

    private RelayCommand _DeleteCommand;
    public ICommand DeleteCommand {
      get {
        if (this._DeleteCommand == null) {
          this._DeleteCommand = new RelayCommand(DeleteCommand_Execute, DeleteCommand_CanExecute);
        }
        return this._DeleteCommand;
      }
    }

    /// <summary>
    /// Same as the other selection checks, except that in all-channel list mode the tree list must
    /// also have items before its selection count matters.
    /// </summary>
    public bool DeleteCommand_CanExecute(object sender) {
      var result = false;
      if (this.vm == null) {
        this.vm = this.DataContext as MainVM;
        if (this.vm == null) {
          return false;
        }
      }
      try {
        if (this.treeListSubView == null) {
          this.treeListSubView = this.MainListView.TreeListSubView;
        }

        if (this.thumbnailSubView == null) {
          this.thumbnailSubView = VisualTreeSearch.GetDescendantByType(this, typeof (ThumbnailSubView)) as ThumbnailSubView;
        }

        if (this.channelView == null) {
          this.channelView = this.EpisodeView;
        }

        result = true;
        if (this.vm.CurrentPageType == PageType.Channel) {
          result = this.channelView.ui_lsvPost.SelectedItem != null ? true : false;
        }
        else if (this.vm.CurrentPageType == PageType.AllChannel) {
          if (this.vm.ChannelList.CurrentListViewType == ListViewKind.List) {
            result = this.treeListSubView.ui_lsvChannels.HasItems ? this.treeListSubView.SelectedItems.Count > 0 : false;
          }
          else {
            result = this.thumbnailSubView.ui_lsvChannels.SelectedItem != null ? true : false;
          }
        }
        else if (this.vm.CurrentPageType == PageType.Search) {
          result = this.treeListSubView.SelectedItems.Count > 0 ? true : false;
        }
        else {
          result = false;
        }
      }
      catch {
        result = false;
      }
      return result;
    }

    /// <summary>
    /// Shares Delete with the toolbar delete button, so menu and button behave the same.
    /// </summary>
    public void DeleteCommand_Execute(object sender) {
      Delete();
    }

    #endregion

    #region CopyCommand
    private RelayCommand _CopyCommand;
    public ICommand CopyCommand {
      get {
        if (this._CopyCommand == null) {
          this._CopyCommand = new RelayCommand(CopyCommand_Execute, CopyCommand_CanExecute);
        }
        return this._CopyCommand;
      }
    }

    /// <summary>
    /// Stricter than the other commands, because it looks at item states. The channel page
    /// considers only the primary SelectedItem, which must be Default or New. Example: if the first
    /// selected episode is Downloading, the command is disabled even when other selected episodes
    /// are New.
    /// </summary>
    public bool CopyCommand_CanExecute(object sender) {
            var result = false;
            if (this.vm == null)
            {
                this.vm = this.DataContext as MainVM;
                if (this.vm == null)
                {
                    return false;
                }
            }
            try
            {
                if (this.treeListSubView == null)
                {
                    this.treeListSubView = this.MainListView.TreeListSubView;
                }

                if (this.thumbnailSubView == null)
                {
                    this.thumbnailSubView = VisualTreeSearch.GetDescendantByType(this, typeof(ThumbnailSubView)) as ThumbnailSubView;
                }

                if (this.channelView == null)
                {
                    this.channelView = this.EpisodeView;
                }

                result = true;
                if (this.vm.CurrentPageType == PageType.Channel)
                {
                    result = this.channelView.ui_lsvPost.SelectedItem != null ? true : false;
                    var item = this.channelView.ui_lsvPost.SelectedItem as PodcastPostItem;
                    if (item != null)
                    {
                        if (item.Status == PodcastPostItemStatus.Default ||
                          item.Status == PodcastPostItemStatus.New)
                        {
                            result = true;
                        }
                        else
                        {
                            result = false;
                        }
                    }
                    else
                    {
                        result = false;
                    }

                }
                else if (this.vm.CurrentPageType == PageType.AllChannel)
                {
                    if (this.vm.ChannelList.CurrentListViewType == ListViewKind.List)
                    {
                        // All-channel list mode starts from false and turns true at the first
                        // usable item. A channel counts unless its state is InvalidRssError or
                        // NotPodcastError; an episode counts if it is Default or New. Example: a
                        // selection of [channel with InvalidRssError, New episode] skips the
                        // channel and enables the command on the episode.
                        result = false;
                        if (this.treeListSubView.ui_lsvChannels.HasItems && this.treeListSubView.SelectedItems != null &&
                          this.treeListSubView.SelectedItems.Count > 0)
                        {
                            foreach (object selectedItem in this.treeListSubView.SelectedItems)
                            {
                                var item = selectedItem as PodcastChannelInfo;
                                if (item != null)
                                {
                                    if (item.ChannelState == ChannelStatus.InvalidRssError ||
                                      item.ChannelState == ChannelStatus.NotPodcastError)
                                    {
                                        continue;
                                    }
                                    else
                                    {
                                        result = true;
                                        break;
                                    }
                                }

                                // Only items that are not channels reach this cast, because
                                // channels either continue or break above.
                                var episode = selectedItem as PodcastPostItem;
                                if (episode != null)
                                {
                                    if (episode.Status == PodcastPostItemStatus.Default ||
                            episode.Status == PodcastPostItemStatus.New)
                                    {
                                        result = true;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        if (this.thumbnailSubView.ui_lsvChannels.HasItems)
                        {
                            // Thumbnail mode only considers channels, and it enables the command
                            // on the first selected channel whose state is not one of the two
                            // error states.
                            result = false;
                            if (this.thumbnailSubView.ui_lsvChannels.SelectedItems != null &&
                              this.thumbnailSubView.ui_lsvChannels.SelectedItems.Count > 0)
                            {
                                // The loop casts every selected item to PodcastChannelInfo; an
                                // item of another type throws, and the catch at the end disables
                                // the command.
                                foreach (PodcastChannelInfo channel in this.thumbnailSubView.ui_lsvChannels.SelectedItems)
                                {
                                    if (channel.ChannelState != ChannelStatus.InvalidRssError &&
                                      channel.ChannelState != ChannelStatus.NotPodcastError)
                                    {
                                        result = true;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
                else if (this.vm.CurrentPageType == PageType.Search)
                {
                    if (this.treeListSubView.SelectedItems != null &&
                      this.treeListSubView.SelectedItems.Count > 0)
                    {
                        // The search page accepts any selected channel whatever its state, while
                        // episodes still have to be Default or New.
                        result = false;
                        foreach (var item in this.treeListSubView.SelectedItems)
                        {
                            var channel = item as PodcastChannelInfo;
                            if (channel != null)
                            {
                                result = true;
                                break;
                            }

                            var episode = item as PodcastPostItem;
                            if (episode != null)
                            {
                                if (episode.Status == PodcastPostItemStatus.Default ||
                                    episode.Status == PodcastPostItemStatus.New)
                                {
                                    result = true;
                                    break;
                                }
                            }
                        }
                    }
                }
                else
                {
                    result = false;
                }
            }
            catch
            {
                result = false;
            }
            return result;
    }

    /// <summary>
    /// Dispatches Copy to the active sub-view, with the same page and list-type rules as
    /// CanExecute; exceptions are logged.
    /// </summary>
    public void CopyCommand_Execute(object sender) {
      try {
        if (this.vm == null) {
          this.vm = this.DataContext as MainVM;
          if (this.vm == null) {
            return;
          }
        }

        if (this.treeListSubView == null) {
          this.treeListSubView = this.MainListView.TreeListSubView;
        }

        if (this.thumbnailSubView == null) {
          this.thumbnailSubView = VisualTreeSearch.GetDescendantByType(this, typeof (ThumbnailSubView)) as ThumbnailSubView;
        }

        if (this.channelView == null) {
          this.channelView = this.EpisodeView;
        }


        if (this.vm.CurrentPageType == PageType.Channel) {
          this.channelView.Copy();
        }
        else if (this.vm.CurrentPageType == PageType.AllChannel) {
          if (this.vm.ChannelList.CurrentListViewType == ListViewKind.List) {
            this.treeListSubView.Copy();
          }
          else {
            this.thumbnailSubView.Copy();
          }
        }
        else if (this.vm.CurrentPageType == PageType.Search) {
          this.treeListSubView.Copy();
        }
      }
      catch (Exception e) {
        Podcast.Plugin.EvvinorLogger.Log(e.Message);
      }
    }

    #endregion

    #endregion 

    public DisplayInfo DisplayStatusbar = new DisplayInfo();
    /// <summary>
    /// Volume restored when M unmutes. It starts at 0.3, so unmuting a player that was not muted
    /// through this key sets the volume to 0.3.
    /// </summary>
    private double _volumeBeforeMute = 0.3;

    /// <summary>
    /// Bound in the constructor to the data context's Command. Every data action in this class
    /// (save, delete, download, search, transfer and so on) is sent as an argument object through
    /// it.
    /// </summary>
    public static readonly DependencyProperty PodCastCommandProperty =
        DependencyProperty.Register("PodCastCommand", typeof(ICommand),
        typeof(PodcastManagerView), new PropertyMetadata(null));

    /// <summary>
    /// Getter only: the value arrives solely through the binding set in the constructor, and it is
    /// null until that binding resolves.
    /// </summary>
    public ICommand PodCastCommand {
      get { return (ICommand)GetValue(PodCastCommandProperty); }
    }

    public static readonly DependencyProperty PageTypeProperty =
        DependencyProperty.Register("PageType", typeof(PageType),
        typeof(PodcastManagerView), null);

    public PageType PageType {
      get { return (PageType)GetValue(PageTypeProperty); }
    }

    public static readonly DependencyProperty SearchTextProperty =
      DependencyProperty.Register("SearchText", typeof(string),
      typeof(PodcastManagerView));

    /// <summary>
    /// Text actually used for searching, filled by SearchTextBox_TextChanged and read when the
    /// debounced search completes; it is separate from the SearchText dependency property.
    /// </summary>
    private string _searchText = string.Empty;
    public string SearchText {
      get { return (string)GetValue(SearchTextProperty); }
      set { this.SetValue(SearchTextProperty, value); }
    }

    /// <summary>
    /// Static, so the sort directions stored under a string key are shared by every instance of
    /// this view and outlive any single instance.
    /// </summary>
    public static Dictionary<string, ListSortDirection> TreeListViewSortDic = new Dictionary<string, ListSortDirection>();

    /// <summary>
    /// Played is subscribed here rather than in Loaded, so it stays attached across unload and
    /// reload of the control.
    /// </summary>
    public PodcastManagerView() {
      this.InitializeComponent();

      // The path is resolved against DataContext, so PodCastCommand follows whatever view model is
      // assigned later.
      this.SetBinding(PodCastCommandProperty, "Command");

      this.Loaded += PodcastManagerView_Loaded;
      this.Unloaded += this.PodcastManagerView_Unloaded;
      this.KeyDown += this.PodcastManagerView_KeyDown;

      Podcast.Plugin.PluginHost.Player.Played += Player_Played;
    }

    /// <summary>
    /// Removing each handler before adding it keeps a repeated initialization from subscribing
    /// twice to the main window and device events.
    /// </summary>
    protected override void OnInitialized(EventArgs e) {
      base.OnInitialized(e);

      this.vm = this.DataContext as MainVM;

      System.Windows.Application.Current.MainWindow.Closed -= this.MainWindow_Closed;
      System.Windows.Application.Current.MainWindow.Closed += this.MainWindow_Closed;

      Podcast.Plugin.PluginHost.DeviceCenter.OnDeviceConnected -= this.DeviceCenter_OnDeviceConnected;
      Podcast.Plugin.PluginHost.DeviceCenter.OnDeviceDisconnected -= this.DeviceCenter_OnDeviceDisconnected;

      Podcast.Plugin.PluginHost.DeviceCenter.OnDeviceConnected += this.DeviceCenter_OnDeviceConnected;
      Podcast.Plugin.PluginHost.DeviceCenter.OnDeviceDisconnected += this.DeviceCenter_OnDeviceDisconnected;
    }

    /// <summary>
    /// The button works in two modes, prepared by Update_btnTransferDevice. If a context menu was
    /// built, it is opened under the button so the user can pick a device. Otherwise the Tag holds
    /// the single device to send to directly. Nothing happens when the device list is null or there
    /// are no channels.
    /// </summary>
    private void btnTransferDevice_Click(object sender, RoutedEventArgs e) {
      if (PodcastUtil.ConnectedPodcastDevices == null) {
        return;
      }

      if (vm.ChannelList.ChannelCollection.Count == 0) {
        return;
      }

      if (btnTransferDevice.ContextMenu != null) {
        if (btnTransferDevice.ContextMenu != null) {
          btnTransferDevice.ContextMenu.PlacementTarget = btnTransferDevice;
          btnTransferDevice.ContextMenu.Placement = PlacementMode.Bottom;
          btnTransferDevice.ContextMenu.IsOpen = true;
        }
      }
      else {
        try {
          var param = btnTransferDevice.Tag as PodcastDeviceDriveInfo;
          if (param != null) {
            // GetTransferItem gathers the current selection; an empty selection sends nothing.
            var items = GetTransferItem();
            if (items.Count > 0) {
              //Device에 전송하는 Context를 가진다.
              var arg = new SendToDeviceArgs(items, param);
              this.PodCastCommand.Execute(arg);
            }
          }
        }
        catch (Exception ex) {
          Podcast.Plugin.EvvinorLogger.Log(ex.Message);
        }
      }
    }

    /// <summary>
    /// True when the selection holds at least one episode in a transferable state (Default or New).
    /// For selected channels it looks through their episodes. Example: a selected channel whose
    /// episodes are [Downloading, New] gives true. The search page and other pages always give
    /// false. CheckDevice uses the result to enable transfer.
    /// </summary>
    private bool HasSelectedItem() {
      var result = false;
      if (vm.CurrentPageType == PageType.AllChannel) {
        if (vm.ChannelList.CurrentListViewType == ListViewKind.List) {
          if (this.MainListView.TreeListSubView.SelectedItems != null) {
            foreach (object selectedItem in this.MainListView.TreeListSubView.SelectedItems) {
              if (selectedItem is PodcastChannelInfo) {
                var channel = selectedItem as PodcastChannelInfo;
                if (channel == null) {
                  continue;
                }
                foreach (PodcastPostItem episode in channel.ChannelItemCollection) {
                  if (episode.Status == PodcastPostItemStatus.Default ||
                        episode.Status == PodcastPostItemStatus.New) {
                    result = true;
                    break;
                  }
                }

                // Stop scanning further selected items as soon as one channel has yielded a
                // transferable episode.
                if (result == false) {
                  continue;
                }
                else {
                  break;
                }
              }
              else if (selectedItem is PodcastPostItem) {
                var episode = selectedItem as PodcastPostItem;
                if (episode != null) {
                  if (episode.Status == PodcastPostItemStatus.Default ||
                    episode.Status == PodcastPostItemStatus.New) {
                    result = true;
                    break;
                  }
                }
              }
            }
          }
        }
        else {
          // The thumbnail view is looked up fresh here rather than through the cached field; if it
          // is not found, the null dereference throws to the caller.
          var grdChannelContentsView = VisualTreeSearch.GetDescendantByType(this.MainListView,
            typeof (ThumbnailSubView)) as ThumbnailSubView;
          if (grdChannelContentsView.ui_lsvChannels.SelectedItems != null) {
            foreach (PodcastChannelInfo item in grdChannelContentsView.ui_lsvChannels.SelectedItems) {
              foreach (PodcastPostItem episode in item.ChannelItemCollection) {
                if (episode.Status == PodcastPostItemStatus.Default ||
                    episode.Status == PodcastPostItemStatus.New) {
                  result = true;
                  break;
                }
              }

              if (result) {
                break;
              }
            }
          }
        }
      }
      else if (vm.CurrentPageType == PageType.Channel) {
        if (this.EpisodeView.ui_lsvPost.SelectedItems != null) {
          foreach (PodcastPostItem item in this.EpisodeView.ui_lsvPost.SelectedItems) {
            if (item.Status == PodcastPostItemStatus.Default ||
                  item.Status == PodcastPostItemStatus.New) {
              result = true;
              break;
            }
          }
        }
      }

      return result;
    }

    /// <summary>
    /// Starts true and turns false at the first transferable (Default or New) episode whose media
    /// is video; videos in other states are ignored. An empty selection, or a page other than
    /// all-channel or channel, leaves it true. The result is passed to PodcastUtil when building
    /// the device menu.
    /// </summary>
    public bool HasOnlyMusicItem() {
      bool value = true;
      if (vm.CurrentPageType == PageType.AllChannel) {
        if (vm.ChannelList.CurrentListViewType == ListViewKind.List) {
          if (this.MainListView.TreeListSubView.SelectedItems != null) {
            foreach (object selectedItem in this.MainListView.TreeListSubView.SelectedItems) {
              if (selectedItem is PodcastChannelInfo) {
                var channel = selectedItem as PodcastChannelInfo;
                if (channel == null) {
                  continue;
                }
                foreach (PodcastPostItem episode in channel.ChannelItemCollection) {
                  if (episode.Status == PodcastPostItemStatus.Default ||
                        episode.Status == PodcastPostItemStatus.New) {
                    if (episode.Media.MediaType == MediaType.Video) {
                      value = false;
                      break;
                    }
                  }
                }

                // Continue with the next selected item only while no video has been found;
                // otherwise leave the outer loop.
                if (value == true) {
                  continue;
                }
                else {
                  break;
                }
              }
              else if (selectedItem is PodcastPostItem) {
                var episode = selectedItem as PodcastPostItem;
                if (episode != null) {
                  if (episode.Status == PodcastPostItemStatus.Default ||
                    episode.Status == PodcastPostItemStatus.New) {
                    if (episode.Media.MediaType == MediaType.Video) {
                      value = false;
                      break;
                    }
                  }
                }
              }
            }
          }
        }
        else {
          var grdChannelContentsView = VisualTreeSearch.GetDescendantByType(this.MainListView,
           typeof (ThumbnailSubView)) as ThumbnailSubView;
          if (grdChannelContentsView.ui_lsvChannels.SelectedItems != null) {
            foreach (PodcastChannelInfo item in grdChannelContentsView.ui_lsvChannels.SelectedItems) {
              foreach (PodcastPostItem episode in item.ChannelItemCollection) {
                if (episode.Status == PodcastPostItemStatus.Default ||
                    episode.Status == PodcastPostItemStatus.New) {
                  if (episode.Media.MediaType == MediaType.Video) {
                    value = false;
                    break;
                  }
                }
              }

              if (value == false) {
                break;
              }
            }
          }
        }
      }
      else if (vm.CurrentPageType == PageType.Channel) {
        if (this.EpisodeView.ui_lsvPost.SelectedItems != null) {
          foreach (PodcastPostItem item in this.EpisodeView.ui_lsvPost.SelectedItems) {
            if (item.Status == PodcastPostItemStatus.Default ||
                  item.Status == PodcastPostItemStatus.New) {
              if (item.Media.MediaType == MediaType.Video) {
                value = false;
                break;
              }
            }
          }
        }
      }

      return value;
    }

    #region Device Connect/Disconnect

    /// <summary>
    /// Rebuilds the transfer button for the devices that remain. The final flag comes only from
    /// whether a usable transfer device exists; unlike CheckDevice, it does not look at the
    /// selection.
    /// </summary>
    private void DeviceCenter_OnDeviceDisconnected(IDeviceHelper deviceHelper) {
      if (vm == null) {
        return;
      }
      if (vm.ChannelList.ChannelCollection.Count == 0) {
        vm.IsExistTransferDeviceTargetItems = false;
      }

      Update_btnTransferDevice();
      vm.IsExistTransferDeviceTargetItems =
        PodcastUtil.IsUseableTransferDevice;
    }

    private void DeviceCenter_OnDeviceConnected(IDeviceHelper deviceHelper) {
      if (vm == null) {
        return;
      }

      CheckDevice();
    }

    /// <summary>
    /// Rebuilds the transfer button only when at least one podcast device is connected. Transfer is
    /// then enabled only if a usable device exists and the selection holds a transferable episode.
    /// Any exception marks transfer devices as unusable globally and disables transfer; result
    /// records that failure.
    /// </summary>
    public void CheckDevice() {
      var result = false;
      try {
        if (PodcastUtil.ConnectedPodcastDevices != null &&
          PodcastUtil.ConnectedPodcastDevices.Count > 0) {
          Update_btnTransferDevice();
        }

        if (vm != null) {
          vm.IsExistTransferDeviceTargetItems = PodcastUtil.IsUseableTransferDevice && HasSelectedItem();
        }
      }
      catch (Exception e) {
        result = true;
        Podcast.Plugin.EvvinorLogger.Log(e.Message);
      }

      if (result) {
        PodcastUtil.IsUseableTransferDevice = false;
        if (vm != null) {
          vm.IsExistTransferDeviceTargetItems = false;
        }
      }
    }

    /// <summary>
    /// Clears the button's ContextMenu and Tag, then lets PodcastUtil fill a temporary menu item
    /// with one entry per device. If entries were added, they become a context menu and the label
    /// gets the ▼ marker. If none were added, whatever Tag PodcastUtil put on the temporary item
    /// becomes the button's Tag for a direct send.
    /// </summary>
    public void Update_btnTransferDevice() {
      btnTransferDevice.ClearValue(FrameworkElement.ContextMenuProperty);
      btnTransferDevice.ClearValue(FrameworkElement.TagProperty);

      MenuItem transferMenu = new MenuItem();
      transferMenu.Header = Res.MNU_TransferDevice;

      PodcastUtil.AddMenuItemByTransferDevice(transferMenu,
        PodcastUtil.ConnectedPodcastDevices,
        new RoutedEventHandler(DeviceMenuItem_Click),
        this.HasOnlyMusicItem());

      if (transferMenu.Items != null && transferMenu.Items.Count > 0) {
        vm.TransferDevice = string.Format("{0} {1}", Res.MNU_TransferDevice, "▼");
        // Items are copied out and the source is cleared before being added to the new context
        // menu, because a WPF element can have only one logical parent at a time.
        var items = new System.Windows.Controls.MenuItem[transferMenu.Items.Count];
        transferMenu.Items.CopyTo(items, 0);
        transferMenu.Items.Clear();
        var contextMenu = new ContextMenu();
        foreach (MenuItem item in items) {
          contextMenu.Items.Add(item);
        }

        btnTransferDevice.ContextMenu = contextMenu;
      }
      else {
        vm.TransferDevice = Res.MNU_TransferDevice;
        btnTransferDevice.Tag = transferMenu.Tag;
      }

      transferMenu = null;
    }

    /// <summary>
    /// Handler for each device entry in the context menu; the entry's Tag carries the device to
    /// send the current selection to.
    /// </summary>
    private void DeviceMenuItem_Click(object sender, RoutedEventArgs e) {
      var menuItem = sender as MenuItem;

      if (menuItem == null) {
        return;
      }

      try {
        var param = menuItem.Tag as PodcastDeviceDriveInfo;
        if (param != null) {
          var items = GetTransferItem();
          if (items.Count > 0) {
            //Device에 전송하는 Context를 가진다.
            var arg = new SendToDeviceArgs(items, param);
            this.PodCastCommand.Execute(arg);
          }
        }
      }
      catch (Exception ex) {
        Podcast.Plugin.EvvinorLogger.Log(ex.Message);
      }
    }

    /// <summary>
    /// Collects the items to transfer. The all-channel and search pages take tree-list selections
    /// (channels and episodes only) or thumbnail selections, depending on list type. The channel
    /// page takes selected episodes. Other pages give an empty list.
    /// </summary>
    private IList GetTransferItem() {
      IList items = new List<object>();
      if (vm.CurrentPageType == PageType.AllChannel || vm.CurrentPageType == PageType.Search) {
        if (vm.ChannelList.CurrentListViewType == ListViewKind.List) {
          foreach (var item in MainListView.TreeListSubView.SelectedItems) {
            if (item != null) {
              if (item is PodcastChannelInfo || item is PodcastPostItem) {
                items.Add(item);
              }
            }
          }
        }
        else {
          var descendantView = VisualTreeSearch.GetDescendantByType(MainListView, typeof(ThumbnailSubView)) as ThumbnailSubView;

          // The loop casts each thumbnail selection to PodcastChannelInfo; an item of any other
          // type throws to the caller, whose catch logs it.
          foreach (PodcastChannelInfo item in descendantView.ui_lsvChannels.SelectedItems) {
            items.Add(item);
          }
        }
      }
      else if (vm.CurrentPageType == PageType.Channel) {
        foreach (PodcastPostItem item in this.EpisodeView.ui_lsvPost.SelectedItems) {
          items.Add(item);
        }
      }

      return items;
    }

    #endregion

    /// <summary>
    /// M toggles mute. Muting first stores the current volume and sets the volume to 0 as well as
    /// setting IsMute; unmuting restores the stored volume.
    /// </summary>
    void PodcastManagerView_KeyDown(object sender, KeyEventArgs e) {
      if (e.Key == Key.M) {
        if (Podcast.Plugin.PluginHost.Player.IsMute) {
          Podcast.Plugin.PluginHost.Player.IsMute = false;
          Podcast.Plugin.PluginHost.Player.Volume = _volumeBeforeMute;
        }
        else {
          _volumeBeforeMute = Podcast.Plugin.PluginHost.Player.Volume;
          Podcast.Plugin.PluginHost.Player.IsMute = true;
          Podcast.Plugin.PluginHost.Player.Volume = 0;
        }
      }
    }

    /// <summary>
    /// Saves to the database before sending the unload argument, so state is persisted while the
    /// view model is still active. It also detaches the player handlers that Loaded attached.
    /// </summary>
    private void PodcastManagerView_Unloaded(object sender, RoutedEventArgs e) {
      this.PodCastCommand.Execute(new SaveToDBArgs());
      this.PodCastCommand.Execute(new PodcastUnloadArgs());

      Podcast.Plugin.PluginHost.Player.PlayButtonClicked -= this.Podcast_Player_PlayButtonClicked;
      Podcast.Plugin.PluginHost.Player.Stopped -= this.Podcast_Player_Stopped;

    }

    /// <summary>
    /// On first load, an empty page becomes the all-channel page. Every load rebinds the host main
    /// menu items to this instance's commands and reattaches the player handlers, removing each
    /// handler first so repeated loads do not double-subscribe.
    /// </summary>
    private void PodcastManagerView_Loaded(object sender, RoutedEventArgs e) {
      if (vm == null) {
        vm = this.DataContext as MainVM;
      }
      if (vm != null) {
        if (vm.CurrentPageType == PageType.Empty) {
          vm.SetPage(PageType.AllChannel);
        }

        vm.PluginName = Podcast.Plugin.PluginName;
      }

      // Radio buttons and the transfer button are refreshed only after the page may have been set
      // above, since both read CurrentPageType.
      SettingRadioButtonChecked();
      CheckDevice();

      Podcast.Plugin.PluginHost.MainMenu.SetMenuCommand(Res.MNU_File, Res.MNU_OpneWindowsBrowser, OpenFileByWindowExplorerCommand);
      Podcast.Plugin.PluginHost.MainMenu.SetMenuCommand(Res.MNU_File, Res.MNU_FileInfo, ShowPropertyInfoCommand);
      Podcast.Plugin.PluginHost.MainMenu.SetMenuCommand(Res.MNU_Edit, Res.MNU_SelectAll, SelectAllCommand);
      Podcast.Plugin.PluginHost.MainMenu.SetMenuCommand(Res.MNU_Edit, Res.MNU_DeselectAll, UnselectAllCommand);
      Podcast.Plugin.PluginHost.MainMenu.SetMenuCommand(Res.MNU_Edit, Res.MNU_Delete, this.DeleteCommand);
      Podcast.Plugin.PluginHost.MainMenu.SetMenuCommand(Res.MNU_Edit, Res.MNU_Copy, CopyCommand);
      Podcast.Plugin.PluginHost.MainMenu.SetMenuCommand(Res.MNU_View, Res.MNU_ListView, ShowListViewCommand);
      Podcast.Plugin.PluginHost.MainMenu.SetMenuCommand(Res.MNU_View, Res.MNU_ThumbnailView, ShowThumbnailViewCommand);

      Podcast.Plugin.PluginHost.Player.PlayButtonClicked -= this.Podcast_Player_PlayButtonClicked;
      Podcast.Plugin.PluginHost.Player.PlayButtonClicked += this.Podcast_Player_PlayButtonClicked;

      Podcast.Plugin.PluginHost.Player.Stopped -= this.Podcast_Player_Stopped;
      Podcast.Plugin.PluginHost.Player.Stopped += this.Podcast_Player_Stopped;
    }

    /// <summary>
    /// When the main window closes, the state is saved first and then the close argument is sent,
    /// in the same order as on unload.
    /// </summary>
    private void MainWindow_Closed(object sender, EventArgs e) {
      this.PodCastCommand.Execute(new SaveToDBArgs());
      this.PodCastCommand.Execute(new CloseArgs());
    }

    /// <summary>
    /// When playback stops and the player's playlist provider is some other type than
    /// PodcastPlayListProvider, the provider and source are cleared. A null provider, or a podcast
    /// provider, is left as it is.
    /// </summary>
    private void Podcast_Player_Stopped(IMediaPlayControl obj) {
      var resetExecute = false;
      if (Podcast.Plugin.PluginHost.Player.PlayListProvider != null &&
        Podcast.Plugin.PluginHost.Player.PlayListProvider.GetType() != typeof(PodcastPlayListProvider)) {
        resetExecute = true;
      }

      if (resetExecute) {
        Podcast.Plugin.PluginHost.Player.PlayListProvider = null;
        Podcast.Plugin.PluginHost.Player.Source = null;
      }
    }

    private void Podcast_Player_PlayButtonClicked() {
      Play();
    }

    /// <summary>
    /// Starts playback from the current selection only when this plugin owns the player and no
    /// playlist provider has been set yet; events for other plugins are ignored.
    /// </summary>
    private void Player_Played(IMediaPlayControl obj) {
      if (Podcast.Plugin.PluginHost == null || Podcast.Plugin.PluginHost.Player == null || Podcast.Plugin.PluginHost.Player.OwnerPlugin != Podcast.Plugin) {
        return;
      }

      if (Podcast.Plugin.PluginHost.Player.PlayListProvider == null) {
        Play();
      }
    }

    /// <summary>
    /// Asks the active sub-view to play its selection. The search page and other pages do nothing,
    /// and in thumbnail mode nothing happens if the grid is not found.
    /// </summary>
    private void Play() {
      if (vm == null) {
        return;
      }

      if (vm.CurrentPageType == PageType.AllChannel) {
        if (vm.ChannelList.CurrentListViewType == ListViewKind.List) {
          this.MainListView.TreeListSubView.Play();
        }
        else {
          var grdChannelContentsView = VisualTreeSearch.GetDescendantByType(this.MainListView,
            typeof(ThumbnailSubView)) as ThumbnailSubView;
          if (grdChannelContentsView != null) {
            grdChannelContentsView.Play();
          }
        }
      }
      else if (vm.CurrentPageType == PageType.Channel) {
        this.EpisodeView.Play();
      }
    }

    /// <summary>
    /// Hides toolbar parts when space runs out, using 80-pixel steps beyond the left panel. Example
    /// with a 400-pixel left panel: width 470 leaves 70, so both are hidden; width 530 leaves 50
    /// after reserving 80, so only search is hidden; width 600 shows both.
    /// </summary>
    private void Border_ToolBar_SizeChanged(object sender, SizeChangedEventArgs e) {
      if (e.NewSize.Width - this.ui_grdToolbar_LeftPanel.ActualWidth < 80) {
        this.ui_tbSearch.Visibility = Visibility.Hidden;
        this.ui_dpViewMode.Visibility = Visibility.Hidden;
      }
      else if (e.NewSize.Width - (this.ui_grdToolbar_LeftPanel.ActualWidth + 80) < 80) {
        this.ui_tbSearch.Visibility = Visibility.Hidden;
        this.ui_dpViewMode.Visibility = Visibility.Visible;
      }
      else {
        this.ui_tbSearch.Visibility = Visibility.Visible;
        this.ui_dpViewMode.Visibility = Visibility.Visible;
      }
    }

    /// <summary>
    /// Radio buttons are re-evaluated after the dialog, since adding a channel can change whether
    /// any list view should be checked.
    /// </summary>
    private void ui_btnAddChannel_Click(object sender, RoutedEventArgs e) {
      this.AddPodcast();

      SettingRadioButtonChecked();
    }

    private void ui_btnHelp_Click(object sender, RoutedEventArgs e) {
      EvvinorPopupFrame.Show(System.Windows.Application.Current.MainWindow,
        new HelpDlg(), Res.MNU_Help, true);
    }

    private void ui_btnDelChannel_Click(object sender, RoutedEventArgs e) {
      this.Delete();
    }

    /// <summary>
    /// In all-channel list mode only the tree list's single SelectedItem is sent. The thumbnail and
    /// channel views pass their whole SelectedItems collection. The search page sends nothing, and
    /// an empty parameter list sends no command.
    /// </summary>
    private void ui_btnDownload_Click(object sender, RoutedEventArgs e) {
      var vm = this.DataContext as MainVM;
      if (vm == null) {
        return;
      }

      IList param = new List<object>();
      if (vm.CurrentPageType == PageType.AllChannel) {
        if (vm.ChannelList.CurrentListViewType == ListViewKind.List) {
          var descendantView = VisualTreeSearch.GetDescendantByType(this, typeof(TreeListSubView)) as TreeListSubView;
          if (descendantView != null) {
            if (descendantView.ui_lsvChannels.SelectedItem != null) {
              param.Add(descendantView.ui_lsvChannels.SelectedItem);
            }
          }
        }
        else if (vm.ChannelList.CurrentListViewType == ListViewKind.Thumbnail) {
          var descendantView = VisualTreeSearch.GetDescendantByType(this, typeof(ThumbnailSubView)) as ThumbnailSubView;
          if (descendantView != null) {
            if (descendantView.ui_lsvChannels.SelectedItems.Count > 0) {
              param = descendantView.ui_lsvChannels.SelectedItems;
            }
          }
        }
      }
      else if (vm.CurrentPageType == PageType.Channel) {
        var descendantView = VisualTreeSearch.GetDescendantByType(this, typeof(ChannelView)) as ChannelView;
        if (descendantView != null) {
          if (descendantView.ui_lsvPost.SelectedItems.Count > 0) {
            param = descendantView.ui_lsvPost.SelectedItems;
          }
        }
      }

      if (param != null && param.Count > 0) {
        var arg = new DownloadArgs(param);
        this.PodCastCommand.Execute(arg);
      }
    }

    private void ui_btnUpdateChannel_Click(object sender, RoutedEventArgs e) {
      var arg = new DownloadSettingArgs();
      this.PodCastCommand.Execute(arg);
    }

    private void ui_btnImportOpml_Click(object sender, RoutedEventArgs e) {
      var arg = new ImportChannelListArgs();
      this.PodCastCommand.Execute(arg);
    }

    private void ui_btnExportOpml_Click(object sender, RoutedEventArgs e) {
      var arg = new ExportChannelListArgs();
      this.PodCastCommand.Execute(arg);
    }

    /// <summary>
    /// Clicking either view button while on the channel page first returns to the all-channel page.
    /// It then sends the list mode chosen by comparing the clicked button's Name with the list
    /// button's Name.
    /// </summary>
    private void RadioButton_Click(object sender, RoutedEventArgs e) {
      var radioButton = sender as RadioButton;
      var vm = this.DataContext as MainVM;

      if (vm == null) {
        return;
      }

      if (vm.CurrentPageType == PageType.Channel) {
        var arg = new SetPageArgs(PageType.AllChannel);
        this.PodCastCommand.Execute(arg);
      }

      if (radioButton != null) {
        var arg = new SetListViewArgs();
        if (radioButton.Name.Equals(ui_rbtnList.Name)) {
          arg.Mode = ListViewKind.List;
        }
        else {
          arg.Mode = ListViewKind.Thumbnail;
        }

        this.PodCastCommand.Execute(arg);
      }
    }

    #region Search

    /// <summary>
    /// Debounce worker for search: the search runs only in its completion handler, after typing
    /// pauses.
    /// </summary>
    private BackgroundWorker bgwSearch;
    /// <summary>
    /// Set by RunBgwSearch when text changes while the worker is busy. It keeps the worker sleeping
    /// for another interval.
    /// </summary>
    private bool _filterPendingFlag;

    private void InitializeBackgroundWorker() {
      this.bgwSearch = new BackgroundWorker();
      this.bgwSearch.DoWork += this.OnBgwSearchDoWork;
      this.bgwSearch.RunWorkerCompleted +=
          this.OnBgwSearchRunWorkerCompleted;
    }

    /// <summary>
    ///		백그라운드 워커 Loop에서 호출됨.
    /// </summary>
    private void OnBgwSearchDoWork(object sender, DoWorkEventArgs e) {
      // Each pass clears the flag and then sleeps 150 ms; a keystroke during the sleep sets the
      // flag again and forces another pass. Example: three characters typed 100 ms apart keep the
      // worker alive until 150 ms pass without input, and one search then runs with the latest
      // text.
      do {
        this._filterPendingFlag = false;
        Thread.Sleep(150);
      }
      while (this._filterPendingFlag);
    }

    /// <summary>
    /// Creates the worker on first use. If it is already running, the call only extends the wait
    /// instead of starting a second search.
    /// </summary>
    protected virtual void RunBgwSearch() {
      if (this.bgwSearch == null) {
        this.InitializeBackgroundWorker();
      }
      if (this.bgwSearch.IsBusy) {
        this._filterPendingFlag = true;
      }
      else {
        this.bgwSearch.RunWorkerAsync();
      }
    }

    /// <summary>
    /// Runs the search with the latest text once typing has paused. On success on the channel page,
    /// it reselects the channel whose URL string matches the one currently shown. On the
    /// all-channel page in thumbnail status, it switches to list type with the search view shown,
    /// but empty text restores thumbnails and hides the search view. Otherwise it hides the search
    /// view.
    /// </summary>
    private void OnBgwSearchRunWorkerCompleted(object sender,
        RunWorkerCompletedEventArgs e) {
      var arg = new SearchArgs(this._searchText);

      this.PodCastCommand.Execute(arg);
      if (arg.Result == CommandResult.Success) {
        var baseVM = this.DataContext as MainVM;
        if (baseVM == null) {
          return;
        }

        if (baseVM.CurrentPageType == PageType.Channel) {
          PodcastChannelInfo selectedChannel = null;
          foreach (var channelInfo in baseVM.ChannelList.ChannelCollection) {
            if (baseVM.ChannelInfo.ChannelInfo.ChannelURL.ToString().Equals(channelInfo.ChannelURL.ToString()) == true) {
              selectedChannel = channelInfo;
              break;
            }
          }

          if (selectedChannel != null) {
            baseVM.SelectChannel(selectedChannel);
          }
        }
        else if (baseVM.CurrentPageType == PageType.AllChannel) {
          if (baseVM.ChannelList.CurrentListViewStatus == ListViewKind.Thumbnail) {
            baseVM.ChannelList.CurrentListViewType = ListViewKind.List;
            baseVM.ChannelList.SearchViewVisibility = Visibility.Visible;
            if (this._searchText.Equals(string.Empty)) {
              baseVM.ChannelList.SearchViewVisibility = Visibility.Collapsed;
              baseVM.ChannelList.CurrentListViewType = ListViewKind.Thumbnail;
            }
          }
          else {
            baseVM.ChannelList.SearchViewVisibility = Visibility.Collapsed;
          }
        }

      }

      // Cleared after the search so a stale flag does not lengthen the next debounce.
      this._filterPendingFlag = false;
    }

    /// <summary>
    /// A null Text is stored as an empty string, so the completion handler can always call Equals
    /// on _searchText.
    /// </summary>
    private void SearchTextBox_TextChanged(object sender, TextChangedEventArgs e) {
      var searchTextBox = sender as SearchTextBox;
      if (searchTextBox != null) {
        if (searchTextBox.Text != null) {
          this._searchText = searchTextBox.Text;
        }
        else {
          this._searchText = string.Empty;
        }
        this.RunBgwSearch();
      }
    }

    #endregion Search

    /// <summary>
    /// Only the AddPodcast context command is handled here; any other command passed in is ignored.
    /// </summary>
    void ContextCommand_Executed(object sender, ExecutedRoutedEventArgs e) {
      if (e.Command.Equals(ContextCommands.AddPodcast)) {
        AddPodcast();
      }
    }

    /// <summary>
    /// Gathers the selection from the active view and sends it as DeleteArgs. The tree list's
    /// selection is copied with ToList, so clearing SelectedItems after the command does not change
    /// the list handed over. On success it resets selection state: an all-selected tree list is
    /// unselected, the sidebar count is zeroed if the list became empty, and the channel page's
    /// IsAllSelected is cleared. The delete button and transfer flag are then disabled and the
    /// radio buttons refreshed.
    /// </summary>
    internal void Delete()
    {
      var vm = this.DataContext as MainVM;
      if (vm == null)
      {
          return;
      }

      IList items = new List<object>();

      if (this.treeListSubView == null)
      {
          this.treeListSubView = this.MainListView.TreeListSubView;
      }

      if (this.thumbnailSubView == null)
      {
          this.thumbnailSubView = VisualTreeSearch.GetDescendantByType(this, typeof(ThumbnailSubView)) as ThumbnailSubView;
      }

      if (this.channelView == null)
      {
          this.channelView = this.EpisodeView;
      }

      if (vm.CurrentPageType == PageType.AllChannel)
      {
          if (vm.ChannelList.CurrentListViewType == ListViewKind.List)
          {
              if (treeListSubView != null)
              {
                  if (treeListSubView.SelectedItems.Count > 0)
                  {
                      items = treeListSubView.SelectedItems.ToList();
                  }
              }
          }
          else if (vm.ChannelList.CurrentListViewType == ListViewKind.Thumbnail)
          {
              if (thumbnailSubView != null)
              {
                  if (thumbnailSubView.ui_lsvChannels.SelectedItems.Count > 0)
                  {
                      items = thumbnailSubView.ui_lsvChannels.SelectedItems;
                  }
              }
          }
      }
      else if (vm.CurrentPageType == PageType.Channel)
      {
          if (channelView != null)
          {
              if (channelView.ui_lsvPost.SelectedItems.Count > 0)
              {
                  items = channelView.ui_lsvPost.SelectedItems;
              }
          }
      }
      else if (vm.CurrentPageType == PageType.Search)
      {
              if (treeListSubView != null)
              {
                  if (treeListSubView.SelectedItems.Count > 0)
                  {
                      items = treeListSubView.SelectedItems.ToList();
                  }
              }
      }

      try
      {
          // An empty or null selection returns here, which also skips the focus step at the end.
          if (items == null)
          {
              return;
          }

          if (items.Count == 0)
          {
              return;
          }

          var arg = new DeleteArgs(items);
          this.PodCastCommand.Execute(arg);

          if (arg.Result == CommandResult.Success)
          {
              if (vm.CurrentPageType == PageType.AllChannel &&
                  vm.ChannelList.CurrentListViewType == ListViewKind.List)
              {
                  if (this.treeListSubView.IsAllSelected)
                  {
                      this.treeListSubView.UnSelectedViewSetting();
                      // When the tree list became empty, the sidebar entry's count is reset to 0
                      // and its update animation is switched off.
                      if (this.treeListSubView.ui_lsvChannels.Items.Count == 0 && this.treeListSubView.SidebarItem != null)
                      {
                          this.treeListSubView.SidebarItem.UpdateItemCount = 0;
                          if (this.treeListSubView.SidebarItem.IsUsedUpdateAnimation)
                          {
                              this.treeListSubView.SidebarItem.IsUsedUpdateAnimation = false;
                          }
                      }
                  }
              }
              else if (vm.CurrentPageType == PageType.Channel)
              {
                  channelView.IsAllSelected = false;
              }

              this.MainListView.TreeListSubView.UpdateSideBarItem();
              this.MainListView.TreeListSubView.SelectedItems.Clear();

              this.ui_btnDelChannel.IsEnabled = false;
              vm.IsExistTransferDeviceTargetItems = false;
              SettingRadioButtonChecked();
          }
      }
      catch (Exception ex)
      {
          Podcast.Plugin.EvvinorLogger.Log(ex.Message);
      }
      // Runs after the delete command whether it succeeded or threw. It returns focus to whichever
      // list is visible so keyboard use can continue.
      if (this.treeListSubView.Visibility == Visibility.Visible)
      {
          this.treeListSubView.ui_lsvChannels.Focus();
      }
      else if (this.thumbnailSubView.Visibility == Visibility.Visible)
      {
          this.thumbnailSubView.ui_lsvChannels.Focus();
      }
      else if (this.channelView.Visibility == Visibility.Visible)
      {
          this.channelView.ui_lsvPost.Focus();
      }

    }

    /// <summary>
    /// Asks the view model, through the command, to create the add-channel view model, which comes
    /// back on the argument. If none is returned it throws. Otherwise the view model becomes the
    /// data context of the address dialog shown as a popup over the main window.
    /// </summary>
    internal void AddPodcast() {
      var createAddChannelVM = new CreateAddChannelVMArgs();
      this.PodCastCommand.Execute(createAddChannelVM);
      var vm = createAddChannelVM.AddChannelVM;
      if (vm == null) {
        throw new NullReferenceException("AddChannel - ViewModel is null.");
      }

      var frame = new AddressDlg();
      frame.DataContext = vm;
      EvvinorPopupFrame.Show(System.Windows.Application.Current.MainWindow, frame,
        Res.MNU_PodcastAddChannel, true);
    }

    /// <summary>
    /// Same setup as AddPodcast, but the dialog is sized 0 by 0, shown with extra flags, hidden at
    /// once, and advanced by calling OnNextClick with null arguments, so the add-channel step runs
    /// without user input.
    /// </summary>
    internal void AddPodcastFromService() {
      this.ServiceCallPodcast = true;
      var createAddChannelVM = new CreateAddChannelVMArgs();
      this.PodCastCommand.Execute(createAddChannelVM);

      var vm = createAddChannelVM.AddChannelVM;
      if (vm == null) {
        throw new NullReferenceException("AddChannel - ViewModel is null.");
      }

      var frame = new AddressDlg();
      frame.DataContext = vm;
      frame.Width = 0;
      frame.Height = 0;
      EvvinorPopupFrame.Show(System.Windows.Application.Current.MainWindow, frame,
        Res.MNU_PodcastAddChannel, true, false, true, true);
      EvvinorPopupFrame.HidePopups(frame);
      frame.OnNextClick(null, null);
    }

    /// <summary>
    /// Stores the episode first so it is already set when the add-channel flow starts.
    /// </summary>
    internal void AddPodcastFromService(PodcastServiceEpisodeInfo episodeInfo) {
      this.ServiceEpisodeInfo = episodeInfo;
      this.AddPodcastFromService();
    }

    /// <summary>
    /// Maps each distinct channel title among the posts to the local image path of the channel
    /// whose URL equals the post's ChannelURL. A title with no matching channel is left out, and
    /// for repeated titles the first match wins. A null view model gives an empty dictionary. Every
    /// entry in postList is cast to PodcastPostItem by the loop.
    /// </summary>
    public Dictionary<string, string> GetChannelImage(IList postList) {
      var result = new Dictionary<string, string>();

      var vm = this.DataContext as MainVM;
      if (vm != null) {
        foreach (PodcastPostItem item in postList) {
          if (result.Keys.Contains(item.ChannelTitle) == false) {
            foreach (PodcastChannelInfo channel in vm.ChannelList.ChannelCollection) {
              if (item.ChannelURL.Equals(channel.ChannelURL)) {
                result.Add(item.ChannelTitle, channel.LocalImagePath);
                break;
              }
            }
          }
        }
      }

      return result;
    }

    /// <summary>
    /// For each channel marked as downloading, it collects the episodes that are Downloading or
    /// DownloadStandby and sends one CancelDownloadArgs per channel. Channels with nothing to
    /// cancel send nothing, and a null view model does nothing.
    /// </summary>
    public void CancelAllDownload() {
      var vm = this.DataContext as MainVM;
      if (vm == null) {
        return;
      }

      foreach (PodcastChannelInfo channel in vm.ChannelList.ChannelCollection) {
        if (channel.IsDownloading) {
          var downloadList = new List<PodcastPostItem>();
          foreach (PodcastPostItem postItem in channel.ChannelItemCollection) {
            if (postItem.Status == PodcastPostItemStatus.Downloading ||
              postItem.Status == PodcastPostItemStatus.DownloadStandby) {
              downloadList.Add(postItem);
            }
          }

          if (downloadList.Count > 0) {
            var arg = new CancelDownloadArgs(downloadList);
            this.PodCastCommand.Execute(arg);
          }
        }
      }
    }

    /// <summary>
    /// When neither view button is checked and the default grid is not visible, it restores the
    /// check from the view model. On the all-channel page this follows CurrentListViewStatus; on
    /// the channel page the thumbnail button is checked. It then returns. Otherwise, once no
    /// channels remain, both buttons are unchecked; for example, deleting the last channel clears
    /// them.
    /// </summary>
    public void SettingRadioButtonChecked() {
      if (this.ui_rbtnList.IsChecked == false &&
          this.ui_rbtnThumbnail.IsChecked == false &&
          this.ui_grdDefault.Visibility != Visibility.Visible) {
        if (vm.CurrentPageType == PageType.AllChannel) {
          if (vm.ChannelList.CurrentListViewStatus == ListViewKind.List) {
            this.ui_rbtnList.IsChecked = true;
            this.ui_rbtnThumbnail.IsChecked = false;
          }
          else {
            this.ui_rbtnList.IsChecked = false;
            this.ui_rbtnThumbnail.IsChecked = true;
          }
        }
        else if (vm.CurrentPageType == PageType.Channel) {
          this.ui_rbtnList.IsChecked = false;
          this.ui_rbtnThumbnail.IsChecked = true;
        }

        return;
      }

      if (vm.ChannelList.ChannelCollection.Count == 0) {
        this.ui_rbtnList.IsChecked = false;
        this.ui_rbtnThumbnail.IsChecked = false;
      }
    }
  }
}
