/*
 * Holds a podcast group's id, name, description and read state, plus the channels that belong to
 * it, and reports property changes to bindings.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Collections.Specialized;

namespace Evvinor.Plugin.Podcast
{
	public class PodcastGroupInfo : LibraryAreaItem, INotifyPropertyChanged
	{
		#region properties

		public int NID
		{
			get { return _nid; }
			set
			{
				_nid = value;
				NotifyPropertyChanged("NID");
			}
		}

		public string Name
		{
			get { return _name; }
			set
			{
				_name = value;
				NotifyPropertyChanged("Name");
			}
		}

		public string Description
		{
			get { return _description; }
			set
			{
				_description = value;
				NotifyPropertyChanged("Description");
			}
		}

		/// <summary>
		/// Created on first read with its change handler attached, so reading it never returns
		/// null. There is no setter, so callers add and remove channels on this one instance.
		/// </summary>
		public ObservableCollection<PodcastChannelInfo> ChildChannelList
		{
			get
			{
				if (_childChannelList == null)
				{
					_childChannelList = new ObservableCollection<PodcastChannelInfo>();
					_childChannelList.CollectionChanged += OnChildChannelListChanged;
				}
				return _childChannelList;
			}
		}
		public GroupReadState GroupState
		{
			get
			{
				return _groupState;
			}
			set
			{
				_groupState = value;
				NotifyPropertyChanged("GroupState");
			}
		}
		#endregion Properties

		#region Member (Group Property)

		private GroupReadState _groupState;
		private ObservableCollection<PodcastChannelInfo> _childChannelList;
		private string _name;
		private string _description;
		private int _nid;
		#endregion Member

		#region private event
		private void OnChildChannelListChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
		}
		#endregion

		#region INotifyPropertyChanged Member

		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Raises PropertyChanged for the given name only when a handler is attached; each setter
		/// above calls it even for an unchanged value.
		/// </summary>
		protected void NotifyPropertyChanged(string strProperty)
		{
			if (PropertyChanged == null)
			{
				return;
			}
			PropertyChanged(this, new PropertyChangedEventArgs(strProperty));
		}

		#endregion
	}
}
