// Stand-in for a device connected to the Evvinor host: a USB mass-storage device with one internal storage, a local folder.
using System.Collections.Generic;
using System.IO;
using Evvinor.Interface.Device;

namespace Evvinor.Host
{
    public class FolderDevice : IDeviceInfo
    {
        public FolderDevice(string driveFolder)
        {
            Connection = new FolderDeviceConnection(this, driveFolder);
            DeviceConnectionList = new List<IDeviceConnectionInfo> { Connection };
        }

        public FolderDeviceConnection Connection { get; private set; }

        public string DisplayName
        {
            get { return "USB storage (" + Path.GetFileName(Connection.Drive.TrimEnd(Path.DirectorySeparatorChar)) + ")"; }
        }

        public string Operator
        {
            get { return string.Empty; }
        }

        public bool IsForeignClassic
        {
            get { return false; }
        }

        public IList<IDeviceConnectionInfo> DeviceConnectionList { get; private set; }

        public bool IsUsedPhoneinfo()
        {
            return false;
        }
    }

    public class FolderDeviceConnection : IDeviceConnectionInfo
    {
        public FolderDeviceConnection(FolderDevice parent, string drive)
        {
            Parent = parent;
            Drive = drive;
        }

        public IDeviceInfo Parent { get; private set; }

        public bool CanBeBrowsed
        {
            get { return true; }
        }

        public ConnectionMode ConnectionMode
        {
            get { return ConnectionMode.USBMassStorage; }
        }

        public VolumeInfo VolumeInfo
        {
            get { return VolumeInfo.Internal; }
        }

        public string Drive { get; private set; }

        public int HardwareIndex
        {
            get { return 0; }
        }

        // A mass-storage device keeps no device database.
        public string GetDeviceDBProperty(string name)
        {
            return string.Empty;
        }
    }
}
