/*
 * Two view-model classes for a connected device and its drives. PodcastDeviceInfo holds a device
 * name and an observable list of PodcastDeviceDriveInfo, and each of those pairs a drive name with
 * its IDeviceConnectionInfo. Every setter stores the value and raises PropertyChanged with the
 * property's name, even when the value is unchanged.
 */
using System.ComponentModel;
using Evvinor.Interface.Device;

namespace Evvinor.Plugin.Podcast.Model
{	
	public class PodcastDeviceDriveInfo:INotifyPropertyChanged
	{
		#region Property

		public string DriveName
		{
			get { return _driveName; }
			set { _driveName = value; 
				NotifyPropertyChanged("DriveName");
			}
		}
		public IDeviceConnectionInfo DeviceConnectionInfo
		{
			get { return _deviceConnectionInfo; }
			set { _deviceConnectionInfo = value;
				NotifyPropertyChanged("DeviceConnectionInfo");
			}
		}
		#endregion
		#region member
		private string _driveName;
		private IDeviceConnectionInfo _deviceConnectionInfo;
		#endregion
		#region Event

		#region INotifyPropertyChanged 멤버

		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Returns without raising anything when no handler is attached.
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
		#endregion
	}

	public class PodcastDeviceInfo : INotifyPropertyChanged
	{

		/// <summary>
		/// Starts with an empty drive list, so DeviceDriveInfo is non-null until someone assigns
		/// null to it.
		/// </summary>
		public PodcastDeviceInfo()
		{
			DeviceDriveInfo = new System.Collections.ObjectModel.ObservableCollection<PodcastDeviceDriveInfo>();
		}

		#region Property

		public string DeviceName
		{
			get { return _deviceName; }
			set { _deviceName = value; 
				NotifyPropertyChanged("DeviceName");
			}
		}
		/// <summary>
		/// Replacing the whole list raises DeviceDriveInfo. Adding to or removing from the existing
		/// list raises only that collection's own events.
		/// </summary>
		public System.Collections.ObjectModel.ObservableCollection<PodcastDeviceDriveInfo> DeviceDriveInfo
		{
			get { return _deviceDriveInfo; }
			set { _deviceDriveInfo = value;
				NotifyPropertyChanged("DeviceDriveInfo");
			}
		}
		#endregion
		#region member
		private string _deviceName;
		private System.Collections.ObjectModel.ObservableCollection<PodcastDeviceDriveInfo> _deviceDriveInfo;
		#endregion
		#region Event

		#region INotifyPropertyChanged 멤버

		public event PropertyChangedEventHandler PropertyChanged;

		protected void NotifyPropertyChanged(string strProperty)
		{
			if (PropertyChanged == null)
			{
				return;
			}
			PropertyChanged(this, new PropertyChangedEventArgs(strProperty));
		}
		#endregion
		#endregion
	}
}
