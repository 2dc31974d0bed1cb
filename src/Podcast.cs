/*
 * Hosts the podcast manager as a plugin. The constructor stores the instance in the static Plugin
 * property. LoadPlugin creates a PodcastManagerView with a MainVM data context only if none exists
 * yet, and UnloadPlugin removes this plugin's menu commands before the base unload. In drag and
 * drop, podcast data is accepted here, while other payloads are passed to the phonebook or music
 * manager plugins through PluginHost.SendPluginMessage. OnReceivePluginMessage sends incoming
 * DropInfo to DragOver or Drop by its IsDragging flag, and uses XmlDocument messages to add a
 * podcast from a service. IsReadyToClose lets the view model cancel closing, then saves column
 * widths to Settings.
 */
using System.Xml;
using Evvinor.Plugin.Podcast.View;
using System.Windows.Controls;
using System.Windows;
using System.Diagnostics;
using Evvinor.Plugin.Podcast.Properties;
using Evvinor.Interface.Framework;
using Evvinor.Interface.Util;
using System.Collections.Generic;
using System.Windows.Input;
using Evvinor.Plugin.Podcast.View.SubView;
using System;
using Evvinor.MVVM;
using Evvinor.UI.Controls;
using GongSolutions.Wpf.DragDrop;
using Evvinor.Plugin.Podcast.ViewModel;
using Evvinor.Plugin.Podcast.Commands;
using Evvinor.Interface.Multimedia;

namespace Evvinor.Plugin.Podcast
{
    public class Podcast : PluginBase, IPlayerControlFramework
    {
        /// <summary>
        /// Gives the host's player, or null while no PluginHost is attached, so callers must handle
        /// null.
        /// </summary>
        public Evvinor.Interface.MainUI.IPlayerControl Player
        {
            get
            {
                if (PluginHost != null)
                    return PluginHost.Player;
                else return null;
            }
        }
        /// <summary>
        /// Static, so it holds the most recently constructed instance; UnloadPlugin,
        /// OnReceivePluginMessage and the sidebar lookup reach PluginHost through it rather than
        /// through this.
        /// </summary>
        public static PluginBase Plugin { get; set; }
        public Podcast(IPluginHost pluginHost)
            : base(pluginHost)
        {
            // Must be assigned before the following lines, which configure the plugin through
            // Plugin and so act on this same instance.
            Plugin = this;

            PluginName = Evvinor.Locale.Resources.Res.MNU_PodcastMainTitle;
            Plugin.PluginTreeIconPath = "pack://application:,,,/Evvinor.Theme;Component/Images/Main/sidebar_podcast_icon.png";
            Plugin.ContextMenu.Visibility = System.Windows.Visibility.Collapsed;
        }

        public override void LoadPlugin()
        {
            // A view already created by OnReceivePluginMessage is kept, so its MainVM and
            // subscriptions are not replaced.
            if (MainView == null)
            {
                MainView = new PodcastManagerView { DataContext = new MainVM() };
            }

            base.LoadPlugin();
        }

        public override void UnloadPlugin()
        {
            // Each UnSetMenuCommand call names a menu group and an item in it; bundle is
            // reassigned to the File, Edit and View groups in turn, and base.UnloadPlugin runs
            // only after all eight items are removed.
            string bundle = Evvinor.Locale.Resources.Res.MNU_File;
            Plugin.PluginHost.MainMenu.UnSetMenuCommand(bundle, Evvinor.Locale.Resources.Res.MNU_OpneWindowsBrowser);
            Plugin.PluginHost.MainMenu.UnSetMenuCommand(bundle, Evvinor.Locale.Resources.Res.MNU_FileInfo);
            bundle = Evvinor.Locale.Resources.Res.MNU_Edit;
            Plugin.PluginHost.MainMenu.UnSetMenuCommand(bundle, Evvinor.Locale.Resources.Res.MNU_SelectAll);
            Plugin.PluginHost.MainMenu.UnSetMenuCommand(bundle, Evvinor.Locale.Resources.Res.MNU_DeselectAll);
            Plugin.PluginHost.MainMenu.UnSetMenuCommand(bundle, Evvinor.Locale.Resources.Res.MNU_Delete);
            Plugin.PluginHost.MainMenu.UnSetMenuCommand(bundle, Evvinor.Locale.Resources.Res.MNU_Copy);
            bundle = Evvinor.Locale.Resources.Res.MNU_View;
            Plugin.PluginHost.MainMenu.UnSetMenuCommand(bundle, Evvinor.Locale.Resources.Res.MNU_ListView);
            Plugin.PluginHost.MainMenu.UnSetMenuCommand(bundle, Evvinor.Locale.Resources.Res.MNU_ThumbnailView);

            base.UnloadPlugin();
        }

