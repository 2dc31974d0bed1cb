/*
 * Translates podcast groups, channels, posts and media between their info objects and the rows of
 * the plugin host's podcast DataTables, and saves each change through the core database manager.
 * Each entity has a setter that copies object fields into a row and a reader that builds an object
 * back from a row, and both sides use the same column names and formats. Adds find duplicates
 * through the table's primary key, save the new row, then read SQLite's last_insert_rowid() back
 * into both the row and the caller's object. Post operations cascade to the media table through
 * PostNID, so adding, updating or deleting a post also touches its media rows. Status enums are
 * stored as fixed strings and dates as GMT strings.
 */
using System;
using System.Data;
using Evvinor.Interface.Database;
using Evvinor.Interface.Multimedia;

namespace Evvinor.Plugin.Podcast.Common
{
    class PodcastDBHelper
    {
        /// <summary>
        /// Re-read from the plugin host on every access, so each call works on whatever table set
        /// the host currently holds.
        /// </summary>
        private static IPodcastDB PodcastDBClient
        {
            get
            {
                return Podcast.Plugin.PluginHost.PodcastDB;
            }
        }

        /// <summary>
        /// Core database manager; every UpdateTable and scalar query in this class goes through it.
        /// </summary>
        private static IDBManager Manager
        {
            get
            {
                return Podcast.Plugin.PluginHost.CoreDBManager;
            }
        }

        #region Group 관련 Method
        
        /// <summary>
        /// Deletes the first group whose NID matches, then saves the groups table; returns false
        /// for a negative ID or when no row matches.
        /// </summary>
        public static bool DeleteGroup(long nID)
        {
            if (nID < 0)
                return false;

            DataTable oGroupTable = PodcastDBClient.GroupsTable;
            DataRow[] groupRow = oGroupTable.Select("NID=" + nID);
            if (groupRow != null && groupRow.Length > 0)
            {
                // Delete only marks the row as deleted, and the UpdateTable call that follows
                // writes that pending change to the database.
                groupRow[0].Delete();
                Manager.UpdateTable(oGroupTable.TableName);
                return true;
            }
            return false;
        }

        private static void SetGroupRowFromGroupInfo(ref DataRow row, PodcastGroupInfo groupInfo)
        {
            row["Name"] = groupInfo.Name;
            row["Description"] = groupInfo.Description;
            row["SortOrder"] = groupInfo.SortOrder;
        }

        /// <summary>
        /// Returns false only for a negative NID; when no row has that NID nothing is written and
        /// the result is still true.
        /// </summary>
        public static bool UpdateGroup(PodcastGroupInfo groupInfo)
        {
            if (groupInfo.NID < 0)
                return false;

            DataRow[] groupRow = PodcastDBClient.GroupsTable.Select("NID = " + groupInfo.NID);
            if (groupRow.Length > 0)
            {
                SetGroupRowFromGroupInfo(ref groupRow[0], groupInfo);
                Manager.UpdateTable(PodcastDBClient.GroupsTable.TableName);
            }

            return true;
        }

