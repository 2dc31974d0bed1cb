// Stand-in for the Evvinor host program: hands a plug-in its services.
using Evvinor.Common.Metadata;
using Evvinor.Interface.Database;
using Evvinor.Interface.Device;
using Evvinor.Interface.Framework;
using Evvinor.Interface.MainUI;
using Evvinor.Interface.Multimedia;
using Evvinor.Interface.Multimedia.Metadata;
using Evvinor.Interface.Util;

namespace Evvinor.Host
{
    // The podcast database is read when the host is made. The player and the main menu, which touch WPF, and the other
    // services are made on first use, in classes of their own, so that the data services also run where WPF is missing.
    public class PluginHost : IPluginHost
    {
        private readonly PodcastDB podcastDB;
        private readonly CoreDBManager coreDBManager;
        private readonly EvvinorLogger evvinorLogger = new EvvinorLogger();
        private readonly EnvironVar environVar = new EnvironVar();
        private readonly FileFormat fileFormatManager = new FileFormat();
        private readonly MetadataManager metadataManager = new MetadataManager();
        private IPlayerControl player;
        private IMainMenu mainMenu;
        private IPluginTree pluginTree;
        private IDeviceCenter deviceCenter;
        private IProgressManager progressManager;
        private ICRMManager crmManager;

        public PluginHost()
            : this(Evvinor.Host.PodcastDB.DefaultFilePath)
        {
        }

        public PluginHost(string podcastDBFilePath)
        {
            podcastDB = new PodcastDB(podcastDBFilePath);
            coreDBManager = new CoreDBManager(podcastDB);
        }

        public IPodcastDB PodcastDB
        {
            get { return podcastDB; }
        }

        public IDBManager CoreDBManager
        {
            get { return coreDBManager; }
        }

        public IEvvinorLogger EvvinorLogger
        {
            get { return evvinorLogger; }
        }

        public IEnvironVar EnvironVar
        {
            get { return environVar; }
        }

        public IFileFormatManager FileFormatManager
        {
            get { return fileFormatManager; }
        }

        public IMetadataManager MetadataManager
        {
            get { return metadataManager; }
        }

        public IPlayerControl Player
        {
            get
            {
                if (player == null)
                {
                    player = new Player(fileFormatManager);
                }
                return player;
            }
        }

        public IMainMenu MainMenu
        {
            get
            {
                if (mainMenu == null)
                {
                    mainMenu = new MainMenu();
                }
                return mainMenu;
            }
        }

        public IPluginTree PluginTree
        {
            get
            {
                if (pluginTree == null)
                {
                    pluginTree = new PluginTree();
                }
                return pluginTree;
            }
        }

        public IDeviceCenter DeviceCenter
        {
            get
            {
                if (deviceCenter == null)
                {
                    deviceCenter = new DeviceCenter(Evvinor.Host.DeviceCenter.DefaultDriveFolder, fileFormatManager);
                }
                return deviceCenter;
            }
        }

        public IProgressManager ProgressManager
        {
            get
            {
                if (progressManager == null)
                {
                    progressManager = new ProgressManager();
                }
                return progressManager;
            }
        }

        public ICRMManager CRMManager
        {
            get
            {
                if (crmManager == null)
                {
                    crmManager = new CRMManager();
                }
                return crmManager;
            }
        }

        // There is no other plug-in in this host, so no message is handled.
        public bool SendPluginMessage(PluginCategoryEnum category, string pluginTypeName, object message)
        {
            return false;
        }
    }
}
