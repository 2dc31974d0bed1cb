/*
 * Tests the download path. A PodcastDownloadTask fetches an episode from TestServer and raises
 * progress and completion events, and a 404 ends the task with a WebException. PodcastMediaInfo
 * reports a read-only file. PodcastDownloadAgent turns down an address whose file type cannot be
 * told. Fetch wires a task's events before starting its WebClient and blocks until completion, so
 * each test can assert on the result synchronously.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using Evvinor.Interface.Multimedia.Metadata;
using Evvinor.Plugin.Podcast.Commands;
using Evvinor.Plugin.Podcast.Common;
using Evvinor.Plugin.Podcast.ViewModel;
using Xunit;

namespace Evvinor.Plugin.Podcast.Tests
{
    // The agent asks the main module for the metadata of a fetched file; this one knows none. It holds no channel list:
    // it finds the channel it is given (Existing) and keeps the feed task it is handed.
    internal class TestMainModule : IMainModule
    {
        /// <summary>
        /// Returned as is by CheckChannelExist; it stays null unless a test sets it.
        /// </summary>
        public PodcastChannelInfo Existing;
        /// <summary>
        /// Set by AsyncFeedRss so a test can read back the address that was fed.
        /// </summary>
        public PodcastFeedTask FeedTask;

        public AudioMetadata GetAudioMetaData(string filePath) { return new AudioMetadata(); }
        public VideoMetadata GetVideoMetaData(string filePath) { return new VideoMetadata(); }
        /// <summary>
        /// Members no test expects to be called throw, so an unexpected call fails the test instead
        /// of passing silently.
        /// </summary>
        public void SetPage(PageType page) { throw new NotSupportedException(); }
        public PageType GetPage() { throw new NotSupportedException(); }
        public void AddChannel(PodcastChannelInfo channelInfo) { throw new NotSupportedException(); }
        public ObservableCollection<PodcastChannelInfo> GetAllChannelCollection() { throw new NotSupportedException(); }
        public ObservableCollection<PodcastPostItem> GetDownloadCompletedPostCollection() { throw new NotSupportedException(); }
        public ObservableCollection<PodcastDownloadInfo> GetDownloadInfoCollection() { throw new NotSupportedException(); }
        public void SelectChannel(PodcastChannelInfo channelInfo) { throw new NotSupportedException(); }
        public void DeleteChannel(PodcastChannelInfo channelInfo, bool deleteDownloadedFile) { throw new NotSupportedException(); }
        public bool CheckGroupExist(string newGroupName) { throw new NotSupportedException(); }
        public bool CheckPostExist(PodcastChannelInfo channelInfo, string guid) { throw new NotSupportedException(); }
        public void AddGroup(PodcastGroupInfo groupInfo) { throw new NotSupportedException(); }
        public void DeleteGroup(PodcastGroupInfo groupInfo, bool deleteDownloadedFile) { throw new NotSupportedException(); }
        public void MainCommand(PodcastCommandArgs e) { throw new NotSupportedException(); }
        public void DownloadPost(PodcastPostItem postItem) { throw new NotSupportedException(); }
        public PodcastChannelInfo CheckChannelExist(string channelURL) { return Existing; }
        public void AsyncFeedRss(PodcastFeedTask feedTask) { FeedTask = feedTask; }
        public void UpdateUnreadPostCount(string channelURL) { throw new NotSupportedException(); }
    }

    // Under Mono the agent's completion handler (PodcastDownloadAgent.WebClient_DownloadFileAsyncCompleted) cannot be
    // compiled: it calls PopupHelper.MessageBoxPopup, which returns WPF's MessageBoxResult (TypeLoadException). So the
    // download itself is driven through PodcastDownloadTask, joined the way DownloadPostCore joins it.
    public class PodcastDownloadTests
    {
        /// <summary>
        /// Runs one download through a PodcastDownloadTask and returns its completion arguments.
        /// bytesReceived gets the last BytesReceived reported by a progress event. The handlers are
        /// attached before the transfer starts, so no event can be missed.
        /// </summary>
        private static AsyncCompletedEventArgs Fetch(string url, string path, out long bytesReceived)
        {
            PodcastDownloadTask task = new PodcastDownloadTask();
            PodcastPostItem post = PodcastDBHelperTests.NewPost("ep-1", url);
            AsyncCompletedEventArgs result = null;
            object from = null;
            // Stays -1 if no progress event arrives.
            long received = -1;
            // The completion event comes from another thread; this lets the test thread wait for
            // it.
            ManualResetEventSlim done = new ManualResetEventSlim();
            task.DownloadProgressChanged += (sender, e) => received = e.BytesReceived;
            task.DownloadFileCompleted += (sender, e) => { from = sender; result = e; done.Set(); };
            task.RestoreTask();
            task.DownloadFilePath = path;
            task.DownloadInfo = new PodcastDownloadInfo { PostInfo = post };
            // The task's own WebClient starts the transfer, and its events reach the handlers
            // above through the task.
            task.WebClient.DownloadFileAsync(new Uri(url), path);
            // The ten-second bound makes a missing completion fail with this message instead of
            // hanging the run.
            Assert.True(done.Wait(TimeSpan.FromSeconds(10)), "DownloadFileCompleted did not fire");
            // The completion event is raised with the task as sender, not with its WebClient.
            Assert.Same(task, from);
            bytesReceived = received;
            return result;
        }

        [Fact]
        public void TaskFetchesTheEpisodeAndReportsItsLength()
        {
            string folder;
            TestHost.Start(out folder);
            // 20000 bytes of 'a', compared byte for byte with the saved file below.
            byte[] body = Encoding.ASCII.GetBytes(new string('a', 20000));
            using (TestServer server = new TestServer("ep1.mp3", body))
            {
                string path = Path.Combine(folder, "ep1.mp3");
                long received;
                AsyncCompletedEventArgs e = Fetch(server.Url + "ep1.mp3", path, out received);
                Assert.Null(e.Error);
                Assert.False(e.Cancelled);
                Assert.Equal(body, File.ReadAllBytes(path));
                Assert.Equal(body.Length, received); // the agent stores this as Media.Length
            }
        }

        [Fact]
        public void ReadOnlyEpisodeFileIsReportedReadOnly()
        {
            string folder;
            TestHost.Start(out folder);
            // Under Mono a file keeps no Archive flag, but a dot name makes it Hidden: either is the second attribute.
            string path = Path.Combine(folder, ".ep1.mp3");
            File.WriteAllText(path, "");
            File.SetAttributes(path, FileAttributes.ReadOnly | FileAttributes.Archive);
            PodcastMediaInfo media = new PodcastMediaInfo { FilePath = path };
            // ReadOnly is set, so IsNotReadOnlyAttribute is false even with a second attribute
            // present.
            Assert.False(media.IsNotReadOnlyAttribute);
        }

        [Fact]
        public void MissingEpisodeEndsTheTaskWithAnError()
        {
            string folder;
            TestHost.Start(out folder);
            // Only ep1.mp3 is served, so the request for gone.mp3 below gets a 404.
            using (TestServer server = new TestServer("ep1.mp3", new byte[10]))
            {
                long received;
                AsyncCompletedEventArgs e = Fetch(server.Url + "gone.mp3", Path.Combine(folder, "gone.mp3"), out received);
                Assert.False(e.Cancelled);
                // The failure arrives in the completion arguments rather than as a thrown
                // exception, and Cancelled stays false.
                WebException error = Assert.IsType<WebException>(e.Error);
                // The WebException carries the HTTP response, whose status is the 404 that
                // TestServer set.
                Assert.Equal(HttpStatusCode.NotFound, ((HttpWebResponse)error.Response).StatusCode);
            }
        }

        [Fact]
        public void AgentRefusesAnEpisodeWhoseFileTypeCannotBeTold()
        {
            string folder;
            TestHost.Start(out folder);
            // The served path has no extension, although NewPost still gives the media the type
            // audio/mpeg.
            using (TestServer server = new TestServer("episode", new byte[10]))
            {
                PodcastPostItem post = PodcastDBHelperTests.NewPost("ep-1", server.Url + "episode");
                post.ChannelTitle = "Morning Show";
                PodcastDownloadInfo info = new PodcastDownloadInfo { PostInfo = post };
                PodcastDownloadAgent agent = new PodcastDownloadAgent(new TestMainModule());
                // DownloadPost returns synchronously here: the info is marked Error, the episode
                // stays NotDownloaded and no download is left running.
                agent.DownloadPost(info);
                Assert.Equal(PodcastDownloadStatus.Error, info.DownloadStatus);
                Assert.Equal(PodcastPostItemStatus.NotDownloaded, post.Status);
                Assert.False(agent.ExistDownloadingFile());
            }
        }
    }
}
