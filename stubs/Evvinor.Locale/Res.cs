// Stand-in for the Evvinor host's string resources (Evvinor.Locale): one plain English text per name the plug-in uses.
namespace Evvinor.Locale.Resources
{
    public static class Res
    {
        public static string MNU_AddGroup { get { return "Add group"; } }
        public static string MNU_AllDownload { get { return "Download all"; } }
        public static string MNU_AutoRow { get { return "Auto fit columns"; } }
        public static string MNU_CancleGetAll { get { return "Cancel download"; } }
        public static string MNU_CheckboxText { get { return "Do not ask again"; } }
        public static string MNU_CnacelGetAll { get { return "Cancel all downloads"; } }
        public static string MNU_CnacelSubscriber { get { return "Cancel subscription"; } }
        public static string MNU_Copy { get { return "Copy"; } }
        public static string MNU_CopyPodcast { get { return "Copy"; } }
        public static string MNU_Delete { get { return "Delete"; } }
        public static string MNU_Description { get { return "Description"; } }
        public static string MNU_Deselect { get { return "Deselect"; } }
        public static string MNU_DeselectAll { get { return "Deselect all"; } }
        public static string MNU_DeselectedPodcast { get { return "Deselect"; } }
        public static string MNU_DownloadPodcast { get { return "Download"; } }
        public static string MNU_Edit { get { return "Edit"; } }
        public static string MNU_Error { get { return "Error"; } }
        public static string MNU_ExteriorMemory { get { return "External memory"; } }
        public static string MNU_File { get { return "File"; } }
        public static string MNU_FileInfo { get { return "Properties"; } }
        public static string MNU_FunctionLock1 { get { return "Locked function"; } }
        public static string MNU_Help { get { return "Help"; } }
        public static string MNU_Information { get { return "Information"; } }
        public static string MNU_InitializeColumn { get { return "Reset columns"; } }
        public static string MNU_InternalMemory { get { return "Internal memory"; } }
        public static string MNU_ListView { get { return "List view"; } }
        public static string MNU_MoveToPlayingPodcast { get { return "Go to playing podcast"; } }
        public static string MNU_NewEpisodNum { get { return "{0} new episode"; } }
        public static string MNU_NewEpisodNum_Multi { get { return "{0} new episodes"; } }
        public static string MNU_NewPodcast { get { return "New"; } }
        public static string MNU_NotDownloadPodcast { get { return "Not downloaded"; } }
        public static string MNU_Notice { get { return "Notice"; } }
        public static string MNU_OpneWindowsBrowser { get { return "Open in Windows Explorer"; } }
        public static string MNU_Paste { get { return "Paste"; } }
        public static string MNU_Pause { get { return "Pause"; } }
        public static string MNU_PlayBack { get { return "Play"; } }
        public static string MNU_PlayingTime { get { return "Playing time"; } }
        public static string MNU_Podcast { get { return "Podcast"; } }
        public static string MNU_PodcastAddChannel { get { return "Add podcast"; } }
        public static string MNU_PodcastAllPosts { get { return "All episodes"; } }
        public static string MNU_PodcastCancelSubscription { get { return "Cancel subscription"; } }
        public static string MNU_PodcastCategory { get { return "Category"; } }
        public static string MNU_PodcastChannelProperties { get { return "Podcast properties"; } }
        public static string MNU_PodcastColumnSetting { get { return "Column settings"; } }
        public static string MNU_PodcastCont { get { return "{0} episodes in {1} podcasts, {2}, {3}"; } }
        public static string MNU_PodcastCopyURL { get { return "Copy URL"; } }
        public static string MNU_PodcastDefaultDownloadSetting { get { return "Default download setting"; } }
        public static string MNU_PodcastDesc { get { return "Description"; } }
        public static string MNU_PodcastExportChannelList { get { return "Export podcast list"; } }
        public static string MNU_PodcastFileSize { get { return "File size"; } }
        public static string MNU_PodcastImportChannelList { get { return "Import podcast list"; } }
        public static string MNU_PodcastKind { get { return "Kind"; } }
        public static string MNU_PodcastMainTitle { get { return "Podcast"; } }
        public static string MNU_PodcastModifyChannel { get { return "Modify podcast"; } }
        public static string MNU_PodcastMultiEpisodInfo { get { return "Audio: {0}, Video: {1}"; } }
        public static string MNU_PodcastNewItems { get { return "Newest {0} episodes"; } }
        public static string MNU_PodcastNoGroup { get { return "No group"; } }
        public static string MNU_PodcastNum { get { return "{0} podcast"; } }
        public static string MNU_PodcastNumEpisod1 { get { return "{0} episode"; } }
        public static string MNU_PodcastNumEpisod1_Multi { get { return "{0} episodes"; } }
        public static string MNU_PodcastNum_Multi { get { return "{0} podcasts"; } }
        public static string MNU_PodcastSubscription { get { return "Subscribe"; } }
        public static string MNU_PodcastUpdate { get { return "Update"; } }
        public static string MNU_PodcastUpdateCancle { get { return "Cancel update"; } }
        public static string MNU_ReleaseDate { get { return "Release date"; } }
        public static string MNU_RippingInfo { get { return "Properties"; } }
        public static string MNU_SelectAll { get { return "Select all"; } }
        public static string MNU_ThumbnailView { get { return "Thumbnail view"; } }
        public static string MNU_Title { get { return "Title"; } }
        public static string MNU_TransferDevice { get { return "Send to device"; } }
        public static string MNU_UseDefaultSetting { get { return "Use default setting"; } }
        public static string MNU_View { get { return "View"; } }
        public static string MNU_WaitingEpisodNum { get { return "{0} episode not downloaded"; } }
        public static string MNU_WaitingEpisodNum_Multi { get { return "{0} episodes not downloaded"; } }
        public static string MNU_WindowsExplorer { get { return "Open in Windows Explorer"; } }
        public static string MSG_CancelAssignMusicInfo { get { return "Applying the properties was cancelled."; } }
        public static string MSG_CancelDownload { get { return "Download cancelled."; } }
        public static string MSG_CompleteAssignMusicInfo { get { return "The properties were applied."; } }
        public static string MSG_CompleteDownload { get { return "{0} downloads completed."; } }
        public static string MSG_DeleteEpisodatPC { get { return "Delete the selected episodes from this PC?"; } }
        public static string MSG_EpisodContentsInfo { get { return "{0} episodes, {1}, {2}"; } }
        public static string MSG_NewEpisod { get { return "{0} new episode"; } }
        public static string MSG_NewEpisod_Multi { get { return "{0} new episodes"; } }
        public static string MSG_PodcastAddChannel { get { return "Enter the address of the podcast to add."; } }
        public static string MSG_PodcastCancelDownload { get { return "Cancel the download?"; } }
        public static string MSG_PodcastCancelDownloadPost { get { return "Cancel downloading this episode?"; } }
        public static string MSG_PodcastConnectDevice { get { return "Connect a device."; } }
        public static string MSG_PodcastContentsInfo { get { return "{0} podcasts, {1}, {2}"; } }
        public static string MSG_PodcastDeleteChannelItemZero { get { return "No podcast is selected to delete."; } }
        public static string MSG_PodcastDeleteEpisod { get { return "Delete the selected podcasts and episodes?"; } }
        public static string MSG_PodcastDeleteGroup { get { return "Delete the selected group?"; } }
        public static string MSG_PodcastDeletePost { get { return "Delete {0} downloads from the list?"; } }
        public static string MSG_PodcastDeletePostItemZero { get { return "No episode is selected to delete."; } }
        public static string MSG_PodcastDeletePostItemZero1 { get { return "Select an episode to delete."; } }
        public static string MSG_PodcastDownloadAgain { get { return "The file is missing. Download it again?"; } }
        public static string MSG_PodcastDownloadPostItemZero { get { return "No episode is selected to download."; } }
        public static string MSG_PodcastErrorDeletedDownloadFile { get { return "The downloaded file could not be deleted."; } }
        public static string MSG_PodcastErrorDownloadEpisod { get { return "Downloading \"{0}\" failed."; } }
        public static string MSG_PodcastExistChannel { get { return "This podcast is already subscribed."; } }
        public static string MSG_PodcastExistGroup { get { return "A group of this name already exists."; } }
        public static string MSG_PodcastExportChannelListComplete { get { return "The podcast list was exported."; } }
        public static string MSG_PodcastGroupLengthExceed { get { return "No more groups can be added."; } }
        public static string MSG_PodcastGroupNameNull { get { return "Enter a group name."; } }
        public static string MSG_PodcastImportChannelListComplete { get { return "The podcast list was imported."; } }
        public static string MSG_PodcastImportChannelListCompleteWithoutExist { get { return "The podcast list was imported, except the podcasts already subscribed."; } }
        public static string MSG_PodcastInsertOrderName { get { return "Enter another name."; } }
        public static string MSG_PodcastMessageCancelSubscription { get { return "Cancel the subscription?"; } }
        public static string MSG_PodcastModifyChannel { get { return "Edit the address of the podcast."; } }
        public static string MSG_PodcastModifyChannelAlert { get { return "Changing the address replaces the podcast's episodes."; } }
        public static string MSG_PodcastNetworkError { get { return "The podcast could not be reached. Check the network and the address."; } }
        public static string MSG_PodcastNotDeletedDownloadedPost { get { return "Downloaded episodes are kept."; } }
        public static string MSG_PodcastNotDownload { get { return "Do not download"; } }
        public static string MSG_PodcastNotDownloadFile { get { return "Some episodes are not downloaded."; } }
        public static string MSG_PodcastNotPodcastChannel { get { return "This address is not a podcast."; } }
        public static string MSG_PodcastSendDeviceChannelItemZero { get { return "No podcast is selected to send."; } }
        public static string MSG_PodcastSendDeviceOnlyComplete { get { return "Only downloaded episodes are sent to the device."; } }
        public static string MSG_PodcastSendDevicePostItemZero { get { return "No downloaded episode is selected to send."; } }
        public static string MSG_PodcastWrongOPMLFile { get { return "\"{0}\" is not a valid OPML file."; } }
        public static string MSG_ProcessDownload { get { return "Downloading {0}"; } }
        public static string MSG_PropertiesApplying { get { return "Applying properties"; } }
        public static string MSG_UnitPiece { get { return ""; } }
    }
}
