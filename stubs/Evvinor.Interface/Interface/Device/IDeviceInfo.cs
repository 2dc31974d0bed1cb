// Stand-in for a device connected to the Evvinor host: its name, operator and connections.
using System.Collections.Generic;

namespace Evvinor.Interface.Device
{
    public interface IDeviceInfo
    {
        string DisplayName { get; }

        string Operator { get; }

        bool IsForeignClassic { get; }

        IList<IDeviceConnectionInfo> DeviceConnectionList { get; }

        bool IsUsedPhoneinfo();
    }
}
