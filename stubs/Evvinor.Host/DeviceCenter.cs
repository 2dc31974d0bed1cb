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
            IsConnected = true;
        }

        public event Action<IDeviceHelper> OnDeviceConnected;

        public event Action<IDeviceHelper> OnDeviceDisconnected;

        public bool IsConnected { get; private set; }

        public IList<IDeviceInfo> GetConnectedDeviceList()
        {
            List<IDeviceInfo> devices = new List<IDeviceInfo>();
            if (IsConnected)
            {
                devices.Add(device);
            }
            return devices;
        }

        public IDeviceHelper GetDeviceHelper(IDeviceInfo deviceInfo)
        {
            return deviceInfo == device ? helper : null;
        }

        public void Connect()
        {
            if (IsConnected)
            {
                return;
            }
            Directory.CreateDirectory(device.Connection.Drive);
            IsConnected = true;
            OnDeviceConnected?.Invoke(helper);
        }

        public void Disconnect()
        {
            if (!IsConnected)
            {
                return;
            }
            IsConnected = false;
            OnDeviceDisconnected?.Invoke(helper);
        }
    }
}
