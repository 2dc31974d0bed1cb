// Stand-in for the Evvinor host's device centre: the connected devices, their helpers, and connect/disconnect events.
using System;
using System.Collections.Generic;

namespace Evvinor.Interface.Device
{
    public interface IDeviceCenter
    {
        event Action<IDeviceHelper> OnDeviceConnected;

        event Action<IDeviceHelper> OnDeviceDisconnected;

        IList<IDeviceInfo> GetConnectedDeviceList();

        IDeviceHelper GetDeviceHelper(IDeviceInfo device);
    }
}
