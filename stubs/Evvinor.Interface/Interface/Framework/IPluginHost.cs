// Stand-in for the Evvinor host as a plug-in sees it: the services it hands out and the messages between plug-ins.
using Evvinor.Interface.Database;
using Evvinor.Interface.Device;
using Evvinor.Interface.MainUI;
using Evvinor.Interface.Multimedia;
using Evvinor.Interface.Multimedia.Metadata;
using Evvinor.Interface.Util;

namespace Evvinor.Interface.Framework
{
    public interface IPluginHost
    {
        IPlayerControl Player { get; }

        IMainMenu MainMenu { get; }

        IPluginTree PluginTree { get; }

        IMetadataManager MetadataManager { get; }

        IFileFormatManager FileFormatManager { get; }

        IDeviceCenter DeviceCenter { get; }

        IProgressManager ProgressManager { get; }

        ICRMManager CRMManager { get; }

        IEvvinorLogger EvvinorLogger { get; }

        IEnvironVar EnvironVar { get; }

        IPodcastDB PodcastDB { get; }

        IDBManager CoreDBManager { get; }

        bool SendPluginMessage(PluginCategoryEnum category, string pluginTypeName, object message);
    }
}
