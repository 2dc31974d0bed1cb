// Stand-in for one connection (storage) of a device connected to the Evvinor host.
namespace Evvinor.Interface.Device
{
    public interface IDeviceConnectionInfo
    {
        IDeviceInfo Parent { get; }

        bool CanBeBrowsed { get; }

        ConnectionMode ConnectionMode { get; }

        VolumeInfo VolumeInfo { get; }

        string Drive { get; }

        int HardwareIndex { get; }

        string GetDeviceDBProperty(string name);
    }
}
