/*
 * Holds localized menu and message strings as static readonly fields, each read from the Res
 * resource class. Every value is read once, when the type is first initialized. Anything that
 * later changes what Res returns does not update these fields. Most fields map one-to-one to a
 * resource entry.
 */
namespace Evvinor.Plugin.Podcast.Common
{
    using System;

    internal class PodcastConstFactory
    {
        #region Menu String
        internal static readonly string ADDCHANNEL = Evvinor.Locale.Resources.Res.MNU_PodcastAddChannel;
        internal static readonly string ADDGROUP = Evvinor.Locale.Resources.Res.MNU_AddGroup;
        internal static readonly string COLUMNSETTING = Evvinor.Locale.Resources.Res.MNU_PodcastColumnSetting;
        internal static readonly string COLUMNINITIALIZATION = Evvinor.Locale.Resources.Res.MNU_InitializeColumn;
        internal static readonly string COLUMNWIDTHSETTING = Evvinor.Locale.Resources.Res.MNU_AutoRow;
        internal static readonly string CANCELSUBSCRIPTION = Evvinor.Locale.Resources.Res.MNU_PodcastCancelSubscription;
        /// <summary>
        /// Joins two resource strings with a newline, so the message shows as two lines.
        /// </summary>
        internal static readonly string CANCELSUBSCRIPTIONMESSAGE = Evvinor.Locale.Resources.Res.MSG_PodcastNotDeletedDownloadedPost + "\n" + Evvinor.Locale.Resources.Res.MSG_PodcastMessageCancelSubscription;
        internal static readonly string CHANNELINFO = Evvinor.Locale.Resources.Res.MNU_PodcastChannelProperties;
        internal static readonly string DOWNLOADSETTING = Evvinor.Locale.Resources.Res.MNU_PodcastDefaultDownloadSetting;
        internal static readonly string IMPORTCHANNELLIST = Evvinor.Locale.Resources.Res.MNU_PodcastImportChannelList;
        #endregion

        #region Menu String
        internal static readonly string SENDTODEVICETITLE = Evvinor.Locale.Resources.Res.MNU_TransferDevice;
        internal static readonly string LOCKFUNCTIONTITLE = Evvinor.Locale.Resources.Res.MNU_FunctionLock1;
        internal static readonly string ALLPOST = Evvinor.Locale.Resources.Res.MNU_PodcastAllPosts;
        internal static readonly string NEWITEMS = Evvinor.Locale.Resources.Res.MNU_PodcastNewItems;
        internal static readonly string NOTDOWNLOAD = Evvinor.Locale.Resources.Res.MSG_PodcastNotDownload;
        internal static readonly string TITLE = Evvinor.Locale.Resources.Res.MNU_Title;
        #endregion

        #region Messages
        internal static readonly string MESSAGE_GROUPNAME_NULL = Evvinor.Locale.Resources.Res.MSG_PodcastGroupNameNull;
        internal static readonly string WARNINGTITLE = Evvinor.Locale.Resources.Res.MNU_Notice;
        internal static readonly string MESSAGE_DOWNLOAD_POSTITEMCOUNTZERO = Evvinor.Locale.Resources.Res.MSG_PodcastDownloadPostItemZero;
        internal static readonly string MESSAGE_DELETE_CHANNELITEMCOUNTZERO = Evvinor.Locale.Resources.Res.MSG_PodcastDeleteChannelItemZero;
        internal static readonly string MESSAGE_DELETE_POSTITEMCOUNTZERO = Evvinor.Locale.Resources.Res.MSG_PodcastDeletePostItemZero;
        internal static readonly string MESSAGE_DELETE_POSTITEMCOUNTZERO1 = Evvinor.Locale.Resources.Res.MSG_PodcastDeletePostItemZero1;
        internal static readonly string MESSAGE_SENDDEVICE_CHANNELITEMCOUNTZERO = Evvinor.Locale.Resources.Res.MSG_PodcastSendDeviceChannelItemZero;
        internal static readonly string MESSAGE_SENDDEVICE_POSTITEMCOUNTZERO = Evvinor.Locale.Resources.Res.MSG_PodcastSendDevicePostItemZero;
        internal static readonly string MODIFYCHANNEL = Evvinor.Locale.Resources.Res.MNU_PodcastModifyChannel;
        internal static readonly string MESSAGE_ADDCHANNEL = Evvinor.Locale.Resources.Res.MSG_PodcastAddChannel;
        internal static readonly string MESSAGE_MODIFYCHANNEL = Evvinor.Locale.Resources.Res.MSG_PodcastModifyChannel;
        internal static readonly string MESSAGE_MODIFYCHANNELALERT = Evvinor.Locale.Resources.Res.MSG_PodcastModifyChannelAlert;

        #endregion
        #region String
        /// <summary>
        /// The text used for the no-group label, read once like the other fields.
        /// </summary>
        internal static readonly string NoGroup = Evvinor.Locale.Resources.Res.MNU_PodcastNoGroup;

        #endregion

        #region MessageString
        internal static readonly string MESSAGE_MESSAGECONNECTDEVICE = Evvinor.Locale.Resources.Res.MSG_PodcastConnectDevice;
        #endregion
    }
}