        /// <summary>
        /// Sets info.Effects during a hover. A payload that is not a DataObject gets None. Podcast
        /// data gets Copy. Any other payload is either accepted or forwarded to another plugin,
        /// which then decides the effect.
        /// </summary>
        public override void DragOver(object dropInfo)
        {
            DropInfo info = dropInfo as DropInfo;

            System.Windows.DataObject dataObj = info.Data as System.Windows.DataObject;
            if (dataObj == null)
            {
                info.Effects = DragDropEffects.None;
                return; //Prevent the wrong DragDrop event argument
            }

            PodcastDataObject podcastData = dataObj.GetData(PodcastDataObject.DataObjectKey) as PodcastDataObject;
            if (podcastData == null)
            {
                // Marks the info as a hover, so a receiving plugin that routes on IsDragging, as
                // OnReceivePluginMessage here does, runs its DragOver rather than its Drop.
                info.IsDragging = true;
                IDragInfoObject dragInfo = dataObj.GetData(typeof(IDragInfoObject)) as IDragInfoObject;
                if (dragInfo != null)
                {
                    // Routing depends on the runtime namespace string of the drag object's type,
                    // so renaming that namespace sends such drags down the Copy branch instead.
                    if (dragInfo.GetType().Namespace == "Evvinor.Plugin.Phonebook")
                    {
                        // When the phonebook plugin handles the message, the effect it set on info
                        // is left unchanged; otherwise the drop is refused.
                        if (!PluginHost.SendPluginMessage(PluginCategoryEnum.Music, "Evvinor.Plugin.Phonebook.PhonebookPlugin", info))
                        {
                            info.Effects = DragDropEffects.None;
                            return;
                        }
                    }
                    else
                    {
                        info.Effects = DragDropEffects.Copy;
                    }
                    return;
                }

                // Payloads with no drag info object are offered to the music manager plugin, and
                // are refused if it does not handle them.
                bool handled = PluginHost.SendPluginMessage(PluginCategoryEnum.Music, "Evvinor.Plugin.MusicManager.MusicManager", info);
                if (!handled)
                {
                    info.Effects = DragDropEffects.None;
                }
                return;
            }

            // A payload carrying a PodcastDataObject is accepted as a copy without consulting
            // other plugins.
            info.Effects = DragDropEffects.Copy;
        }

        /// <summary>
        /// Mirrors DragOver for the actual drop, but sets IsDragging false before forwarding so
        /// receivers perform a drop. It returns quietly when the argument is not a DropInfo or its
        /// data is not a DataObject.
        /// </summary>
        public override void Drop(object dropInfo)
        {
            DropInfo info = dropInfo as DropInfo;
            if (info == null) return;

            var dataObject = info.Data as DataObject;
            if (dataObject == null) return;

            PodcastDataObject podcastData = dataObject.GetData(PodcastDataObject.DataObjectKey) as PodcastDataObject;
            if (podcastData == null)
            {
                info.IsDragging = false;
                IDragInfoObject dragInfo = dataObject.GetData(typeof(IDragInfoObject)) as IDragInfoObject;
                // Unlike DragOver, a drag info object from any other namespace is not accepted
                // here; it falls through to the music manager.
                if (dragInfo != null && dragInfo.GetType().Namespace == "Evvinor.Plugin.Phonebook")
                {
                    PluginHost.SendPluginMessage(PluginCategoryEnum.Music, "Evvinor.Plugin.Phonebook.PhonebookPlugin", info);
                    return;
                }

                bool handled = PluginHost.SendPluginMessage(PluginCategoryEnum.Music, "Evvinor.Plugin.MusicManager.MusicManager", dropInfo);
                if (!handled)
                {
                    info.Effects = DragDropEffects.None;
                }
                return;
            }

            // A podcast drop is completed by a callback object carried in the same DataObject; the
            // callback is attached before DoDrop so DoDrop can report registered files back.
            IDropCallBackObject callBackObject = dataObject.GetData(typeof(IDropCallBackObject)) as IDropCallBackObject;
            if (callBackObject == null)
                return;

            callBackObject.FileRegisterCallback = FileRegisterCallback;
            callBackObject.DoDrop();
        }

