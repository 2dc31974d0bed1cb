/*
 * Edits one podcast channel's settings in a popup. The caller assigns PodCastChannelInfo before
 * the control loads. OnLoaded then fills the retention, auto-download and group combo boxes from
 * it, and confirm writes the chosen values back into that same object before closing with
 * DialogResult true. The command, the group collection and the group id come from the data context
 * through bindings set in the constructor. A group added with the add-group button reaches the
 * group combo only through the collection's change event, which appends the group and selects it.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Evvinor.Plugin.Podcast.Common;
using Evvinor.Plugin.Podcast.Commands;
using Evvinor.UI.Dialogs;

namespace Evvinor.Plugin.Podcast.View.Popup
{
    /// <summary>
    /// Pairs a numeric setting with the text shown for it in a combo box; ChannelInfo and
    /// DefaultDownloadSetting both build their option lists from it.
    /// </summary>
    public class CbbItem
    {
        public int ItemValue
        {
            get;
            set;
        }

        public string ItemString
        {
            get;
            set;
        }
    }

    /// <summary>
    /// ChannelInfo.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class ChannelInfo : UserControl, IPopupFrame
    {
        #region : IPopupFrame

        #region IPopupFrame Members

        public event Close Closed;

        /// <summary>
        /// Closed is invoked without a null check, so the hosting frame must subscribe before Close
        /// is called; SetTitle below has the same requirement for TitleChange.
        /// </summary>
        public void Close()
        {
            Closed();
        }
        public bool DialogResult { get; set; }


        public event SetTitle TitleChange;

        public void SetTitle(string title)
        {
            TitleChange(title);
        }

        #endregion

        #endregion 

        /// <summary>
        /// These dependency properties exist so the constructor can bind them to the data context's
        /// Command, GroupCollection and GroupNID members.
        /// </summary>
        public static readonly DependencyProperty PodCastCommandProperty=
            DependencyProperty.Register("PodCastCommand", typeof(ICommand), typeof(ChannelInfo), new PropertyMetadata(null));

        public static readonly DependencyProperty GroupCollectionProperty =
            DependencyProperty.Register("GroupCollection", typeof(ObservableCollection<PodcastGroupInfo>), typeof(ChannelInfo), new PropertyMetadata(new ObservableCollection<PodcastGroupInfo>()));

        public static readonly DependencyProperty GroupNIDProperty =
            DependencyProperty.Register("GroupNID", typeof(int), typeof(ChannelInfo), new PropertyMetadata(0));


        /// <summary>
        /// Must be assigned before the control loads, because OnLoaded and SetGroupList dereference
        /// it directly; OnConfirmClick writes the user's choices into this same object rather than
        /// into a copy.
        /// </summary>
        private PodcastChannelInfo _PodCastChannelInfo;
       
        /// <summary>
        /// Items source for the group combo: a leading no-group placeholder, then the groups sorted
        /// by SortOrder, then any group added while the popup is open.
        /// </summary>
        ObservableCollection<object> _groupList=null;
        public ChannelInfo()
        {
            InitializeComponent();
            // Path-only bindings resolve against the inherited DataContext, so these properties
            // keep their registered defaults until a data context with matching members is
            // present.
            this.SetBinding(ChannelInfo.PodCastCommandProperty, "Command");
            this.SetBinding(ChannelInfo.GroupCollectionProperty, "GroupCollection");
            this.SetBinding(ChannelInfo.GroupNIDProperty, "GroupNID");

            this.Loaded += new RoutedEventHandler(OnLoaded);
            this.Unloaded += new RoutedEventHandler(OnUnloaded);
            ui_btnConfirm.Click +=new RoutedEventHandler(OnConfirmClick);
            ui_btnCancel.Click +=new RoutedEventHandler(OnCancelClick);
            ui_btnAddGroup.Click += new RoutedEventHandler(OnAddGroupClick);
         }

        void OnUnloaded(object sender, RoutedEventArgs e)
        {
            // Detaches every handler attached in the constructor and in OnLoaded, including the
            // collection subscription.
            this.Unloaded -= new RoutedEventHandler(OnUnloaded);
            ui_btnConfirm.Click -= new RoutedEventHandler(OnConfirmClick);
            ui_btnCancel.Click -= new RoutedEventHandler(OnCancelClick);
            ui_btnAddGroup.Click -= new RoutedEventHandler(OnAddGroupClick);
            GroupCollection.CollectionChanged -= new System.Collections.Specialized.NotifyCollectionChangedEventHandler(GroupCollection_CollectionChanged);
        }

        void OnLoaded(object sender, RoutedEventArgs e)
        {
            // Detaching on the first Loaded keeps a later Loaded, such as after the control is
            // removed and re-added to the tree, from rebuilding the lists and appending the group
            // entries a second time.
            this.Loaded -= new RoutedEventHandler(OnLoaded);
            ui_btnConfirm.Focus();

            // Bindings inside the channel panel resolve against the channel object instead of the
            // control's own data context.
            ui_spnChannelInfo.DataContext = PodCastChannelInfo;
            ui_chbDefault.IsChecked = PodCastChannelInfo.UseDefaultSetting;

            // Retention options are 0, 10, 20, 30, 40 and 50. Value 0 shows the all-posts text,
            // and the others are formatted with NEWITEMS and the count.
            List<CbbItem> remainedPostList = new List<CbbItem>();
            CbbItem item;
            for (int i = 0; i <= 50; i += 10)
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
            // The entry is chosen by selected value, so a stored count outside the listed values
            // shows no selection.
            ui_cbbRemainedPost.SelectedValue = PodCastChannelInfo.MaintainedPostCount;

            // Auto-download options are 0 (no download), then 1, 3 and 5 from the stepping loop,
            // then 10 added separately, five entries in all.
            List<CbbItem> autoDownloadList = new List<CbbItem>();
            item = new CbbItem();
            item.ItemValue = 0;
            item.ItemString = PodcastConstFactory.NOTDOWNLOAD;
            autoDownloadList.Add(item);

            for (int i = 1; i <= 5; i += 2)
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
            ui_cbbAutoDownload.SelectedValue = PodCastChannelInfo.AutoDownloadPostCount;


            // This subscription lets a group added through OnAddGroupClick show up in the combo
            // while the popup is still open.
            if(GroupCollection!=null)
            {
                GroupCollection.CollectionChanged +=new System.Collections.Specialized.NotifyCollectionChangedEventHandler(GroupCollection_CollectionChanged);
            }

            SetGroupList();
        }

        public ICommand PodCastCommand
        {
            get
            {
                return (ICommand)GetValue(PodCastCommandProperty);
            }
        }

        public ObservableCollection<PodcastGroupInfo> GroupCollection
        {
            get
            {
                return (ObservableCollection<PodcastGroupInfo>)GetValue(GroupCollectionProperty);
            }
        }

        public int GroupNID
        {
            get
            {
                return (int)GetValue(GroupNIDProperty);
            }
        }

        public PodcastChannelInfo PodCastChannelInfo
        {
            get
            {
                return _PodCastChannelInfo;
            }

            set
            {
               _PodCastChannelInfo = value;
            }
        }
    
          

        /// <summary>
        /// Throws NotSupportedException when the command binding did not resolve, before any value
        /// is written to the channel.
        /// </summary>
        private void OnConfirmClick(object sender,RoutedEventArgs e)
        {
            if(PodCastCommand==null)
            {
                throw new NotSupportedException("ChannelInfo:OnConfirmClick PodCastCommand binding fail");
            }
            PodcastGroupInfo groupInfo = ui_cbbGroup.SelectedItem as PodcastGroupInfo;
            if (groupInfo!=null)
            {
                PodCastChannelInfo.GroupNID=groupInfo.NID;
            }
            // IsChecked.Value and the int casts require that the checkbox holds true or false and
            // that every combo has a selection; a null there throws before the dialog closes.
            PodCastChannelInfo.UseDefaultSetting = ui_chbDefault.IsChecked.Value;
            PodCastChannelInfo.MaintainedPostCount = (int)ui_cbbRemainedPost.SelectedValue;
            PodCastChannelInfo.AutoDownloadPostCount = (int)ui_cbbAutoDownload.SelectedValue;
            // The value written here comes from the group combo's selected value, and the no-group
            // placeholder yields 0.
            PodCastChannelInfo.GroupNID = (int)ui_cbbGroup.SelectedValue;

            DialogResult = true;
            Close();
        }

        void OnCancelClick(object sender,RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }
       

        /// <summary>
        /// The bound command first supplies a suggested name, the name dialog shows it, and the
        /// command then creates the group with either the typed or the suggested name.
        /// </summary>
        private void OnAddGroupClick(object sender, RoutedEventArgs e)
        {
            GetNewGroupNameArgs getNewGroupNameArgs = new GetNewGroupNameArgs();
            PodCastCommand.Execute(getNewGroupNameArgs);
            
            GroupNameDlg ui_nameDlg = new GroupNameDlg(getNewGroupNameArgs.NewGroupName);
            // DialogResult is read as soon as Show returns, so the dialog's outcome must be set by
            // then.
            EvvinorPopupFrame.Show(Application.Current.MainWindow, ui_nameDlg, PodcastConstFactory.ADDGROUP, true);

            if (ui_nameDlg.DialogResult == true)
            {
                string groupName = "";

                // Empty or whitespace-only input falls back to the suggested name; otherwise the
                // text is passed untrimmed, so "  News " arrives with its spaces.
                if (string.IsNullOrEmpty(ui_nameDlg.ui_txbGroup.Text) || string.IsNullOrEmpty(ui_nameDlg.ui_txbGroup.Text.Trim()))
                {
                    groupName = getNewGroupNameArgs.NewGroupName;
                }
                else
                {
                    groupName = ui_nameDlg.ui_txbGroup.Text;
                }
                AddGroupArgs addGroupArgs = new AddGroupArgs(groupName);
                PodCastCommand.Execute(addGroupArgs);
                // On failure the command's ResultString is shown. On success nothing is added
                // here, because the new group arrives through GroupCollection_CollectionChanged.
                if (addGroupArgs.Result == CommandResult.Fail)
                {
                    PopupHelper.Error(Application.Current.MainWindow, addGroupArgs.ResultString);
                }
            }
        }

        /// <summary>
        /// Copies the group combo's selection into this control's value for
        /// AddressDlg.SelectedGroupInfoProperty, storing null when the selected item is not a
        /// PodcastGroupInfo; a sender that is not a ComboBox changes nothing.
        /// </summary>
        private void ui_cbxGroup_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox selectCbb = sender as ComboBox;
            if(selectCbb!=null)
            {
                if(selectCbb.SelectedItem is PodcastGroupInfo)
                {
                    SetValue(AddressDlg.SelectedGroupInfoProperty, selectCbb.SelectedItem as PodcastGroupInfo);
                }
                else
                {
                    SetValue(AddressDlg.SelectedGroupInfoProperty, null);
                }
            }
        }

        void GroupCollection_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // Only the first new item is handled. It is appended at the end regardless of its
            // SortOrder, and then selected by index.
            if(e.NewItems != null && e.NewItems[0] is PodcastGroupInfo)
            {
                _groupList.Add(e.NewItems[0]);
                ui_cbbGroup.SelectedIndex=_groupList.Count-1;
            }
        }

        /// <summary>
        /// Called once per load. It appends to _groupList and does not clear it, so the placeholder
        /// and the groups are added each time it runs.
        /// </summary>
        void SetGroupList()
        {
            if(_groupList==null)
            {
                _groupList = new ObservableCollection<object>();
            }
            // The placeholder has NID 0 and comes first, so a selected value of 0 selects it.
            NoGroup noGroupInfo = new NoGroup();
            noGroupInfo.Name = PodcastConstFactory.NoGroup;
            noGroupInfo.NID = 0;
            _groupList.Add(noGroupInfo);

            foreach (LibraryAreaItem groupInfo in SortGroup(GroupCollection))
            {
                _groupList.Add(groupInfo);
            }

            ui_cbbGroup.ItemsSource = _groupList;
            // A GroupNID of -1 is mapped to 0, which shows the channel under the no-group
            // placeholder.
            if (PodCastChannelInfo.GroupNID == -1)
            {
                ui_cbbGroup.SelectedValue = 0;
            }
            else
            {
                ui_cbbGroup.SelectedValue = PodCastChannelInfo.GroupNID;
            }
        }

        /// <summary>
        /// Copies the groups into a new collection and sorts them in ascending SortOrder, so the
        /// source collection keeps its order; a null or empty source gives an empty result.
        /// </summary>
        ObservableCollection<LibraryAreaItem> SortGroup(ObservableCollection<PodcastGroupInfo> groupCollection)
        {
            ObservableCollection<LibraryAreaItem> sortedItems = new ObservableCollection<LibraryAreaItem>();
            if (groupCollection == null || groupCollection.Count == 0)
            {
                return sortedItems;
            }

            foreach (PodcastGroupInfo groupInfo in groupCollection)
            {
                sortedItems.Add(groupInfo);
            }


            // This is an insertion sort over an already-sorted prefix. Item i moves to the first
            // j, scanning down, where sortedItems[j] has a larger SortOrder and the item before j
            // does not. Equal SortOrders keep their input order because only strictly larger items
            // are passed. For orders [3,1,2], i=1 moves 1 to index 0, giving [1,3,2]; i=2 stops at
            // j=1 since 1<=2<3, giving [1,2,3].
            for (int i = 1; i < sortedItems.Count; i++)
            {
                for (int j = (i - 1); j >= 0; j--)
                {
                    if (sortedItems[i].SortOrder < sortedItems[j].SortOrder)
                    {
                        if (j == 0 || sortedItems[j - 1].SortOrder <= sortedItems[i].SortOrder)
                        {
                            LibraryAreaItem tempItem = sortedItems[i];
                            // Because j is less than i, removing the item from index i leaves
                            // index j pointing at the same slot for the Insert.
                            sortedItems.Remove(tempItem);
                            sortedItems.Insert(j, tempItem);
                            break;
                        }
                    }
                }
            }
            return sortedItems;
        }
    }
}
