/*
 * Runs PodcastDBHelper against the data set of a PluginHost saved as PodcastDB.xml in a temporary
 * folder. Groups, channels, episodes and their media are added, read back through a second host
 * that reopens the file, updated and deleted. A second test checks that duplicate keys are
 * refused. NewChannel and NewPost build fully filled objects that other test classes reuse. The
 * helper reaches its tables through Podcast.Plugin, so replacing that with the reopened host
 * points every later call at the reopened data.
 */
using System;
using System.Collections.ObjectModel;
using System.Data;
using Evvinor.Host;
using Evvinor.Plugin.Podcast.Common;
using Xunit;

namespace Evvinor.Plugin.Podcast.Tests
{
    public class PodcastDBHelperTests
    {
        /// <summary>
        /// Fills every field the round trip checks. The Description carries markup so the test can
        /// see it stripped on the way back. groupNID is a stored group's NID, or -1 in tests that
        /// add no group.
        /// </summary>
        internal static PodcastChannelInfo NewChannel(string url, int groupNID)
        {
            return new PodcastChannelInfo
            {
                ChannelItemCollection = new ObservableCollection<PodcastPostItem>(),
                ChannelURL = url,
                Title = "Morning Show",
                Description = "Daily <b>news</b>",
                Summary = "summary",
                Link = "http://example.org/",
                WebMaster = "host@example.org",
                ImageUrl = "http://example.org/cover.jpg",
                Category = "News",
                LocalImagePath = "",
                GroupNID = groupNID,
                SortOrder = 3,
                SubscriptChannel = true,
                UseDefaultSetting = false,
                MaintainedPostCount = 20,
                AutoDownloadPostCount = 3,
                LastBuildDate = new DateTime(2026, 12, 1, 8, 30, 0, DateTimeKind.Local),
                LastUpdateDate = new DateTime(2026, 12, 2, 9, 0, 0, DateTimeKind.Local),
            };
        }

        /// <summary>
        /// guid becomes the episode's key in PostsTable, and a null guid is filled in by AddPost.
        /// The Media fields are set so that a media row is stored beside the post.
        /// </summary>
        internal static PodcastPostItem NewPost(string guid, string url)
        {
            PodcastPostItem post = new PodcastPostItem
            {
                Guid = guid,
                ChannelURL = "http://example.org/",
                Title = "Episode " + guid,
                SubTitle = "sub",
                Description = "about the episode",
                Author = "Anna",
                Summary = "sum",
                Keywords = "news",
                Link = "http://example.org/" + guid,
                Rating = 4,
                PublishDate = new DateTime(2026, 11, 30, 7, 0, 0, DateTimeKind.Local),
            };
            post.Media.Url = url;
            post.Media.Type = "audio/mpeg";
            post.Media.Length = 123456;
            post.Media.Duration = TimeSpan.FromSeconds(1800);
            return post;
        }