        /// <summary>
        /// Passed to the drop callback object in Drop; its body takes no action on the file list it
        /// receives.
        /// </summary>
        public void FileRegisterCallback(IEnumerable<string> fileList)
        {
        }

        /// <summary>
        /// Sends PreviewCloseArgs through MainVM.MainCommand first; if any handler sets
        /// CancelClose, it returns false and nothing is saved. Otherwise it records column widths,
        /// saves settings and returns the base result.
        /// </summary>
        public override bool IsReadyToClose()
        {
            var view = (MainView as PodcastManagerView);
            TreeListSubView treeListSubView = null;
            ChannelView channelView = null;
            if (view != null)
            {
                MainVM vm = view.DataContext as MainVM;
                if (vm != null)
                {
                    PreviewCloseArgs previewCloseArgs = new PreviewCloseArgs();
                    vm.MainCommand(previewCloseArgs);
                    if (previewCloseArgs.CancelClose)
                    {
                        return false;
                    }
                }

                var mainListView = view.MainListView;
                if (mainListView != null)
                {
                    treeListSubView = mainListView.TreeListSubView;
                }
                channelView = view.EpisodeView;

                // The width list is cleared and refilled in column order, skipping columns whose
                // Header is null. For columns [no header, Title, Date], two widths are stored, so
                // index 0 holds the Title width.
                if (treeListSubView != null && Settings.Default.MainViewColumnHeaders != null)
                {
                    Settings.Default.MainViewColumnHeaderSize.Clear();

                    foreach (GridViewColumn column in treeListSubView.ui_lsvChannels.Columns)
                    {
                        if (column.Header != null)
                            Settings.Default.MainViewColumnHeaderSize.Add(column.Width);
                    }
                }


                // The episode list filters on SortableGridViewColumn.HeaderInfo instead of Header,
                // so columns with an empty HeaderInfo get no stored width.
                if (channelView != null && Settings.Default.EpisodeViewColumnHeaders != null)
                {
                    Settings.Default.EpisodeViewColumnHeaderSize.Clear();
                    GridView gView = channelView.ui_lsvPost.View as GridView;

                    foreach (SortableGridViewColumn column in gView.Columns)
                    {
                        if (!string.IsNullOrEmpty(column.HeaderInfo))
                            Settings.Default.EpisodeViewColumnHeaderSize.Add(column.Width);
                    }
                }

                // A failed save is only traced, so closing is not blocked by a settings error.
                try
                {
                    Settings.Default.Save();
                }
                catch (Exception e)
                {
                    System.Diagnostics.Trace.WriteLine(e.Message + e.StackTrace);
                }

            }

            return base.IsReadyToClose();
        }

