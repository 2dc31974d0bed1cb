/*
 * Static helpers for a podcast plugin. They parse RFC-style date strings into local time and
 * format them back as RFC 1123 GMT text. They sanitize and shorten file names, pick free episode
 * file names, write a channel's metadata to an XML file and start its image download. They also
 * build a WPF transfer-target menu from the devices the plugin host reports, and the menu builders
 * share the static IsUseableTransferDevice flag, which holds the result of the most recent build.
 * A WebClient subclass at the end stamps a fixed user-agent on each request it makes.
 */
using System;
using System.Windows.Controls;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Evvinor.Interface.Device;
using Evvinor.Common.Util;
using Evvinor.Plugin.Podcast.Model;
using System.Windows;
using System.IO;
using Evvinor.Interface.Multimedia;
using Evvinor.UI.Dialogs;
using System.Collections.ObjectModel;
using Evvinor.Locale.Resources;
using System.Net;
using System.Xml;

namespace Evvinor.Plugin.Podcast.Common
{
    /// <summary>
    /// All members are static; apart from the shared transfer flag the class holds no state.
    /// </summary>
    public class PodcastUtil
    {
        /// <summary>
        /// Exclusive upper bound for the numeric suffix GetFileNameOfEpisode tries; with the
        /// three-digit format the last candidate is _999.
        /// </summary>
        const int MAX_RENAME = 1000;
        /// <summary>
        /// Set by both AddMenuItemByTransferDevice overloads to tell whether the last built menu
        /// offers a usable target; because it is static, every caller sees the value from the most
        /// recent build.
        /// </summary>
        public static bool IsUseableTransferDevice = false;

        /// <summary>
        /// day of week, day month year time
        /// time zone name or time zone is not use
        /// </summary>
        /// <param name="RFCString"></param>
        /// <returns></returns>
        public static string GMTStringFromRFCString(string RFCString)
        {
            // Parses to local time first; an unparseable string yields DateTime.MinValue, which is
            // then formatted like any other value.
            DateTime dt = GetLocalDateTimeFromRFCString(RFCString);
            return GetGMTStringFromLocalDateTime(dt);
        }

        /// <summary>
        /// Returns 0 for null, non-numeric or out-of-range input, so a real 0 and a failed parse
        /// look the same. int.Parse allows surrounding whitespace and a leading sign, so " +0900"
        /// gives 900.
        /// </summary>
        public static int IntParse(string source)
        {
            int ret = 0;
            try
            {
                ret = int.Parse(source);
            }
            catch (Exception e)
            {
                return 0;
            }
            return ret;
        }


        public static string ConvertAvailableFileName(String orgFileName)
        {
            // http://support.microsoft.com/kb/177506/ko
            string convertedFileName = orgFileName;
            convertedFileName = convertedFileName.Replace("http://", "");
            convertedFileName = convertedFileName.Replace('/', '_'); // FileNaming
            convertedFileName = convertedFileName.Replace(':', '_');
            convertedFileName = convertedFileName.Replace('*', '_');
            convertedFileName = convertedFileName.Replace('?', '_');
            convertedFileName = convertedFileName.Replace('"', '_');
            convertedFileName = convertedFileName.Replace('\\', '_');
            convertedFileName = convertedFileName.Replace('<', '_');
            convertedFileName = convertedFileName.Replace('>', '_');
            convertedFileName = convertedFileName.Replace('|', '_');
            convertedFileName = convertedFileName.Replace('\r', '_');
            convertedFileName = convertedFileName.Replace('\n', '_');
            return convertedFileName;
        }

        /// <summary>
        /// Builds a data object only when the episode's media file exists on disk; otherwise it
        /// returns null, so callers must check for null.
        /// </summary>
        public static PodcastDataObjectItem GetPodcastDataObjectItem(PodcastPostItem postItem)
        {
            PodcastDataObjectItem ret = null;
            if ((postItem.Media != null) && (postItem.Media.FilePath != null) && (postItem.Media.FilePath.Length > 0) && (File.Exists(postItem.Media.FilePath)))
            {
                ret = new PodcastDataObjectItem();
                ret.ChannelTitle = postItem.ChannelTitle;
                ret.EpisodeGUID = postItem.Guid;
                ret.MediaFilePath = postItem.Media.FilePath;
            }
            return ret;
        }

        /// <summary>
        /// Same as the overload above, plus the channel's image path looked up by channel title; a
        /// title missing from the dictionary leaves ChannelImageFilePath unset.
        /// </summary>
        public static PodcastDataObjectItem GetPodcastDataObjectItem(PodcastPostItem postItem, Dictionary<string, string> channelImageDic)
        {
            PodcastDataObjectItem ret = null;

            if ((postItem.Media != null) && (postItem.Media.FilePath != null) && (postItem.Media.FilePath.Length > 0) && (File.Exists(postItem.Media.FilePath)))
            {
                ret = new PodcastDataObjectItem();
                ret.ChannelTitle = postItem.ChannelTitle;
                ret.EpisodeGUID = postItem.Guid;
                ret.MediaFilePath = postItem.Media.FilePath;

                if (channelImageDic.Keys.Contains(postItem.ChannelTitle))
                {
                    ret.ChannelImageFilePath = channelImageDic[postItem.ChannelTitle];
                }
            }
            return ret;
        }

        /// <summary>
        /// A connection is usable when it can be browsed and, in USB mass-storage mode only, its
        /// drive is also ready; other modes need only CanBeBrowsed.
        /// </summary>
        private static bool CheckConnectionCanUse(IDeviceHelper deviceHelper, IDeviceConnectionInfo con)
        {
            if (deviceHelper == null || con == null)
            {
                THNRLogger.Log("CheckConnectionCanUse: deviceHelper or con is null");
                return false;
            }
            bool chkUsable = !(!con.CanBeBrowsed || (con.ConnectionMode == ConnectionMode.USBMassStorage && !deviceHelper.IsDriveReady(con)));

            return chkUsable;
        }

