// Stand-in for the Evvinor host's podcast database: four tables of one DataSet, kept in an XML file that is read at start.
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using Evvinor.Common.Metadata;
using Evvinor.Interface.Database;
using Evvinor.Interface.Multimedia;
using Evvinor.Interface.Multimedia.Metadata;

namespace Evvinor.Host
{
    public class PodcastDB : IPodcastDB
    {
        public static readonly string DefaultFilePath = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Evvinor", "PodcastDB.xml");

        private readonly DataSet dataSet;
        private readonly object sync = new object();

        public PodcastDB(string filePath)
        {
            if (string.IsNullOrEmpty(filePath))
            {
                throw new ArgumentNullException("filePath");
            }
            FilePath = Path.GetFullPath(filePath);
            dataSet = CreateDataSet();
            if (File.Exists(FilePath))
            {
                dataSet.ReadXml(FilePath, XmlReadMode.IgnoreSchema);
                dataSet.AcceptChanges();
                foreach (DataTable table in dataSet.Tables)
                {
                    ContinueNumbering(table);
                }
            }
        }

        public string FilePath { get; private set; }

        public DataTable GroupsTable
        {
            get { return dataSet.Tables["Groups"]; }
        }

        public DataTable ChannelsTable
        {
            get { return dataSet.Tables["Channels"]; }
        }

        public DataTable PostsTable
        {
            get { return dataSet.Tables["Posts"]; }
        }

        public DataTable MediasTable
        {
            get { return dataSet.Tables["Medias"]; }
        }

        public DataTable GetTable(string tableName)
        {
            DataTable table = tableName == null ? null : dataSet.Tables[tableName];
            if (table == null)
            {
                throw new ArgumentException("No table named " + tableName + " in the podcast database.", "tableName");
            }
            return table;
        }

        // Commits the table's changes and saves the file. Answers the NID of the row inserted by this commit
        // (the given row if it is a new one, else the last new row of the table), or null when none was.
        public long? Commit(DataTable table, DataRow row)
        {
            lock (sync)
            {
                long? inserted = null;
                foreach (DataRow each in table.Rows)
                {
                    if (each.RowState == DataRowState.Added)
                    {
                        inserted = Convert.ToInt64(each["NID"]);
                    }
                }
                if (row != null && row.RowState == DataRowState.Added)
                {
                    inserted = Convert.ToInt64(row["NID"]);
                }
                table.AcceptChanges();
                Save();
                return inserted;
            }
        }

        public bool AddItem(IEnumerable<string> filePaths)
        {
            bool added = false;
            if (filePaths != null)
            {
                foreach (string filePath in filePaths)
                {
                    added |= AddItem(filePath);
                }
            }
            return added;
        }

        // A local media file becomes an episode (already downloaded, unread) of a channel standing for its folder.
        public bool AddItem(string filePath)
        {
            if (string.IsNullOrEmpty(filePath) || !File.Exists(filePath))
            {
                return false;
            }
            FileInfo file = new FileInfo(Path.GetFullPath(filePath));
            FileFormat format = new FileFormat();
            EMediaType type = format.RetrieveFileMediaType(file.FullName);
            if ((type & EMediaType.Podcast) != EMediaType.Podcast)
            {
                return false;
            }
            string guid = new Uri(file.FullName).AbsoluteUri;
            string channelUrl = new Uri(file.DirectoryName.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar).AbsoluteUri;
            string now = DateTime.UtcNow.ToString("r");

            lock (sync)
            {
                if (PostsTable.Rows.Find(guid) != null || MediasTable.Select("FilePath = '" + file.FullName.Replace("'", "''") + "'").Length > 0)
                {
                    return false;
                }
                if (ChannelsTable.Rows.Find(channelUrl) == null)
                {
                    DataRow channel = ChannelsTable.NewRow();
                    channel["ChannelURL"] = channelUrl;
                    channel["Title"] = string.IsNullOrEmpty(file.Directory.Name) ? file.DirectoryName : file.Directory.Name;
                    channel["Link"] = channelUrl;
                    channel["LastBuildDate"] = now;
                    channel["LastUpdateDate"] = now;
                    channel["SortOrder"] = ChannelsTable.Rows.Count;
                    ChannelsTable.Rows.Add(channel);
                }

                DataRow post = PostsTable.NewRow();
                post["Guid"] = guid;
                post["ChannelURL"] = channelUrl;
                post["Title"] = Path.GetFileNameWithoutExtension(file.Name);
                post["Link"] = guid;
                post["PublishDate"] = file.LastWriteTimeUtc.ToString("r");
                post["Status"] = "New";
                PostsTable.Rows.Add(post);

                DataRow media = MediasTable.NewRow();
                media["PostNID"] = post["NID"];
                media["Url"] = guid;
                media["Length"] = file.Length;
                media["FilePath"] = file.FullName;
                media["DetailMediaType"] = type.ToString();
                media["DetailMediaTypeString"] = format.GetMediaTypeString(file.FullName);
                media["DownloadDate"] = DateTime.Now;
                FillMetadata(media, file.FullName, type);
                MediasTable.Rows.Add(media);

                ChannelsTable.AcceptChanges();
                PostsTable.AcceptChanges();
                MediasTable.AcceptChanges();
                Save();
            }
            return true;
        }

