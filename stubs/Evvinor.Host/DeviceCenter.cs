// Stand-in for the Evvinor host's device centre: one USB mass-storage device whose drive is a local folder, connected at start.
using System;
using System.Collections.Generic;
using System.IO;
using Evvinor.Interface.Device;
using Evvinor.Interface.Multimedia;

namespace Evvinor.Host
{
    public class DeviceCenter : IDeviceCenter
    {
        public static readonly string DefaultDriveFolder = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.Personal), "Evvinor Device");

        private readonly FolderDevice device;
        private readonly FolderDeviceHelper helper;

        public DeviceCenter(string driveFolder, IFileFormatManager fileFormatManager)
        {
            Directory.CreateDirectory(driveFolder);
            device = new FolderDevice(Path.GetFullPath(driveFolder));
            helper = new FolderDeviceHelper(fileFormatManager);
        }

        // The folder device stays connected, so neither event is ever raised.
        public event Action<IDeviceHelper> OnDeviceConnected { add { } remove { } }

        public event Action<IDeviceHelper> OnDeviceDisconnected { add { } remove { } }

        public IList<IDeviceInfo> GetConnectedDeviceList()
        {
            return new List<IDeviceInfo> { device };
        }

        public IDeviceHelper GetDeviceHelper(IDeviceInfo deviceInfo)
        {
            return deviceInfo == device ? helper : null;
        }
    }
}