        /// <summary>
        /// MultiUsb volumes count as internal memory here. The result is false whenever the
        /// connection fails CheckConnectionCanUse, whatever its volume type.
        /// </summary>
        private static bool CheckIsInternalMemory(IDeviceHelper deviceHelper, IDeviceConnectionInfo con)   // CheckStorageType
        {
            bool chkUsable = CheckConnectionCanUse(deviceHelper, con);
            bool chkInternal = ( (con.VolumeInfo == VolumeInfo.Internal) || (con.VolumeInfo == VolumeInfo.MultiUsb) ? true : false );

            if (chkUsable)
                return chkInternal;
            else
                return false;
        }

        /// <summary>
        /// Only VolumeInfo.External counts. Like the internal check it is false for an unusable
        /// connection, so a connection passes at most one of the two checks.
        /// </summary>
        private static bool CheckIsExternalMemory(IDeviceHelper deviceHelper, IDeviceConnectionInfo con)   // CheckStorageType
        {
            bool chkUsable = CheckConnectionCanUse(deviceHelper, con);
            bool chkExternal = (con.VolumeInfo == VolumeInfo.External ? true : false);

            if (chkUsable)
                return chkExternal;
            else
                return false;
        }

        /// <summary>
        /// Builds a fresh collection from the host's connected devices on every call. Each device
        /// is added even when none of its connections can be browsed, in which case its
        /// DeviceDriveInfo list stays empty.
        /// </summary>
        private static ObservableCollection<PodcastDeviceInfo> GetPodcastDeviceList()
        {
            System.Collections.ObjectModel.ObservableCollection<PodcastDeviceInfo> deviceInfos = new System.Collections.ObjectModel.ObservableCollection<PodcastDeviceInfo>();
            IList<IDeviceInfo> connectedDevices = Podcast.Plugin.PluginHost.DeviceCenter.GetConnectedDeviceList();

            PodcastDeviceInfo podcastDeviceInfo;
            PodcastDeviceDriveInfo podcastDeviceDriveInfo;

            foreach (IDeviceInfo deviceInfo in connectedDevices)
            {
                podcastDeviceInfo = new PodcastDeviceInfo();
                podcastDeviceInfo.DeviceName = deviceInfo.DisplayName;

                foreach (IDeviceConnectionInfo con in deviceInfo.DeviceConnectionList)
                {
                    if (con.CanBeBrowsed)
                    {
                        podcastDeviceDriveInfo = new PodcastDeviceDriveInfo();
                        podcastDeviceDriveInfo.DriveName = con.Drive;
                        podcastDeviceDriveInfo.DeviceConnectionInfo = con;
                        podcastDeviceInfo.DeviceDriveInfo.Add(podcastDeviceDriveInfo);
                    }
                }
                deviceInfos.Add(podcastDeviceInfo);
            }
            return deviceInfos;
        }

        /// <summary>
        /// Queries the device center again on each read, so two reads give two separate
        /// collections.
        /// </summary>
        public static ObservableCollection<PodcastDeviceInfo> ConnectedPodcastDevices
        {
            get
            {
                return GetPodcastDeviceList();
            }
        }