        private static void FillMetadata(DataRow media, string filePath, EMediaType type)
        {
            MetadataManager metadataManager = new MetadataManager();
            string extension = Path.GetExtension(filePath).TrimStart('.').ToLowerInvariant();
            if ((type & EMediaType.Video) == EMediaType.Video)
            {
                media["Type"] = "video/" + extension;
                VideoMetadata video;
                if (metadataManager.GetVideoMetadata(filePath, out video))
                {
                    media["Duration"] = video.Duration;
                    media["BitRate"] = video.BitRate;
                    media["AudioCodec"] = video.AudioCodec;
                    media["VideoCodec"] = video.Codec;
                }
            }
            else
            {
                media["Type"] = extension == "mp3" ? "audio/mpeg" : "audio/" + extension;
                AudioMetadata audio;
                if (metadataManager.GetAudioMetadata(filePath, out audio))
                {
                    media["Duration"] = audio.Duration;
                    media["BitRate"] = audio.BitRate;
                    media["SamplingRate"] = audio.SamplingRate;
                    media["AudioCodec"] = audio.Codec;
                    media["DRMProperty"] = audio.DRMProperty.ToString();
                }
            }
        }

        private void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            dataSet.WriteXml(FilePath, XmlWriteMode.IgnoreSchema);
        }

        // After loading, new rows must get NIDs above those already in the file.
        private static void ContinueNumbering(DataTable table)
        {
            DataColumn nid = table.Columns["NID"];
            long next = 1;
            foreach (DataRow row in table.Rows)
            {
                next = Math.Max(next, Convert.ToInt64(row[nid]) + 1);
            }
            nid.AutoIncrementSeed = next;
        }

        private static DataSet CreateDataSet()
        {
            DataSet set = new DataSet("PodcastDB");

            DataTable groups = AddTable(set, "Groups");
            AddColumn(groups, "Name", typeof(string), null);
            AddColumn(groups, "Description", typeof(string), null);
            AddColumn(groups, "SortOrder", typeof(int), 0);
            groups.PrimaryKey = new[] { groups.Columns["Name"] };

            DataTable channels = AddTable(set, "Channels");
            foreach (string name in new[] { "ChannelURL", "Title", "Description", "Summary", "Link", "WebMaster",
                "LastBuildDate", "LastUpdateDate", "ImageURL", "Category", "LocalImagePath" })
            {
                AddColumn(channels, name, typeof(string), null);
            }
            AddColumn(channels, "GroupNID", typeof(long), -1L);
            AddColumn(channels, "Status", typeof(string), "Normal");
            AddColumn(channels, "SortOrder", typeof(int), 0);
            AddColumn(channels, "SubscriptChannel", typeof(bool), false);
            AddColumn(channels, "UseDefaultSetting", typeof(bool), false);
            AddColumn(channels, "MaintainedPostCount", typeof(int), 0);
            AddColumn(channels, "AutoDownloadPostCount", typeof(int), 0);
            channels.PrimaryKey = new[] { channels.Columns["ChannelURL"] };

            DataTable posts = AddTable(set, "Posts");
            foreach (string name in new[] { "Guid", "ChannelURL", "Title", "SubTitle", "Description", "Author",
                "Summary", "Keywords", "Link", "PublishDate" })
            {
                AddColumn(posts, name, typeof(string), null);
            }
            AddColumn(posts, "Rating", typeof(int), 0);
            AddColumn(posts, "Status", typeof(string), "NotDownloaded");
            posts.PrimaryKey = new[] { posts.Columns["Guid"] };
            // An episode without a guid is stored first and given its NID as guid after: until then its key is its NID.
            posts.ColumnChanging += (sender, e) =>
            {
                if (e.Column.ColumnName == "Guid" && string.IsNullOrEmpty(e.ProposedValue as string))
                {
                    e.ProposedValue = e.Row["NID"].ToString();
                }
            };

            DataTable medias = AddTable(set, "Medias");
            AddColumn(medias, "PostNID", typeof(long), -1L);
            foreach (string name in new[] { "Url", "Type", "FilePath", "DetailMediaTypeString", "AudioCodec", "VideoCodec" })
            {
                AddColumn(medias, name, typeof(string), null);
            }
            AddColumn(medias, "Length", typeof(long), 0L);
            AddColumn(medias, "Duration", typeof(int), 0);
            AddColumn(medias, "DetailMediaType", typeof(string), EMediaType.NONE.ToString());
            AddColumn(medias, "DRMProperty", typeof(string), EMediaProperty.None.ToString());
            AddColumn(medias, "BitRate", typeof(int), 0);
            AddColumn(medias, "SamplingRate", typeof(int), 0);
            AddColumn(medias, "DownloadDate", typeof(DateTime), DateTime.MinValue);
            AddColumn(medias, "LastPlayDate", typeof(DateTime), DateTime.MinValue);

            return set;
        }

        private static DataTable AddTable(DataSet set, string name)
        {
            DataTable table = set.Tables.Add(name);
            DataColumn nid = table.Columns.Add("NID", typeof(long));
            nid.AutoIncrement = true;
            nid.AutoIncrementSeed = 1;
            nid.AutoIncrementStep = 1;
            nid.Unique = true;
            return table;
        }

        private static void AddColumn(DataTable table, string name, Type type, object defaultValue)
        {
            DataColumn column = table.Columns.Add(name, type);
            if (defaultValue != null)
            {
                column.DefaultValue = defaultValue;
            }
        }
    }
}