        [Fact]
        public void GroupChannelEpisodesAndMediaAreStoredReadBackUpdatedAndDeleted()
        {
            string folder;
            PluginHost host = TestHost.Start(out folder);

            PodcastGroupInfo group = new PodcastGroupInfo { Name = "Daily", Description = "every day", SortOrder = 1 };
            // AddGroup gives the group a NID, which the channel and the lookups below use.
            Assert.True(PodcastDBHelper.AddGroup(group));
            PodcastChannelInfo channel = NewChannel("http://example.org/feed.xml", group.NID);
            Assert.True(PodcastDBHelper.AddChannel(channel));
            PodcastPostItem first = NewPost("ep-1", "http://example.org/ep1.mp3");
            PodcastPostItem second = NewPost("ep-2", "http://example.org/ep2.mp3");
            Assert.True(PodcastDBHelper.AddPost(first, false));
            Assert.True(PodcastDBHelper.AddPost(second, false));
            PodcastPostItem noGuid = NewPost(null, "http://example.org/ep3.mp3");
            Assert.True(PodcastDBHelper.AddPost(noGuid, false));
            // With no guid given, AddPost stores the text of the new NID as the Guid, so the
            // episode can still be found by key further down.
            Assert.Equal(noGuid.NID.ToString(), noGuid.Guid);

            // Read back the way the channel list loads them, from a host that reopens the saved file.
            PluginHost reopened = new PluginHost(System.IO.Path.Combine(folder, "PodcastDB.xml"));
            // From here on, every PodcastDBHelper call, updates and deletes included, works on the
            // reopened host's tables.
            Podcast.Plugin = new TestPlugin(reopened);

            // Groups are found with a Select filter on NID. Channels are found by their primary
            // key, the URL, and posts by their Guid.
            PodcastGroupInfo groupBack = PodcastDBHelper.GetGroupInfoFromRow(reopened.PodcastDB.GroupsTable.Select("NID=" + group.NID)[0]);
            Assert.Equal("Daily", groupBack.Name);
            Assert.Equal("every day", groupBack.Description);
            Assert.Equal(1, groupBack.SortOrder);

            PodcastChannelInfo channelBack = PodcastDBHelper.GetChannelInfoFromRow(reopened.PodcastDB.ChannelsTable.Rows.Find(channel.ChannelURL));
            Assert.Equal(channel.NID, channelBack.NID);
            Assert.Equal("Morning Show", channelBack.Title);
            // The description loses its markup on the way back: <b>news</b> reads as news.
            Assert.Equal("Daily news", channelBack.Description);
            Assert.Equal("http://example.org/cover.jpg", channelBack.ImageUrl);
            Assert.Equal(group.NID, channelBack.GroupNID);
            Assert.Equal(3, channelBack.SortOrder);
            Assert.True(channelBack.SubscriptChannel);
            Assert.False(channelBack.UseDefaultSetting);
            Assert.Equal(20, channelBack.MaintainedPostCount);
            Assert.Equal(3, channelBack.AutoDownloadPostCount);
            Assert.Equal("News", channelBack.Category);
            Assert.Equal(channel.LastBuildDate, channelBack.LastBuildDate);
            Assert.Equal(channel.LastUpdateDate, channelBack.LastUpdateDate);

            // The title is Episode plus a null guid, which leaves a trailing space. The row is
            // found by the Guid that AddPost filled in.
            Assert.Equal("Episode ", reopened.PodcastDB.PostsTable.Rows.Find(noGuid.Guid)["Title"]);
            PodcastPostItem postBack = PodcastDBHelper.GetPostFromRow(reopened.PodcastDB.PostsTable.Rows.Find("ep-2"));
            Assert.Equal(second.NID, postBack.NID);
            Assert.Equal("Episode ep-2", postBack.Title);
            Assert.Equal("Anna", postBack.Author);
            Assert.Equal(4, postBack.Rating);
            Assert.Equal(second.PublishDate, postBack.PublishDate);
            // Status was never set on the post, and it reads back as NotDownloaded.
            Assert.Equal(PodcastPostItemStatus.NotDownloaded, postBack.Status);

            // Media live in their own table, linked to the post by PostNID; the second episode has
            // exactly one row.
            DataRow[] mediaRows = reopened.PodcastDB.MediasTable.Select("PostNID=" + second.NID);
            Assert.Single(mediaRows);
            PodcastMediaInfo mediaBack = PodcastDBHelper.GetMediaFromRow(mediaRows[0]);
            Assert.Equal("http://example.org/ep2.mp3", mediaBack.Url);
            Assert.Equal(123456, mediaBack.Length);
            Assert.Equal(TimeSpan.FromSeconds(1800), mediaBack.Duration);
            Assert.Equal("audio/mpeg", mediaBack.Type);

            // Update: the episode is downloaded and played, the channel renamed.
            postBack.Media = mediaBack;
            postBack.Status = PodcastPostItemStatus.Default;
            postBack.Media.FilePath = System.IO.Path.Combine(folder, "ep2.mp3");
            Assert.True(PodcastDBHelper.UpdatePost(postBack));
            channelBack.Title = "Evening Show";
            Assert.True(PodcastDBHelper.UpdateChannel(channelBack));
            // Status is stored as the enum member's name.
            Assert.Equal("Default", reopened.PodcastDB.PostsTable.Rows.Find("ep-2")["Status"]);
            Assert.Equal(postBack.Media.FilePath, reopened.PodcastDB.MediasTable.Select("PostNID=" + second.NID)[0]["FilePath"]);
            Assert.Equal("Evening Show", reopened.PodcastDB.ChannelsTable.Rows.Find(channel.ChannelURL)["Title"]);

            // Delete: the episode goes with its media, then the channel and the group.
            Assert.True(PodcastDBHelper.DeletePost(second.NID));
            Assert.Null(reopened.PodcastDB.PostsTable.Rows.Find("ep-2"));
            Assert.Empty(reopened.PodcastDB.MediasTable.Select("PostNID=" + second.NID));
            Assert.Single(reopened.PodcastDB.MediasTable.Select("PostNID=" + first.NID));
            Assert.True(PodcastDBHelper.DeleteChannel(channel.NID));
            Assert.True(PodcastDBHelper.DeleteGroup(group.NID));
            Assert.Null(reopened.PodcastDB.ChannelsTable.Rows.Find(channel.ChannelURL));
            Assert.Empty(reopened.PodcastDB.GroupsTable.Select("NID=" + group.NID));
        }

        /// <summary>
        /// Each Add is called twice with the same group name, channel URL or episode Guid. The
        /// second call returns false and adds no row, and the refused episode adds no media row
        /// either.
        /// </summary>
        [Fact]
        public void StoredChannelUrlGroupNameAndEpisodeGuidAreRefused()
        {
            string folder;
            PluginHost host = TestHost.Start(out folder);

            Assert.True(PodcastDBHelper.AddGroup(new PodcastGroupInfo { Name = "Daily", Description = "" }));
            Assert.False(PodcastDBHelper.AddGroup(new PodcastGroupInfo { Name = "Daily", Description = "" }));
            Assert.True(PodcastDBHelper.AddChannel(NewChannel("http://example.org/feed.xml", -1)));
            Assert.False(PodcastDBHelper.AddChannel(NewChannel("http://example.org/feed.xml", -1)));
            Assert.True(PodcastDBHelper.AddPost(NewPost("ep-1", "http://example.org/ep1.mp3"), false));
            Assert.False(PodcastDBHelper.AddPost(NewPost("ep-1", "http://example.org/ep1.mp3"), false));

            Assert.Equal(1, host.PodcastDB.GroupsTable.Rows.Count);
            Assert.Equal(1, host.PodcastDB.ChannelsTable.Rows.Count);
            Assert.Equal(1, host.PodcastDB.PostsTable.Rows.Count);
            Assert.Equal(1, host.PodcastDB.MediasTable.Rows.Count);
        }
    }
}