        /// <summary>
        /// Returns false for a null device, and for a device whose operator name contains "skt" in
        /// any letter case and which reports IsUsedPhoneinfo(). Every other device returns true.
        /// </summary>
        private static bool IsUsePhoneinfo(IDeviceInfo device)
        {
            if (device != null)
            {
                if (string.IsNullOrEmpty(device.Operator) == false
                    && device.Operator.ToLower().Contains("skt")
                    && device.IsUsedPhoneinfo())
                {
                    return false;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns a two-element array. Index 0 is true if any browsable drive belongs to a device
        /// that IsUsePhoneinfo rejects, and index 1 is true if any belongs to one it accepts. The
        /// scan stops as soon as both are true; with no devices or drives both stay false.
        /// </summary>
        public static bool[] HasSKTFeature()
        {
            ObservableCollection<PodcastDeviceInfo> podcastDeviceInfos = ConnectedPodcastDevices;

            bool hasNotSKTDevice = false;
            bool hasSKTDevice = false;

            foreach (PodcastDeviceInfo podcastDeviceInfo in podcastDeviceInfos)
            {
                if (podcastDeviceInfo.DeviceDriveInfo.Count > 0)
                {
                    foreach (var item in podcastDeviceInfo.DeviceDriveInfo)
                    {
                        // The drive's parent device decides the group, so a device with several
                        // drives is tested once per drive; repeated hits leave the flags
                        // unchanged.
                        if (IsUsePhoneinfo(item.DeviceConnectionInfo.Parent))
                        {
                            hasNotSKTDevice = true;
                        }
                        else
                        {
                            hasSKTDevice = true;
                        }
                        
                        if (hasNotSKTDevice && hasSKTDevice)
                        {
                            break;
                        }
                    }
                }
                if (hasNotSKTDevice && hasSKTDevice)
                {
                    break;
                }
            }
            return new bool[] { hasSKTDevice, hasNotSKTDevice };
        }

        /// <summary>
        /// Fills the given menu item with one entry per device and drive that can receive a
        /// transfer. Each clickable item is tagged with its PodcastDeviceDriveInfo, so the click
        /// handler can read the target from the sender's Tag. Drives of devices rejected by
        /// IsUsePhoneinfo and of foreign-classic devices are left out. Levels with a single choice
        /// are collapsed so the user opens fewer menus.
        /// </summary>
        public static void AddMenuItemByTransferDevice(MenuItem mi, ObservableCollection<PodcastDeviceInfo> podcastDeviceInfos, RoutedEventHandler clickEventHandler)
        {
            // The collapse and reset here are followed at once by re-enabling. The net start state
            // is enabled, visible and empty, with the shared flag false.
            mi.IsEnabled = false;
            mi.Visibility = System.Windows.Visibility.Collapsed;
            IsUseableTransferDevice = false;


            mi.IsEnabled = true;
            mi.Visibility = System.Windows.Visibility.Visible;
            mi.Items.Clear();

            List<MenuItem> mainMenuItemList = new List<MenuItem>();

            foreach (PodcastDeviceInfo podcastDeviceInfo in podcastDeviceInfos)
            {
                MenuItem mainMenuItem = new MenuItem();
                mainMenuItem.Header = podcastDeviceInfo.DeviceName;
                
                List<MenuItem> subMenuItemList = new List<MenuItem>();

                System.Collections.ObjectModel.ObservableCollection<PodcastDeviceDriveInfo> deviceDriveInfoList = podcastDeviceInfo.DeviceDriveInfo;

                for(int j = 0; j < deviceDriveInfoList.Count; j++)
                {
                    // SKT_IsUsePhoneinfo
                    if (IsUsePhoneinfo(podcastDeviceInfo.DeviceDriveInfo[j].DeviceConnectionInfo.Parent))
                    {
                        // The helper is fetched before the null checks below; if it is null,
                        // CheckConnectionCanUse logs and returns false, so the drive gets no
                        // label.
                        IDeviceHelper deviceHelper = Podcast.Plugin.PluginHost.DeviceCenter.GetDeviceHelper(podcastDeviceInfo.DeviceDriveInfo[j].DeviceConnectionInfo.Parent);
                        IDeviceConnectionInfo deviceConnectionInfo = podcastDeviceInfo.DeviceDriveInfo[j].DeviceConnectionInfo;
                        // Foreign-classic devices and connections without a parent device never
                        // get a menu entry.
                        if (deviceConnectionInfo != null
                            && deviceConnectionInfo.Parent != null
                            && deviceConnectionInfo.Parent.IsForeignClassic == false)
                        {
                            // At most one of these is true. A drive that is neither, or is not
                            // usable, gets an empty name and is skipped below.
                            bool chkInternal = PodcastUtil.CheckIsInternalMemory(deviceHelper, deviceConnectionInfo);
                            bool chkExternal = PodcastUtil.CheckIsExternalMemory(deviceHelper, deviceConnectionInfo);

                            MenuItem subMenuItem = new MenuItem();

                            string driveName = string.Empty;
                            if (chkInternal)    driveName = Res.MNU_InternalMemory;     // internal
                            else if (chkExternal)    driveName = Res.MNU_ExteriorMemory;     // external

                            if (!driveName.Equals(string.Empty))
                            {
                                // driveName can only be non-empty if CheckConnectionCanUse passed,
                                // and that already required CanBeBrowsed, so every drive that
                                // reaches here takes this branch.
                                if (deviceConnectionInfo.CanBeBrowsed)
                                {
                                    // Need to "StorageName + HardwareIndex" for Evvinor 2 Phone
                                    if (deviceConnectionInfo.ConnectionMode == ConnectionMode.Evvinor2Phone)
                                    {
                                        // A non-zero HardwareIndex selects a device property; for
                                        // example, index 2 reads "StorageName2". An empty value
                                        // falls back to the plain memory label.
                                        if (deviceConnectionInfo.HardwareIndex != 0)
                                        {
                                            string storageName = deviceConnectionInfo.GetDeviceDBProperty("StorageName" + deviceConnectionInfo.HardwareIndex.ToString());
                                            if (!storageName.Equals(string.Empty))
                                            {
                                                subMenuItem.Header = string.Format("{0} ({1})", driveName, storageName);
                                            }
                                            else
                                            {
                                                subMenuItem.Header = driveName;
                                            }
                                        }
                                        else
                                        {
                                            subMenuItem.Header = driveName;
                                        }
                                    }
                                    else if (podcastDeviceInfo.DeviceDriveInfo[j].DriveName != @"\")
                                    {
                                        // Shows the drive name up to and including its colon, so
                                        // "E:\" becomes "(E:)". A name with no colon gives IndexOf
                                        // -1, Substring(0, 0) and empty parentheses.
                                        subMenuItem.Header = driveName + " (" + podcastDeviceInfo.DeviceDriveInfo[j].DriveName.Substring(0,
                                            (podcastDeviceInfo.DeviceDriveInfo[j].DriveName.IndexOf(":")) + 1) + ")";
                                    }
                                    else
                                    {
                                        subMenuItem.Header = driveName;
                                    }
                                }

                                string driveLetter = podcastDeviceInfo.DeviceDriveInfo[j].DeviceConnectionInfo.Drive;
                                // The drive info travels in Tag; the shared click handler depends
                                // on it to know which target was chosen.
                                subMenuItem.Tag = podcastDeviceInfo.DeviceDriveInfo[j];

                                // Removing before adding keeps the handler attached exactly once,
                                // even if this item was already subscribed.
                                subMenuItem.Click -= clickEventHandler;
                                subMenuItem.Click += clickEventHandler;

                                subMenuItemList.Add(subMenuItem);
                            }
                        }
                    }
                }

                // Collapses the device level. No usable drive disables the device entry. A single
                // drive makes the device entry itself clickable with that drive's Tag. Several
                // drives become its submenu.
                if (subMenuItemList.Count == 0)
                {
                    mainMenuItem.Tag = null;
                    mainMenuItem.IsEnabled = false;
                }
                else if (subMenuItemList.Count == 1)
                {
                    mainMenuItem.Tag = subMenuItemList[0].Tag;
                    mainMenuItem.Click -= clickEventHandler;
                    mainMenuItem.Click += clickEventHandler;
                }
                else
                {
                    foreach (MenuItem subMenuItem in subMenuItemList)
                    {
                        mainMenuItem.Items.Add(subMenuItem);
                    }
                }

                mainMenuItemList.Add(mainMenuItem);
            }

            // Collapses the top level the same way. With one device its entry is not added;
            // instead its Tag or its children are lifted onto mi.
            if (mainMenuItemList.Count == 0)
            {
                mi.IsEnabled = IsUseableTransferDevice = false;
            }
            else if (mainMenuItemList.Count == 1)
            {
                // The single device had zero or one drive, so mi itself becomes the click target
                // and takes the device entry's Tag and enabled state.
                if (mainMenuItemList[0].Items.Count == 0)
                {
                    mi.Tag = mainMenuItemList[0].Tag;
                    mi.Click -= clickEventHandler;
                    mi.Click += clickEventHandler;
                    mi.IsEnabled = IsUseableTransferDevice = mainMenuItemList[0].IsEnabled;
                }
                else
                {
                    // Copies are needed because the originals already belong to
                    // mainMenuItemList[0], and a WPF element cannot have two logical parents. The
                    // shared flag ends up holding the enabled state of the last copy.
                    foreach (MenuItem subMenuItem in mainMenuItemList[0].Items)
                    {
                        MenuItem newMenuItem = new MenuItem();
                        newMenuItem.Tag = subMenuItem.Tag;
                        newMenuItem.Click -= clickEventHandler;
                        newMenuItem.Click += clickEventHandler;
                        newMenuItem.Header = subMenuItem.Header;
                        newMenuItem.IsEnabled = IsUseableTransferDevice = subMenuItem.IsEnabled;
                        mi.Items.Add(newMenuItem);
                    }
                }
            }
            else
            {
                foreach (MenuItem subMenuItem in mainMenuItemList)
                {
                    mi.Items.Add(subMenuItem);
                }
                // With several devices the flag is set true even if every device entry is
                // disabled.
                IsUseableTransferDevice = true;
            }
        }
        
        /// <summary>
        /// Variant of the overload above with an extra media filter. It does not drop drives of
        /// devices rejected by IsUsePhoneinfo; instead such a device entry is tagged and, when
        /// isOnlyMusicMedia is true, disabled. Internal-memory drives are moved to the front of a
        /// device's list, except in Evvinor2Phone mode, where device order is kept.
        /// </summary>
        public static void AddMenuItemByTransferDevice(MenuItem mi, ObservableCollection<PodcastDeviceInfo> podcastDeviceInfos, RoutedEventHandler clickEventHandler, bool isOnlyMusicMedia)
        {
            mi.IsEnabled = false;
            mi.Visibility = System.Windows.Visibility.Collapsed;
            IsUseableTransferDevice = false;


            mi.IsEnabled = true;
            mi.Visibility = System.Windows.Visibility.Visible;
            mi.Items.Clear();

            List<MenuItem> mainMenuItemList = new List<MenuItem>();

            foreach (PodcastDeviceInfo podcastDeviceInfo in podcastDeviceInfos)
            {
                MenuItem mainMenuItem = new MenuItem();
                mainMenuItem.Header = podcastDeviceInfo.DeviceName;

                // Only the first drive's parent decides the marking for the whole device.
                if (podcastDeviceInfo.DeviceDriveInfo != null
                    && podcastDeviceInfo.DeviceDriveInfo.Count > 0
                    && IsUsePhoneinfo(podcastDeviceInfo.DeviceDriveInfo[0].DeviceConnectionInfo.Parent) == false)
                {
                    if (isOnlyMusicMedia)
                    {
                        mainMenuItem.IsEnabled = false;
                    }
                    // This string Tag stays only when the device ends up with several drives; the
                    // collapse below replaces it with null or with the single drive's info.
                    mainMenuItem.Tag = @"SKT Feature";
                }

                List<MenuItem> subMenuItemList = new List<MenuItem>();

                System.Collections.ObjectModel.ObservableCollection<PodcastDeviceDriveInfo> deviceDriveInfoList = podcastDeviceInfo.DeviceDriveInfo;

                for (int j = 0; j < deviceDriveInfoList.Count; j++)
                {
                    // Unlike the other overload, every drive is considered here whatever
                    // IsUsePhoneinfo says.
                    IDeviceHelper deviceHelper = Podcast.Plugin.PluginHost.DeviceCenter.GetDeviceHelper(podcastDeviceInfo.DeviceDriveInfo[j].DeviceConnectionInfo.Parent);
                    IDeviceConnectionInfo deviceConnectionInfo = podcastDeviceInfo.DeviceDriveInfo[j].DeviceConnectionInfo;
                    if (deviceConnectionInfo != null
                        && deviceConnectionInfo.Parent != null
                        && deviceConnectionInfo.Parent.IsForeignClassic == false)
                    {
                        bool chkInternal = PodcastUtil.CheckIsInternalMemory(deviceHelper, deviceConnectionInfo);
                        bool chkExternal = PodcastUtil.CheckIsExternalMemory(deviceHelper, deviceConnectionInfo);

                        MenuItem subMenuItem = new MenuItem();

                        string driveName = string.Empty;
                        if (chkInternal)    driveName = Res.MNU_InternalMemory;     // internal
                        else if (chkExternal)    driveName = Res.MNU_ExteriorMemory;     // external

                        if (!driveName.Equals(string.Empty))
                        {
                            if (deviceConnectionInfo.CanBeBrowsed)
                            {
                                // Need to "StorageName + HardwareIndex" for Evvinor 2 Phone
                                if (deviceConnectionInfo.ConnectionMode == ConnectionMode.Evvinor2Phone)
                                {
                                    if (deviceConnectionInfo.HardwareIndex != 0)
                                    {
                                        string storageName = deviceConnectionInfo.GetDeviceDBProperty("StorageName" + deviceConnectionInfo.HardwareIndex.ToString());
                                        if (!storageName.Equals(string.Empty))
                                        {
                                            subMenuItem.Header = string.Format("{0} ({1})", driveName, storageName);
                                        }
                                        else
                                        {
                                            subMenuItem.Header = driveName;
                                        }
                                    }
                                    else
                                    {
                                        subMenuItem.Header = driveName;
                                    }
                                }
                                else if (podcastDeviceInfo.DeviceDriveInfo[j].DriveName != @"\")
                                {
                                    subMenuItem.Header = driveName + " (" + podcastDeviceInfo.DeviceDriveInfo[j].DriveName.Substring(0,
                                        (podcastDeviceInfo.DeviceDriveInfo[j].DriveName.IndexOf(":")) + 1) + ")";
                                }
                                else
                                {
                                    subMenuItem.Header = driveName;
                                }
                            }

                            string driveLetter = podcastDeviceInfo.DeviceDriveInfo[j].DeviceConnectionInfo.Drive;
                            subMenuItem.Tag = podcastDeviceInfo.DeviceDriveInfo[j];

                            subMenuItem.Click -= clickEventHandler;
                            subMenuItem.Click += clickEventHandler;

                            // Inserting at index 0 puts internal drives before external ones;
                            // several internal drives end up in reverse of their device order.
                            if (deviceConnectionInfo.ConnectionMode != ConnectionMode.Evvinor2Phone)
                            {
                                if (chkInternal)
                                {
                                    subMenuItemList.Insert(0, subMenuItem);
                                }
                                else
                                {
                                    subMenuItemList.Add(subMenuItem);
                                }
                            }
                            else
                            {
                                subMenuItemList.Add(subMenuItem);
                            }
                        }
                    }
                }
                // A device disabled above stays disabled when it has one or several drives,
                // because IsEnabled is only ever set to false in this collapse.
                if (subMenuItemList.Count == 0)
                {
                    mainMenuItem.Tag = null;
                    mainMenuItem.IsEnabled = false;                    
                }
                else if (subMenuItemList.Count == 1)
                {
                    mainMenuItem.Tag = subMenuItemList[0].Tag;
                    mainMenuItem.Click -= clickEventHandler;
                    mainMenuItem.Click += clickEventHandler;                    
                }
                else
                {
                    foreach (MenuItem subMenuItem in subMenuItemList)
                    {
                        mainMenuItem.Items.Add(subMenuItem);
                    }
                }

                mainMenuItemList.Add(mainMenuItem);
            }

            if (mainMenuItemList.Count == 0)
            {
                mi.IsEnabled = IsUseableTransferDevice = false;
            }
            else if (mainMenuItemList.Count == 1)
            {
                if (mainMenuItemList[0].Items.Count == 0)
                {
                    mi.Tag = mainMenuItemList[0].Tag;
                    mi.Click -= clickEventHandler;
                    mi.Click += clickEventHandler;
                    mi.IsEnabled = IsUseableTransferDevice = mainMenuItemList[0].IsEnabled;
                }
                else
                {
                    foreach (MenuItem subMenuItem in mainMenuItemList[0].Items)
                    {
                        MenuItem newMenuItem = new MenuItem();
                        newMenuItem.Tag = subMenuItem.Tag;
                        newMenuItem.Click -= clickEventHandler;
                        newMenuItem.Click += clickEventHandler;
                        newMenuItem.Header = subMenuItem.Header;
                        // A copied drive is enabled only when both it and its device entry are;
                        // the device may have been disabled by the isOnlyMusicMedia rule.
                        newMenuItem.IsEnabled = IsUseableTransferDevice = subMenuItem.IsEnabled && mainMenuItemList[0].IsEnabled;
                        mi.Items.Add(newMenuItem);
                    }
                }
            }
            else
            {
                foreach (MenuItem subMenuItem in mainMenuItemList)
                {
                    mi.Items.Add(subMenuItem);
                }
                IsUseableTransferDevice = true;
            }
        }

        /// <summary>
        /// Derives the channel folder from the default podcast folder and the sanitized title. It
        /// records the local image path in the database, starts an image download when the file is
        /// absent, and writes channel.xml. The return value reflects only the XML write.
        /// </summary>
        public static bool WriteChannelFileFromChannelInfo(PodcastChannelInfo channelInfo)
        {
            //make channel title to filename
            string saveChannelPath = Podcast.Plugin.PluginHost.EnvironVar.DefaultPodcastFolder + @"\" + PodcastUtil.ConvertAvailableFileName(channelInfo.Title);

            //get channel image
            WebClient webClient = new PodcastWebClient();

            // The image keeps its URL's extension, so ".../logo.png" gives channel.png; a URL
            // without one gets channel.jpg.
            if (Path.HasExtension(channelInfo.ImageUrl))
            {
                channelInfo.LocalImagePath = saveChannelPath + @"\channel" + Path.GetExtension(channelInfo.ImageUrl);
            }
            else
            {
                channelInfo.LocalImagePath = saveChannelPath + @"\channel.jpg";                               
            }
       
            // The database gets the new LocalImagePath before any download has run, so the stored
            // path can point at a file that does not exist yet.
            PodcastDBHelper.UpdateChannel(channelInfo);

            if (!File.Exists(channelInfo.LocalImagePath))
            {
                try
                {
                    // DownloadFileAsync returns at once, and the XML is written while the image
                    // may still be downloading. Only exceptions thrown while starting the
                    // download, such as an invalid Uri, are caught here and ignored. channelInfo
                    // is passed as the user token for completion handlers.
                    webClient.DownloadFileAsync(new Uri(channelInfo.ImageUrl), channelInfo.LocalImagePath, channelInfo);
                }
                catch (Exception ex)
                {
                }
            }
            // The folder is not created here; if it is missing, the save throws inside the private
            // writer and false is returned.
            return WriteChannelFileFromChannelInfo(saveChannelPath + @"\channel.xml", channelInfo);
        }

        /// <summary>
        /// Writes a single channel root element with title, url, summary, language, lastUpdateDate,
        /// lastBuildDate and webMaster children, in that order. Any exception while building or
        /// saving, such as a missing folder or a locked file, returns false instead of throwing.
        /// </summary>
        private static bool WriteChannelFileFromChannelInfo(string filePath, PodcastChannelInfo channelInfo)
        {
            if (channelInfo == null) return false;
            try
            {
                XmlDocument doc = new XmlDocument();

                XmlElement channelNode = doc.CreateElement("channel");
                XmlElement elem;

                // channel
                elem = doc.CreateElement("title");
                elem.InnerText = channelInfo.Title;
                channelNode.AppendChild(elem);


                // channelurl                
                elem = doc.CreateElement("url");
                elem.InnerText = channelInfo.ChannelURL;
                channelNode.AppendChild(elem);

                // summary 
                elem = doc.CreateElement("summary");
                elem.InnerText = channelInfo.Summary;
                channelNode.AppendChild(elem);

                // language 
                elem = doc.CreateElement("language");
                elem.InnerText = channelInfo.Language;
                channelNode.AppendChild(elem);

                // lastUpdateTime 
                elem = doc.CreateElement("lastUpdateDate");
                // Both dates go through GetGMTStringFromLocalDateTime, so they are stored in RFC
                // 1123 GMT form rather than local time.
                elem.InnerText = GetGMTStringFromLocalDateTime(channelInfo.LastUpdateDate);
                channelNode.AppendChild(elem);

                // lastBuildTime 
                elem = doc.CreateElement("lastBuildDate");
                elem.InnerText = GetGMTStringFromLocalDateTime(channelInfo.LastBuildDate);
                channelNode.AppendChild(elem);

                // webMaster 
                elem = doc.CreateElement("webMaster");
                elem.InnerText = channelInfo.WebMaster;
                channelNode.AppendChild(elem);


                // The declaration is appended before the root so that it comes first in the saved
                // document.
                doc.AppendChild(doc.CreateXmlDeclaration("1.0", "UTF-16", null));
                doc.AppendChild(channelNode);

                doc.Save(filePath);

            }
            catch (Exception ex)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Splits off either a numeric offset after " +" or a known zone abbreviation, parses the
        /// rest with DateTime.Parse, shifts by the offset to UTC and converts to local time. For
        /// example, "... 10:00:00 +0900" parses as 10:00, subtracts 9 hours to 01:00 UTC, then
        /// converts to local. A parse failure returns DateTime.MinValue.
        /// </summary>
        public static DateTime GetLocalDateTimeFromRFCString(string RFCString)
        {
            DateTime time;
            // Only a positive numeric offset is looked for here. A " -0400" suffix is not found,
            // goes through the abbreviation table and, matching none, reaches DateTime.Parse
            // whole.
            int zonePosition = RFCString.IndexOf(" +"); //zone (-0400, +0900, +0530, .....)
            double GMTOffset = 0;
            string humanReadableTimeString;

            if (zonePosition > 0)
            {
                // Remove drops the zone and everything after it, leaving only the date and time
                // for DateTime.Parse.
                humanReadableTimeString = RFCString.Remove(zonePosition);
                string zoneTime = RFCString.Substring(zonePosition);
                int zone = PodcastUtil.IntParse(zoneTime);
                // Hours come from integer division and the minutes become a fraction: 530 gives 5
                // + 30/60.0 = 5.5. A non-numeric tail makes IntParse return 0, so no shift is
                // applied.
                GMTOffset = zone / 100 + (zone % 100) / 60.0;
            }
            else
            {
                //time zone codetable

                int codePosition = 0;
                // Each match needs a leading space and a position after the start, and the first
                // abbreviation found in this order wins. UTC keeps offset 0 but still triggers the
                // local conversion below, because the zone was cut off.
                if ((codePosition = RFCString.IndexOf(" UTC")) > 0)
                {
                    humanReadableTimeString = RFCString.Remove(codePosition);
                }
                else if ((codePosition = RFCString.IndexOf(" NDT")) > 0)
                {
                    humanReadableTimeString = RFCString.Remove(codePosition);
                    GMTOffset = -2.5;
                }
                else if ((codePosition = RFCString.IndexOf(" ADT")) > 0)
                {
                    humanReadableTimeString = RFCString.Remove(codePosition);
                    GMTOffset = -3;
                }
                else if ((codePosition = RFCString.IndexOf(" NST")) > 0)
                {
                    humanReadableTimeString = RFCString.Remove(codePosition);
                    GMTOffset = -3.5;
                }
                else if ((codePosition = RFCString.IndexOf(" ATL")) > 0)
                {
                    humanReadableTimeString = RFCString.Remove(codePosition);
                    GMTOffset = -4;
                }
                else if ((codePosition = RFCString.IndexOf(" AST")) > 0)
                {
                    humanReadableTimeString = RFCString.Remove(codePosition);
                    GMTOffset = -4;
                }
                else if ((codePosition = RFCString.IndexOf(" EDT")) > 0)
                {
                    humanReadableTimeString = RFCString.Remove(codePosition);
                    GMTOffset = -4;
                }
                else if ((codePosition = RFCString.IndexOf(" EST")) > 0)
                {
                    humanReadableTimeString = RFCString.Remove(codePosition);
                    GMTOffset = -5;
                }
                else if ((codePosition = RFCString.IndexOf(" CDT")) > 0)
                {
                    humanReadableTimeString = RFCString.Remove(codePosition);
                    GMTOffset = -5;
                }
                else if ((codePosition = RFCString.IndexOf(" CST")) > 0)
                {
                    humanReadableTimeString = RFCString.Remove(codePosition);
                    GMTOffset = -6;
                }
                else if ((codePosition = RFCString.IndexOf(" MDT")) > 0)
                {
                    humanReadableTimeString = RFCString.Remove(codePosition);
                    GMTOffset = -6;
                }
                else if ((codePosition = RFCString.IndexOf(" MST")) > 0)
                {
                    humanReadableTimeString = RFCString.Remove(codePosition);
                    GMTOffset = -7;
                }
                else if ((codePosition = RFCString.IndexOf(" PDT")) > 0)
                {
                    humanReadableTimeString = RFCString.Remove(codePosition);
                    GMTOffset = -7;
                }
                else if ((codePosition = RFCString.IndexOf(" PST")) > 0)
                {
                    humanReadableTimeString = RFCString.Remove(codePosition);
                    GMTOffset = -8;
                }
                else if ((codePosition = RFCString.IndexOf(" AKDT")) > 0)
                {
                    humanReadableTimeString = RFCString.Remove(codePosition);
                    GMTOffset = -8;
                }
                else if ((codePosition = RFCString.IndexOf(" ALA")) > 0)
                {
                    humanReadableTimeString = RFCString.Remove(codePosition);
                    GMTOffset = -9;
                }
                else if ((codePosition = RFCString.IndexOf(" AKST")) > 0)
                {
                    humanReadableTimeString = RFCString.Remove(codePosition);
                    GMTOffset = -9;
                }
                else if ((codePosition = RFCString.IndexOf(" HADT")) > 0)
                {
                    humanReadableTimeString = RFCString.Remove(codePosition);
                    GMTOffset = -9;
                }
                else if ((codePosition = RFCString.IndexOf(" HAW")) > 0)
                {
                    humanReadableTimeString = RFCString.Remove(codePosition);
                    GMTOffset = -10;
                }
                else if ((codePosition = RFCString.IndexOf(" HAST")) > 0)
                {
                    humanReadableTimeString = RFCString.Remove(codePosition);
                    GMTOffset = -10;
                }
                else if ((codePosition = RFCString.IndexOf(" KST")) > 0)
                {
                    humanReadableTimeString = RFCString.Remove(codePosition);
                    GMTOffset = 9;
                }
                else
                {
                    // No known zone: the whole string is parsed as is, no offset is subtracted,
                    // and the local conversion below is skipped.
                    humanReadableTimeString = RFCString;
                }
            }

            try
            {
                // DateTime.Parse follows the current culture's rules and throws on text it cannot
                // read; the catch turns that into MinValue.
                time = DateTime.Parse(humanReadableTimeString);
                // Subtracting the zone's offset turns wall-clock time into UTC; for EST the offset
                // of -5 adds five hours.
                time = time.Subtract(TimeSpan.FromHours(GMTOffset));
                if (humanReadableTimeString != RFCString) // the zone was cut off and applied above, so time is UTC
                    time = time.ToLocalTime();
            }
            catch (Exception e)
            {
                return DateTime.MinValue;
            }
            return time;
        }

        public static string GetGMTStringFromLocalDateTime(DateTime dateTime)
        {
            // ToUniversalTime treats an Unspecified kind as local, and the "r" format gives the
            // RFC 1123 pattern ending in GMT.
            return dateTime.ToUniversalTime().ToString("r");
        }

        /// <summary>
        /// Picks the largest unit whose value is strictly above 1 and prints up to two decimals.
        /// 1536 gives "1.5 KB", while exactly 1024 is not above 1 KB and prints "1024 B".
        /// </summary>
        public static string GetFileSize(long fileSize)
        {
            float size = float.Parse(fileSize.ToString());

            if (size / (1024 * 1024 * 1024) > 1)
            {
                return string.Format("{0:0.##} GB", size / (1024 * 1024 * 1024));
            }
            else if (size / (1024 * 1024) > 1)
            {
                return string.Format("{0:0.##} MB", size / (1024 * 1024));
            }
            else if (size / (1024) > 1)
            {
                return string.Format("{0:0.##} KB", size / (1024));
            }
            else
            {
                return string.Format("{0:0.##} B", size);
            }
        }

        /// <summary>
        /// True only when both lists have the same count and each pair at the same index is Equal.
        /// Order matters, and two empty lists compare equal.
        /// </summary>
        public static bool ComparePlayList(List<PodcastPostItem> list1, List<PodcastPostItem> list2)
        {
            if (list1.Count != list2.Count) return false;

            bool ret = true;
            for (int i = 0; i < list1.Count; i++)
            {
                if (!list1[i].Equals(list2[i]))
                {
                    ret = false;
                    break;
                }
            }
            return ret;
        }

        /// <summary>
        /// Measures bytes in the system default code page. When path plus extension exceed 255
        /// bytes, it rebuilds the path from its first 255-minus-extension bytes and appends the
        /// extension; a 300-byte ASCII path with ".mp3" keeps 251 characters. The limit applies to
        /// the whole string passed in, not only the file name. Any exception is logged and the
        /// input is returned unshortened.
        /// </summary>
        public static string ConvertToAvailableFileLength(string pathWithNoExt, string fileExtension)
        {
            try
            {
                int AvailableFileLength = 255;
                // Encoding.Default is the machine's ANSI code page on .NET Framework, so the same
                // text can count different bytes on differently configured machines.
                int filePathLength = Encoding.Default.GetByteCount(pathWithNoExt);
                int fileExtensionLength = Encoding.Default.GetByteCount(fileExtension);

                if (filePathLength + fileExtensionLength > AvailableFileLength)
                {
                    string fileName = String.Empty;

                    byte[] byteArray = Encoding.Default.GetBytes(pathWithNoExt);
                    // Bytes below 0x80 are single characters. Any other byte is decoded together
                    // with the byte after it, and i skips that second byte, treating the text as a
                    // double-byte code page.
                    for (int i = 0; i < AvailableFileLength - fileExtensionLength; i++)
                    {
                        // single-byte character
                        if (byteArray[i] < 0x80)
                        {
                            fileName = fileName + ((char)byteArray[i]);
                        }
                        // double-byte character
                        else
                        {
                            fileName = fileName + Encoding.Default.GetString(new byte[] { byteArray[i], byteArray[i + 1] });
                            i++;
                        }
                    }
                    return fileName + fileExtension;
                }
                else
                {
                    return pathWithNoExt + fileExtension;
                }
            }
            catch (Exception e)
            {
                THNRLogger.Log(e.Message);
                return pathWithNoExt + fileExtension;
            }
        }

        /// <summary>
        /// Splits the extension off with FileInfo and delegates. A path FileInfo rejects, such as
        /// one with invalid characters, is logged and returned unchanged.
        /// </summary>
        public static string ConvertToAvailableFileLength(string allPath)
        {
            try
            {
                FileInfo fileInfo = new FileInfo(allPath);
                string ext = fileInfo.Extension;

                // The extension includes its dot, so "a\b.mp3" splits into "a\b" and ".mp3".
                string noExtFilePath = allPath.Substring(0, allPath.Length - ext.Length);

                return ConvertToAvailableFileLength(noExtFilePath, ext);
            }
            catch (Exception e)
            {
                THNRLogger.Log(e.Message);
                return allPath;
            }
        }

        /// <summary>
        /// Sends a GET with a 30-second timeout and a fixed user-agent, and returns the final
        /// response URI, which differs from url when redirects were followed; the body is not read.
        /// On any failure, including a timeout or an HTTP error status, the original url is
        /// returned.
        /// </summary>
        public static string GetResponseUri(string url)
        {
            string retUri = string.Empty;
            try
            {
                int httpWebRequestTimeout = 30000;
                System.Net.HttpWebRequest req = (System.Net.HttpWebRequest)System.Net.WebRequest.Create(url);
                req.Timeout = httpWebRequestTimeout;
                req.Method = @"GET";
                req.UserAgent = @"QUAVILOR_EVVINOR";

                System.Net.HttpWebResponse response = (System.Net.HttpWebResponse)req.GetResponse();
                retUri = response.ResponseUri.ToString();

                response.Close();
            }
            catch (Exception e)
            {
                THNRLogger.Log(@"[PodcastUtil - GetResponseUri]" + e.Message);
                retUri = url;
            }

            return retUri;
        }

        /// <summary>
        /// Builds "title (yyyy_MM_dd)ext" and, if that exists, tries suffixes _001, _002 and so on,
        /// returning the first name File.Exists reports absent. No folder is prepended, so names
        /// are checked relative to the current directory. If a check throws, the current candidate
        /// is returned.
        /// </summary>
        public static string GetFileNameOfEpisode(string title, DateTime date, string extension)
        {
            string retFileName = string.Empty;

            // Four-digit year and two-digit month and day, joined by underscores, so names sort by
            // date within a title.
            string dateString = string.Format("{0:0000}_{1:00}_{2:00}", date.Year, date.Month, date.Day);


            retFileName = string.Format("{0} ({1}){2}", title, dateString, extension);

            try
            {
                if (!File.Exists(retFileName)) return retFileName;
            }
            catch (Exception ex)
            {
                THNRLogger.Log(@"[PodcastUtil] - GetFileNameOfEpisode" + ex.Message);
                return retFileName;
            }

            // The first suffixed candidate is _001, formatted to three digits.
            retFileName = string.Format("{0} ({1})_{2:000}{3}", title, dateString, 1, extension);

            try
            {
                if (!File.Exists(retFileName)) return retFileName;
            }
            catch (Exception ex)
            {
                THNRLogger.Log(@"[PodcastUtil] - GetFileNameOfEpisode" + ex.Message);
                return retFileName;
            }

            // Each pass tests the previous candidate before building the next; when every name is
            // taken, the loop ends holding the _999 name.
            for (int i = 2; i < MAX_RENAME; i++)
            {
                try
                {
                    if (File.Exists(retFileName))
                    {
                        retFileName = string.Format("{0} ({1})_{2:000}{3}", title, dateString, i, extension);
                    }
                    else
                    {
                        break;
                    }
                }
                catch (Exception ex)
                {
                    THNRLogger.Log(@"[PodcastUtil] - GetFileNameOfEpisode" + ex.Message);
                    return retFileName;
                }
            }

            return retFileName;
        }

        /// <summary>
        /// Reconciles a feed's type attribute with the media type the host derives from the URL's
        /// extension. A music file labelled video becomes "audio/mpeg", and a video labelled audio
        /// becomes "video/mpeg". A bare subtype gains a prefix, so "mp3" becomes "audio/mp3". URLs
        /// without an extension come back unchanged.
        /// </summary>
        public static string CheckPodcastPostItemType(string typeAttribute, string mediaUrl)
        {
            if (Path.HasExtension(mediaUrl))
            {
                EMediaType type = Podcast.Plugin.PluginHost.FileFormatManager.RetrieveFileMediaType(mediaUrl);
                // Music is tested before Video, so a type with both flags follows the music
                // branches. Contains is case-sensitive, so "Video" does not count as video.
                if ((type & EMediaType.Music) > 0 && typeAttribute.Contains(@"video"))
                {
                    return @"audio/mpeg";
                }
                else if ((type & EMediaType.Video) > 0 && typeAttribute.Contains(@"audio"))
                {
                    return @"video/mpeg";
                }
                else if ((type & EMediaType.Music) > 0 && !typeAttribute.Contains(@"audio"))
                {
                    return @"audio/" + typeAttribute;
                }
                else if ((type & EMediaType.Video) > 0 && !typeAttribute.Contains(@"video"))
                {
                    return @"video/" + typeAttribute;
                }
            }

            // Also reached when the extension maps to neither music nor video, or when the
            // attribute already names the right kind.
            return typeAttribute;
        }
    }

    /// <summary>
    /// Sets the user-agent on every request this client makes; the cast works for http and https
    /// addresses.
    /// </summary>
    public class PodcastWebClient : WebClient
    {
        protected override WebRequest GetWebRequest(Uri address)
        {
            // base.GetWebRequest applies the WebClient's own settings first; only the user-agent
            // is replaced.
            HttpWebRequest request = (HttpWebRequest)base.GetWebRequest(address);
            request.UserAgent = "QUAVILOR_EVVINOR";
            return request;
        }
    }
}
