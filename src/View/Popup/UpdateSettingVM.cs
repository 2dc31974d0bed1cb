/*
 * Builds the data behind the update settings dialog: a per-channel snapshot of auto-download
 * settings and two option lists for combo boxes. ItemsCollection offers a "use default" entry with
 * value 0 followed by the counts 1, 3, 5 and 10. DefaultItemsCollection offers only those four
 * counts, in the order the dialog maps to indices 0 to 3. The list setters raise PropertyChanged
 * when a whole list is replaced, but adding items to the two List<CbbItem> after binding raises no
 * notification.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Evvinor.Plugin.Podcast.View.Popup
{
    public class UpdateSettingVM : Evvinor.MVVM.ViewModelBase
    {
        private List<CbbItem> _DefaultItemsCollection = new List<CbbItem>();

        public List<CbbItem> DefaultItemsCollection
        {
            get { return _DefaultItemsCollection; }
            set
            {
                _DefaultItemsCollection = value;
                OnPropertyChanged("DefaultItemsCollection");
            }
        }

        private List<CbbItem> _ItemsCollection = new List<CbbItem>();
        public List<CbbItem> ItemsCollection
        {
            get { return _ItemsCollection; }
            set
            {
                _ItemsCollection = value;
                OnPropertyChanged("ItemsCollection");
            }
        }

        private ObservableCollection<AutoDownloadData> _ChannelItems = new ObservableCollection<AutoDownloadData>();
        public ObservableCollection<AutoDownloadData> ChannelItems
        {
            get { return _ChannelItems; }
            set
            {
                _ChannelItems = value;
                OnPropertyChanged("ChannelItems");
            }
        }

        public UpdateSettingVM(ObservableCollection<PodcastChannelInfo> channels)
        {
            // Each channel's count, title and default flag are copied into a new AutoDownloadData,
            // and edits to those copies are not written back to the channels here.
            foreach (PodcastChannelInfo info in channels)
            {
                AutoDownloadData item = new AutoDownloadData();
                item.AutoCount = info.AutoDownloadPostCount;
                item.Title = info.Title;
                item.IsDefaultUsed = info.UseDefaultSetting;
                ChannelItems.Add(item);
            }

            CbbItem defaultItem = new CbbItem();
            defaultItem.ItemValue = 0;
            defaultItem.ItemString = Evvinor.Locale.Resources.Res.MNU_UseDefaultSetting;
            ItemsCollection.Add(defaultItem);

            // c takes the values 1, 3 and 5: 1 uses the singular message and the others the plural
            // one.
            for (int c = 1; c <= 5; c += 2)
            {
                CbbItem cbbitem;
                if (c == 1)
                    cbbitem = new CbbItem() { ItemValue = c, ItemString = string.Format(Evvinor.Locale.Resources.Res.MSG_NewEpisod, c.ToString()) };
                else
                    cbbitem = new CbbItem() { ItemValue = c, ItemString = string.Format(Evvinor.Locale.Resources.Res.MSG_NewEpisod_Multi, c.ToString()) };
                // The same CbbItem instance is placed in both lists.
                ItemsCollection.Add(cbbitem);
                DefaultItemsCollection.Add(cbbitem);
            }
            CbbItem tenitem = new CbbItem();
            tenitem.ItemValue = 10;
            tenitem.ItemString = string.Format(Evvinor.Locale.Resources.Res.MSG_NewEpisod_Multi, tenitem.ItemValue.ToString());
            ItemsCollection.Add(tenitem);
            DefaultItemsCollection.Add(tenitem);
        }
    }

    /// <summary>
    /// Plain holder with no change notification, so bound controls do not see values changed later
    /// from code.
    /// </summary>
    public class AutoDownloadData
    {
        private string _Title;

        public string Title
        {
            get { return _Title; }
            set { _Title = value; }
        }

        private int _AutoCount;

        public int AutoCount
        {
            get { return _AutoCount; }
            set { _AutoCount = value; }
        }

        private bool _IsUsed;

        public bool IsDefaultUsed
        {
            get { return _IsUsed; }
            set { _IsUsed = value; }
        }
    }
}