        /// <summary>
        /// Inserts a group unless a row with the same primary key as its name already exists; on
        /// success groupInfo.NID holds the new database ID.
        /// </summary>
        public static bool AddGroup(PodcastGroupInfo groupInfo)
        {
            DataTable oGroupTable = PodcastDBClient.GroupsTable;
            DataRow newRow = null;

            // Without a primary key, Rows.Find cannot run, so the duplicate check is skipped after
            // logging and the insert goes ahead.
            if (oGroupTable.PrimaryKey.Length <= 0)
            {
                Podcast.Plugin.PluginHost.EvvinorLogger.Log("[PodcastDBHelper] AddGroup PrimaryKey.Length <= 0");
            }
            else
            {
                // Rows.Find matches the name against the table's primary key; any hit means the
                // group exists, and false is returned without inserting.
                newRow = oGroupTable.Rows.Find(groupInfo.Name);

                if (newRow != null)
                {
                    return false;
                }
            }
            newRow = oGroupTable.NewRow();
            SetGroupRowFromGroupInfo(ref newRow, groupInfo);

            try
            {
                oGroupTable.Rows.Add(newRow);
                // The row has to be saved before last_insert_rowid() can report the ID the
                // database assigned to it.
                Manager.UpdateTable(oGroupTable.TableName, newRow);

                newRow["NID"] = Manager.CommandExecuteScalar("Select last_insert_rowid()");
                // Writes the generated ID back to the caller's object, so later UpdateGroup or
                // DeleteGroup calls can find the row by NID.
                groupInfo.NID = PodcastUtil.IntParse(newRow["NID"].ToString());
            }
            catch (Exception e)
            {
                // Any failure while adding, saving or reading the ID is logged and reported as
                // false, and groupInfo.NID is left unchanged.
                Podcast.Plugin.PluginHost.EvvinorLogger.Log("[PodcastDBHelper] AddGroup Failed");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Builds a group object from a row, parsing NID and SortOrder from their text; returns
        /// null for a null row.
        /// </summary>
        public static PodcastGroupInfo GetGroupInfoFromRow(DataRow row)
        {
            if (row == null)
                return null;

            if (row["Name"] != null)
            {
                return new PodcastGroupInfo
                {
                    Name = row["Name"].ToString(),
                    Description = row["Description"].ToString(),
                    NID = PodcastUtil.IntParse(row["NID"].ToString()),
                    SortOrder = PodcastUtil.IntParse(row["SortOrder"].ToString())
                };
            }
            else
            {
                return null;
            }
        }
        #endregion

        #region Channel 관련 Method
        /// <summary>
        /// Same pattern as DeleteGroup, on the channels table: removes the first row with that NID
        /// and saves it.
        /// </summary>
        public static bool DeleteChannel(long nID)
        {
            if (nID < 0)
                return false;

            DataTable oChannelTable = PodcastDBClient.ChannelsTable;
            DataRow[] rows = oChannelTable.Select("NID=" + nID);
            if (rows != null && rows.Length > 0)
            {
                rows[0].Delete();
                Manager.UpdateTable(oChannelTable.TableName);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Dates are stored as GMT strings and the status as a fixed name, matching what
        /// GetChannelInfoFromRow parses back.
        /// </summary>
        private static void SetChannelRowFromChannelInfo(ref DataRow row, PodcastChannelInfo channelInfo)
        {
            row["ChannelURL"] = channelInfo.ChannelURL;
            row["Title"] = channelInfo.Title;
            row["Description"] = channelInfo.Description;
            row["Summary"] = channelInfo.Summary;
            row["Link"] = channelInfo.Link;
            row["LastBuildDate"] = PodcastUtil.GetGMTStringFromLocalDateTime(channelInfo.LastBuildDate);
            row["LastUpdateDate"] = PodcastUtil.GetGMTStringFromLocalDateTime(channelInfo.LastUpdateDate);
            row["WebMaster"] = channelInfo.WebMaster;
            row["ImageURL"] = channelInfo.ImageUrl;
            row["GroupNID"] = channelInfo.GroupNID;
            row["Status"] = ChannelStatusFromEnum(channelInfo.ChannelState);
            row["SortOrder"] = channelInfo.SortOrder;
            row["SubscriptChannel"] = channelInfo.SubscriptChannel;
            row["UseDefaultSetting"] = channelInfo.UseDefaultSetting;
            row["MaintainedPostCount"] = channelInfo.MaintainedPostCount;
            row["AutoDownloadPostCount"] = channelInfo.AutoDownloadPostCount;
            row["Category"] = channelInfo.Category;
            row["LocalImagePath"] = channelInfo.LocalImagePath;
        }

        /// <summary>
        /// Inserts a channel keyed by its ChannelURL; a URL already in the table makes this return
        /// false, and on success channelInfo.NID holds the new ID.
        /// </summary>
        public static bool AddChannel(PodcastChannelInfo channelInfo)
        {
            DataTable oChannelTable = PodcastDBClient.ChannelsTable;
            DataRow newRow = null;

            if (oChannelTable.PrimaryKey.Length <= 0)
            {
                Podcast.Plugin.PluginHost.EvvinorLogger.Log("[PodcastDBHelper] AddChannel PrimaryKey.Length <= 0");
            }
            else
            {
                newRow = oChannelTable.Rows.Find(channelInfo.ChannelURL);

                if (newRow != null)
                {
                    return false;
                }
            }
            newRow = oChannelTable.NewRow();
            SetChannelRowFromChannelInfo(ref newRow, channelInfo);

            try
            {
                oChannelTable.Rows.Add(newRow);
                Manager.UpdateTable(oChannelTable.TableName, newRow);

                newRow["NID"] = Manager.CommandExecuteScalar("Select last_insert_rowid()");
                channelInfo.NID = PodcastUtil.IntParse(newRow["NID"].ToString());
            }
            catch (Exception e)
            {
                Podcast.Plugin.PluginHost.EvvinorLogger.Log("[PodcastDBHelper] AddChannel Failed");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Overwrites every mapped column of the channel row with the given NID; returns true even
        /// when no row matched, false only for a negative NID.
        /// </summary>
        public static bool UpdateChannel(PodcastChannelInfo channelInfo)
        {
            if (channelInfo.NID < 0)
                return false;

            DataRow[] row = PodcastDBClient.ChannelsTable.Select("NID = " + channelInfo.NID);
            if (row.Length > 0)
            {
                SetChannelRowFromChannelInfo(ref row[0], channelInfo);
                Manager.UpdateTable(PodcastDBClient.ChannelsTable.TableName);
            }

            return true;
        }

        /// <summary>
        /// Reverses SetChannelRowFromChannelInfo; bool.Parse accepts only strings such as "True" or
        /// "False", which is how the booleans written by the setter come back from ToString.
        /// </summary>
        public static PodcastChannelInfo GetChannelInfoFromRow(DataRow row)
        {
            if (row == null)
                return null;

            if (row["ChannelURL"] != null)
            {
                return new PodcastChannelInfo
                {
                    ChannelURL = row["ChannelURL"].ToString(),
                    Title = row["Title"].ToString(),
                    Description = row["Description"].ToString(),
                    Summary = row["Summary"].ToString(),
                    Link = row["Link"].ToString(),
                    LastBuildDate = PodcastUtil.GetLocalDateTimeFromRFCString(row["LastBuildDate"].ToString()),
                    LastUpdateDate = PodcastUtil.GetLocalDateTimeFromRFCString(row["LastUpdateDate"].ToString()),
                    WebMaster = row["WebMaster"].ToString(),
                    ImageUrl = row["ImageUrl"].ToString(),
                    GroupNID = PodcastUtil.IntParse(row["GroupNID"].ToString()),
                    ChannelState = ChannelStatusFromString(row["Status"].ToString()),
                    NID = PodcastUtil.IntParse(row["NID"].ToString()),
                    SortOrder = PodcastUtil.IntParse(row["SortOrder"].ToString()),
                    SubscriptChannel = bool.Parse(row["SubscriptChannel"].ToString()),
                    UseDefaultSetting = bool.Parse(row["UseDefaultSetting"].ToString()),
                    MaintainedPostCount = PodcastUtil.IntParse(row["MaintainedPostCount"].ToString()),
                    AutoDownloadPostCount = PodcastUtil.IntParse(row["AutoDownloadPostCount"].ToString()),
                    Category = row["Category"].ToString(),
                    LocalImagePath = row["LocalImagePath"].ToString(),
                };
            }
            else
            {
                return null;
            }
        }
        #endregion

        #region Post 관련 Method

        /// <summary>
        /// Deletes the post row, then every media row whose PostNID equals that post's NID.
        /// </summary>
        public static bool DeletePost(long nID)
        {
            if (nID < 0)
                return false;

            DataTable postTable = PodcastDBClient.PostsTable;
            DataRow[] row = postTable.Select("NID=" + nID);
            if (row != null && row.Length > 0)
            {
                row[0].Delete();
                Manager.UpdateTable(postTable.TableName);

                // The media rows refer to the post by its NID, so they are removed together with
                // the post.
                PodcastDBHelper.DeleteMediaInfo(nID);

                return true;
            }

            return false;
        }

        /// <summary>
        /// Status goes through PostStatusFromEnum and PublishDate is stored as a GMT string, the
        /// forms GetPostFromRow expects when reading back.
        /// </summary>
        private static void SetPostRowFromPostItem(ref DataRow row, PodcastPostItem postItem)
        {
            row["Guid"] = postItem.Guid;
            row["ChannelURL"] = postItem.ChannelURL;
            row["Title"] = postItem.Title;
            row["SubTitle"] = postItem.SubTitle;
            row["Description"] = postItem.Description;
            row["Author"] = postItem.Author;
            row["Summary"] = postItem.Summary;
            row["Keywords"] = postItem.Keywords;
            row["Link"] = postItem.Link;
            row["Rating"] = postItem.Rating;
            row["PublishDate"] = PodcastUtil.GetGMTStringFromLocalDateTime(postItem.PublishDate);
            row["Status"] = PostStatusFromEnum(postItem.Status);
        }

        /// <summary>
        /// Rewrites the post row and then its media row; postItem.Media is used here without a null
        /// check.
        /// </summary>
        public static bool UpdatePost(PodcastPostItem postItem)
        {
            if (postItem.NID < 0)
                return false;

            DataRow[] postRow = PodcastDBClient.PostsTable.Select("NID = " + postItem.NID);
            if (postRow.Length > 0)
            {
                SetPostRowFromPostItem(ref postRow[0], postItem);
                Manager.UpdateTable(PodcastDBClient.PostsTable.TableName);

                PodcastDBHelper.UpdateMediaInfo(postItem.Media);
            }

            return true;
        }

        /// <summary>
        /// Inserts a post keyed by Guid, then links its media to the new NID; addFront places the
        /// row first in the in-memory table rather than last.
        /// </summary>
        public static bool AddPost(PodcastPostItem postItem, bool addFront)
        {
            DataTable postTable = PodcastDBClient.PostsTable;
            DataRow newRow = null;

            if (postTable.PrimaryKey.Length <= 0)
            {
                Podcast.Plugin.PluginHost.EvvinorLogger.Log("[PodcastDBHelper] AddPost PrimaryKey.Length <= 0");
            }
            else
            {
                newRow = postTable.Rows.Find(postItem.Guid);

                if (newRow != null)
                {
                    return false;
                }
            }
            newRow = postTable.NewRow();
            // Each added post starts as NotDownloaded, whatever status the caller set.
            postItem.Status = PodcastPostItemStatus.NotDownloaded;
            SetPostRowFromPostItem(ref newRow, postItem);

            try
            {
                if (addFront)
                    postTable.Rows.InsertAt(newRow, 0);
                else
                    postTable.Rows.Add(newRow);

                // First save: it creates the database row, so last_insert_rowid() then returns its
                // ID.
                Manager.UpdateTable(postTable.TableName, newRow);

                object oNID = Manager.CommandExecuteScalar("Select last_insert_rowid()");
                newRow["NID"] = oNID;
                postItem.NID = PodcastUtil.IntParse(oNID.ToString());
                if (postItem.Guid == null || // guid is null or string.empty
                    postItem.Guid.Length == 0)
                {
                    // A post without a Guid would have no usable key for later Rows.Find checks;
                    // for example, NID 42 gives the Guid "42".
                    postItem.Guid = oNID.ToString(); // set NID as Guid
                    newRow["Guid"] = oNID.ToString();
                }
                // Second save, which writes the NID and any Guid filled in from it after the
                // insert.
                Manager.UpdateTable(postTable.TableName, newRow);
            }
            catch (Exception e)
            {
                Podcast.Plugin.PluginHost.EvvinorLogger.Log("[PodcastDBHelper] AddPost Failed");
                return false;
            }

            // Media can be linked only after the post has its ID; the result of AddMediaInfo is
            // not checked, so a media failure still leaves this returning true.
            postItem.Media.PostNID = postItem.NID;
            AddMediaInfo(postItem.Media);

            return true;
        }

        /// <summary>
        /// Builds a post from its row; the Media property is not filled here, and a null row gives
        /// null.
        /// </summary>
        public static PodcastPostItem GetPostFromRow(DataRow row)
        {
            if (row == null)
                return null;

            if (row["Guid"] != null)
            {
                var result = new PodcastPostItem
                {
                    Guid = row["Guid"].ToString(),
                    ChannelURL = row["ChannelURL"].ToString(),
                    Title = row["Title"].ToString(),
                    SubTitle = row["SubTitle"].ToString(),
                    Description = row["Description"].ToString(),
                    Author = row["Author"].ToString(),
                    Summary = row["Summary"].ToString(),
                    Keywords = row["Keywords"].ToString(),
                    Link = row["Link"].ToString(),
                    Rating = PodcastUtil.IntParse(row["Rating"].ToString()),
                    PublishDate = PodcastUtil.GetLocalDateTimeFromRFCString(row["PublishDate"].ToString()),
                    Status = PostStatusFromString(row["Status"].ToString()),
                    NID = PodcastUtil.IntParse(row["NID"].ToString()),
                };

                return result;
            }
            else
            {
                return null;
            }
        }
       
        #endregion

        #region Media 관련 Method
        /// <summary>
        /// Stores a media entry, or reuses an existing one with the same URL; returns true only
        /// when a new row was inserted.
        /// </summary>
        public static bool AddMediaInfo(PodcastMediaInfo mediaInfo)
        {
            DataTable mediaTable = PodcastDBClient.MediasTable;
            if (mediaInfo == null)
                return false;

            if (mediaInfo.Url == null)
                return false;

            // Linear scan, because URLs are not looked up through the table's key; the comparison
            // is exact and case-sensitive.
            foreach (DataRow row in mediaTable.Rows)
            {
                if (mediaInfo.Url.Equals(row["Url"].ToString()))
                {
                    // An existing URL is moved to the new post: its PostNID is rewritten and its
                    // NID copied into mediaInfo, but false is returned because no row was added.
                    row["PostNID"] = mediaInfo.PostNID;
                    Manager.UpdateTable(mediaTable.TableName, row);
                    mediaInfo.NID = PodcastUtil.IntParse(row["NID"].ToString());
                    return false;
                }
            }
            DataRow newRow = null;

            newRow = mediaTable.NewRow();
            SetMediaRowFromMediaInfo(ref newRow, mediaInfo);
            try
            {
                mediaTable.Rows.Add(newRow);
                Manager.UpdateTable(mediaTable.TableName, newRow);

                // Same sequence as the other adds: save first, then read the generated ID into
                // both the row and mediaInfo.
                object oNID = Manager.CommandExecuteScalar("Select last_insert_rowid()");
                newRow["NID"] = oNID;
                mediaInfo.NID = PodcastUtil.IntParse(oNID.ToString());
            }
            catch (Exception e)
            {
                Podcast.Plugin.PluginHost.EvvinorLogger.Log("[PodcastDBHelper] AddMedia Failed");
                return false;
            }
            return true;
        }



        /// <summary>
        /// Builds a media object from its row; Enum.Parse throws if DetailMediaType or DRMProperty
        /// holds a name that is not a member of its enum.
        /// </summary>
        public static PodcastMediaInfo GetMediaFromRow(DataRow row)
        {
            if (row == null)
                return null;

            if (row["PostNID"] != null)
            {
                var result = new PodcastMediaInfo
                {
                    NID = PodcastUtil.IntParse(row["NID"].ToString()),
                    PostNID = PodcastUtil.IntParse(row["PostNID"].ToString()),
                    Url = row["Url"].ToString(),
                    Length = PodcastUtil.IntParse(row["Length"].ToString()),
                    Type = row["Type"].ToString(),
                    FilePath = row["FilePath"].ToString(),
                    Duration = TimeSpan.FromSeconds(PodcastUtil.IntParse(row["Duration"].ToString())),
                    DetailMediaType = (EMediaType)Enum.Parse(typeof(EMediaType), row["DetailMediaType"].ToString()),
                    DetailMediaTypeString = row["DetailMediaTypeString"].ToString(),
                    DRMProperty = (EMediaProperty)Enum.Parse(typeof(EMediaProperty), row["DRMProperty"].ToString()),
                    BitRate = PodcastUtil.IntParse(row["BitRate"].ToString()),
                    SamplingRate = PodcastUtil.IntParse(row["SamplingRate"].ToString()),
                    AudioCodec = row["AudioCodec"].ToString(),
                    VideoCodec = row["VideoCodec"].ToString(),
                    DownloadDate = PodcastUtil.GetLocalDateTimeFromRFCString(row["DownloadDate"].ToString()),
                    LastPlayDate = PodcastUtil.GetLocalDateTimeFromRFCString(row["LastPlayDate"].ToString())
                };

                return result;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Duration is stored as a number of seconds and both enums by name, the forms
        /// GetMediaFromRow parses back.
        /// </summary>
        private static void SetMediaRowFromMediaInfo(ref DataRow row, PodcastMediaInfo mediaInfo)
        {
            row["PostNID"] = mediaInfo.PostNID;
            row["Url"] = mediaInfo.Url;
            row["Length"] = mediaInfo.Length;
            row["Type"] = mediaInfo.Type;
            row["Duration"] = mediaInfo.Duration.TotalSeconds;
            row["FilePath"] = mediaInfo.FilePath;
            row["DetailMediaType"] = mediaInfo.DetailMediaType.ToString();
            row["DetailMediaTypeString"] = mediaInfo.DetailMediaTypeString;
            row["DRMProperty"] = mediaInfo.DRMProperty.ToString();
            row["BitRate"] = mediaInfo.BitRate;
            row["SamplingRate"] = mediaInfo.SamplingRate;
            row["AudioCodec"] = mediaInfo.AudioCodec;
            row["VideoCodec"] = mediaInfo.VideoCodec;
            row["DownloadDate"] = PodcastUtil.GetGMTStringFromLocalDateTime(mediaInfo.DownloadDate);
            row["LastPlayDate"] = PodcastUtil.GetGMTStringFromLocalDateTime(mediaInfo.LastPlayDate);
        }

        /// <summary>
        /// Deletes every media row for the post, not only the first.
        /// </summary>
        public static bool DeleteMediaInfo(long postNID)
        {
            if (postNID < 0)
                return false;

            DataTable mediaTable = PodcastDBClient.MediasTable;
            DataRow[] row = mediaTable.Select("PostNID=" + postNID);
            // DataTable.Select returns an empty array rather than null, so this reports true even
            // when the post had no media rows.
            if (row != null)
            {
                foreach (DataRow mediaRow in row)
                {
                    mediaRow.Delete();
                }

                Manager.UpdateTable(mediaTable.TableName);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Updates the media row matching mediaInfo.NID, first correcting the MIME type from the
        /// downloaded file's real content.
        /// </summary>
        public static bool UpdateMediaInfo(PodcastMediaInfo mediaInfo)
        {
            if (mediaInfo.NID < 0)
                return false;

            DataRow[] mediaRow = PodcastDBClient.MediasTable.Select("NID = " + mediaInfo.NID);

            if (mediaRow.Length > 0)
            {
                //동영상으로 받는 경우가 있어서
                if (!string.IsNullOrEmpty(mediaInfo.FilePath))
                {
                    // The detected type of the local file decides the type: a file detected as
                    // audio but labelled "video/mp4" becomes "audio/mpeg", and the reverse case
                    // becomes "video/mpeg".
                    EMediaType media = Podcast.Plugin.PluginHost.FileFormatManager.RetrieveFileMediaType(mediaInfo.FilePath);
                    if (media.HasFlag(EMediaType.DetailAudio) &&
                        mediaInfo.Type.Contains("video"))
                    {
                        mediaInfo.Type = "audio/mpeg";
                    }
                    else if (media.HasFlag(EMediaType.DetailVideo) &&
                             mediaInfo.Type.Contains("audio"))
                    {
                        mediaInfo.Type = "video/mpeg";
                    }
                }
                // The corrected Type is written into both mediaInfo and the row, so the caller's
                // object matches what is saved.
                SetMediaRowFromMediaInfo(ref mediaRow[0], mediaInfo);
                Manager.UpdateTable(PodcastDBClient.MediasTable.TableName);
            }
            return true;
        }

        #endregion
        #region Helper for Enum Value & String
        /// <summary>
        /// Maps a post status to the string stored in the Status column; any value without a case
        /// is stored as "Default".
        /// </summary>
        private static String PostStatusFromEnum(PodcastPostItemStatus status)
        {
            switch (status)
            {
                case PodcastPostItemStatus.Default:
                    return "Default";                    
                case PodcastPostItemStatus.Downloading:
                    return "Downloading";
                case PodcastPostItemStatus.DownloadStandby:
                    return "DownloadStandby";
                case PodcastPostItemStatus.New:
                    return "New";
                case PodcastPostItemStatus.NotDownloaded:
                    return "NotDownloaded";
                default:
                    return "Default";
            }
        }

        /// <summary>
        /// Inverse of PostStatusFromEnum; an unknown or empty string reads back as Default.
        /// </summary>
        private static PodcastPostItemStatus PostStatusFromString(string postStatus)
        {
            switch (postStatus)
            {
                case "Default":
                    return PodcastPostItemStatus.Default;
                    
                case "Downloading":
                    return PodcastPostItemStatus.Downloading;
                    
                case "DownloadStandby":
                    return PodcastPostItemStatus.DownloadStandby;
                    
                case "New":
                    return PodcastPostItemStatus.New;
                    
                case "NotDownloaded":
                    return PodcastPostItemStatus.NotDownloaded;
                    
                default:
                    return PodcastPostItemStatus.Default;
                    
            }
        }

        /// <summary>
        /// Maps a channel status to its stored string; any value without a case is stored as
        /// "Normal".
        /// </summary>
        private static String ChannelStatusFromEnum(ChannelStatus status)
        {
            switch (status)
            {
                case ChannelStatus.Cancel:
                    return "Cancel";                    
                case ChannelStatus.Downloading:
                    return "Downloading";
                case ChannelStatus.Error:
                    return "Error";
                case ChannelStatus.InvalidRssError:
                    return "InvalidRssError";
                case ChannelStatus.NotPodcastError:
                    return "NotPodcastError";                
                case ChannelStatus.New:
                    return "New";
                case ChannelStatus.Normal:
                    return "Normal";
                default:
                    return "Normal";
            }
        }

        /// <summary>
        /// Inverse of ChannelStatusFromEnum; unrecognised text, including an empty column, reads
        /// back as Normal.
        /// </summary>
        private static ChannelStatus ChannelStatusFromString(string channelStatus)
        {            
            switch(channelStatus)
            {
                case "Cancel":
                    return ChannelStatus.Cancel;                    
                case "Downloading":
                    return ChannelStatus.Downloading;                    
                case "Error":
                    return ChannelStatus.Error;
                case "NotPodcastError":
                    return ChannelStatus.NotPodcastError;
                case "InvalidRssError":
                    return ChannelStatus.InvalidRssError;                
                case "New":
                    return ChannelStatus.New;                    
                case "Normal":
                    return ChannelStatus.Normal;                    
                default:
                    return ChannelStatus.Normal;                    
            }
        }
        #endregion

    }
}
