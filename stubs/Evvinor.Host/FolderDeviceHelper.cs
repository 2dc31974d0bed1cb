// Stand-in for the Evvinor host's device helper for a folder device: transfers copy files into the folder, look-ups search it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using Evvinor.Interface.Device;
using Evvinor.Interface.Multimedia;
using Evvinor.Interface.Socket.Conversation;
using Evvinor.Interface.Sync;

namespace Evvinor.Host
{
    public class FolderDeviceHelper : IDeviceHelper
    {
        private readonly IFileFormatManager fileFormatManager;

        public FolderDeviceHelper(IFileFormatManager fileFormatManager)
        {
            this.fileFormatManager = fileFormatManager;
        }

        public bool IsDriveReady(IDeviceConnectionInfo connection)
        {
            return connection != null && Directory.Exists(connection.Drive);
        }

        // A mass-storage device takes music and video files; it has no podcast app.
        public bool CheckSupportApp(DeviceServiceEnum service)
        {
            return service == DeviceServiceEnum.Music || service == DeviceServiceEnum.Video;
        }

        public string GetDefaultFolderFromMediaType(IDeviceConnectionInfo connection, EMediaType mediaType, VolumeInfo volume)
        {
            if ((mediaType & EMediaType.Podcast) == EMediaType.Podcast)
            {
                return Path.Combine(connection.Drive, "Podcasts");
            }
            if ((mediaType & EMediaType.Video) == EMediaType.Video)
            {
                return Path.Combine(connection.Drive, "Videos");
            }
            if ((mediaType & EMediaType.Music) == EMediaType.Music)
            {
                return Path.Combine(connection.Drive, "Music");
            }
            return connection.Drive;
        }

        // The device is a local folder, so a found file is already readable where it is.
        public string IsExistFileInDevice(IDeviceConnectionInfo connection, string folder, string fileName, bool searchSubFolders, bool copyToLocal)
        {
            string directory = DevicePath(connection, folder);
            if (!Directory.Exists(directory) || string.IsNullOrEmpty(fileName))
            {
                return null;
            }
            SearchOption option = searchSubFolders ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly;
            string[] found = Directory.GetFiles(directory, fileName, option);
            return found.Length > 0 ? found[0] : null;
        }

        // Writes, in a temporary folder, one "<channel>.xml" per channel listing the episodes sent.
        public IEnumerable<string> GetPodcastXmlFileList(IDeviceConnectionInfo connection, Dictionary<string, List<PostItemInfo>> channelPosts)
        {
            string folder = Path.Combine(Path.GetTempPath(), "Evvinor Podcast Xml");
            Directory.CreateDirectory(folder);
            List<string> files = new List<string>();
            foreach (KeyValuePair<string, List<PostItemInfo>> channel in channelPosts)
            {
                string path = Path.Combine(folder, FileName(channel.Key) + ".xml");
                using (XmlWriter writer = XmlWriter.Create(path, new XmlWriterSettings { Indent = true }))
                {
                    writer.WriteStartElement("Channel");
                    writer.WriteAttributeString("title", channel.Key);
                    foreach (PostItemInfo post in channel.Value)
                    {
                        writer.WriteStartElement("Episode");
                        writer.WriteAttributeString("guid", post.PostGuid ?? string.Empty);
                        writer.WriteAttributeString("flag", post.Flag.ToString());
                        writer.WriteEndElement();
                    }
                    writer.WriteEndElement();
                }
                files.Add(path);
            }
            return files;
        }

        public void TransferToDevice(IDeviceConnectionInfo connection, string[] files, string folder, bool showProgress)
        {
            TransferToDevice(connection, files, folder, null, showProgress);
        }

        public void TransferToDevice(IDeviceConnectionInfo connection, string[] files, string folder, Func<CallResult, bool> completed, bool showProgress)
        {
            CallStatus status = CallStatus.Complete;
            foreach (string file in files ?? new string[0])
            {
                try
                {
                    string target = folder == null
                        ? GetDefaultFolderFromMediaType(connection, fileFormatManager.RetrieveFileMediaType(file) & ~EMediaType.Podcast, VolumeInfo.MainSD)
                        : DevicePath(connection, folder);
                    Directory.CreateDirectory(target);
                    File.Copy(file, Path.Combine(target, Path.GetFileName(file)), true);
                }
                catch (Exception)
                {
                    status = CallStatus.Fail;
                }
            }
            if (completed != null)
            {
                completed(new CallResult(status));
            }
        }

        // The stand-in overwrites files already on the device without asking.
        public void TransferToDevice(IDeviceConnectionInfo connection, string[] files, string folder, Func<CallResult, bool> completed, bool showProgress, UserFileOverwriteDialog overwriteDialog)
        {
            TransferToDevice(connection, files, folder, completed, showProgress);
        }

        public void Delete(IDeviceConnectionInfo connection, string path, Func<CallResult, bool> completed, Action<int> progress)
        {
            CallStatus status = CallStatus.Complete;
            try
            {
                string target = DevicePath(connection, path);
                if (Directory.Exists(target))
                {
                    Directory.Delete(target, true);
                }
                else
                {
                    File.Delete(target);
                }
            }
            catch (Exception)
            {
                status = CallStatus.Fail;
            }
            if (progress != null)
            {
                progress(100);
            }
            if (completed != null)
            {
                completed(new CallResult(status));
            }
        }

        // Paths on the device are under its drive folder; the plug-in joins them with '\'.
        private static string DevicePath(IDeviceConnectionInfo connection, string path)
        {
            string local = (path ?? string.Empty).Replace('\\', Path.DirectorySeparatorChar);
            return Path.IsPathRooted(local) ? local : Path.Combine(connection.Drive, local);
        }

        private static string FileName(string name)
        {
            foreach (char invalid in Path.GetInvalidFileNameChars())
            {
                name = name.Replace(invalid, '_');
            }
            return name;
        }
    }
}