        /// <summary>
        /// Returns true for any DropInfo, whatever the drag or drop outcome. For an XmlDocument it
        /// returns true unless an exception is caught and logged, in which case it returns false.
        /// Any other argument returns false.
        /// </summary>
        public override bool OnReceivePluginMessage(object param)
        {
            if (param is DropInfo)
            {
                if ((param as DropInfo).IsDragging == true)
                {
                    DragOver(param);
                }
                else
                {
                    Drop(param);
                }
                return true;
            }
            else
            {
                bool flag = false;
                if (param is XmlDocument)
                {
                    try
                    {
                        PodcastManagerView view = null;
                        // The view may be needed before the plugin is loaded; storing it in
                        // MainView lets LoadPlugin reuse it later.
                        if (this.MainView == null)
                        {
                            view = new PodcastManagerView { DataContext = new MainVM() };
                            this.MainView = view;
                        }
                        else
                        {
                            view = this.MainView as PodcastManagerView;
                        }

                        MainVM vm = view.DataContext as MainVM;

                        if (vm != null)
                        {
                            // The sidebar item is looked up only while unset, and only when the
                            // main window holds an element named ui_pluginTreeView.
                            if (view.MainListView.TreeListSubView.SidebarItem == null)
                            {
                                TreeView ui_pluginTreeView = Application.Current.MainWindow.FindName("ui_pluginTreeView") as TreeView;
                                if (ui_pluginTreeView != null)
                                {
                                    view.MainListView.TreeListSubView.SidebarItem = Plugin.PluginHost.PluginTree.FindPluginTreeItem(PluginCategoryEnum.Music, "Evvinor.Plugin.Podcast.Podcast");
                                }
                            }

                            // Removing each handler before adding it keeps one subscription per
                            // handler however many messages arrive, because removing a handler
                            // that was never added has no effect.
                            vm.ChannelList.ChannelCollection.CollectionChanged -= view.MainListView.TreeListSubView.ChannelCollection_CollectionChanged;
                            vm.ChannelList.ChannelCollection.CollectionChanged += view.MainListView.TreeListSubView.ChannelCollection_CollectionChanged;

                            foreach (var channel in vm.ChannelList.ChannelCollection)
                            {
                                channel.PropertyChanged -= view.MainListView.TreeListSubView.channel_PropertyChanged;
                                channel.PropertyChanged += view.MainListView.TreeListSubView.channel_PropertyChanged;
                            }
                        }


                        XmlDocument xmlDoc = param as XmlDocument;

                        // Expects a Podcast root element with an Action child; without it nothing
                        // is added, but flag is still set to true.
                        XmlNode pNode = xmlDoc.SelectSingleNode("Podcast/Action");
                        if (pNode != null)
                        {
                            XmlAttribute cmd = pNode.Attributes["IsEpisodeDownload"];
                            XmlAttribute issubscribe = pNode.Attributes["IsSubscription"];


                            // IsEpisodeDownload is tested first, so when both attributes are true
                            // the episode download branch wins. Comparison ignores case, so "True"
                            // also matches.
                            if (cmd.Value.ToLower().Equals("true"))
                            {
                                //using OneClick Download
                                XmlNode node = pNode.SelectSingleNode("./Channel");
                                if (node != null)
                                {
                                    XmlAttribute urlnode = node.Attributes["url"];
                                    String rssUrl = urlnode.Value;
                                    // Both branches put the channel URL on the clipboard before
                                    // calling the view.
                                    Clipboard.SetText(rssUrl);
                                    // Reads the Episode child of this Channel node; see
                                    // PodcastServiceEpisodeInfo.
                                    var episodeInfo = new PodcastServiceEpisodeInfo(node);

                                    view.AddPodcastFromService(episodeInfo);
                                }
                            }
                            else if (issubscribe.Value.ToLower().Equals("true"))
                            {
                                XmlNode node = pNode.SelectSingleNode("./Channel");
                                if (node != null)
                                {
                                    XmlAttribute urlnode = node.Attributes["url"];
                                    String rssUrl = urlnode.Value;
                                    Clipboard.SetText(rssUrl);
                                    // The subscription branch calls the view without any episode
                                    // info.
                                    view.AddPodcastFromService();
                                }

                            }
                        }
                        flag = true;
                    }
                    catch (Exception ex)
                    {
                        Plugin.PluginHost.EvvinorLogger.Log("[Podcast] OnReceivePluginMessage - Exception : " + ex.Message);
                    }
                }
                return flag;
            }
        }

        /// <summary>
        /// Created once and cached in _CancelClickCommand; its can-execute check always returns
        /// true.
        /// </summary>
        public override ICommand CancelClickCommand
        {
            get
            {
                if (_CancelClickCommand == null)
                    _CancelClickCommand = new RelayCommand((object execute) =>
                    {
                        CancelClickCommand_Execute();
                    }, (object canexecute) =>
                    {
                        return true;
                    });
                return _CancelClickCommand;
            }
        }
        private Evvinor.MVVM.RelayCommand _CancelClickCommand;


        /// <summary>
        /// Cancels every download in the view; does nothing when no view exists yet or MainView is
        /// not a PodcastManagerView.
        /// </summary>
        public void CancelClickCommand_Execute()
        {
            if (this.MainView == null)
                return;

            var pView = this.MainView as PodcastManagerView;
            if (pView == null) return;
            pView.CancelAllDownload();

        }

    }

}
