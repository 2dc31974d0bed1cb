// Stand-in for the Evvinor host's device helper: the folders of a device, its apps, and files found on, sent to and deleted from it.
using System;
using System.Collections.Generic;
using Evvinor.Interface.Multimedia;
using Evvinor.Interface.Socket.Conversation;
using Evvinor.Interface.Sync;

namespace Evvinor.Interface.Device
{
    public interface IDeviceHelper
    {
        bool IsDriveReady(IDeviceConnectionInfo connection);

        bool CheckSupportApp(DeviceServiceEnum service);

        string GetDefaultFolderFromMediaType(IDeviceConnectionInfo connection, EMediaType mediaType, VolumeInfo volume);

        string IsExistFileInDevice(IDeviceConnectionInfo connection, string folder, string fileName, bool searchSubFolders, bool copyToLocal);

        IEnumerable<string> GetPodcastXmlFileList(IDeviceConnectionInfo connection, Dictionary<string, List<PostItemInfo>> channelPosts);

        void TransferToDevice(IDeviceConnectionInfo connection, string[] files, string folder, bool showProgress);

        void TransferToDevice(IDeviceConnectionInfo connection, string[] files, string folder, Func<CallResult, bool> completed, bool showProgress);

        void TransferToDevice(IDeviceConnectionInfo connection, string[] files, string folder, Func<CallResult, bool> completed, bool showProgress, UserFileOverwriteDialog overwriteDialog);

        void Delete(IDeviceConnectionInfo connection, string path, Func<CallResult, bool> completed, Action<int> progress);
    }
}
