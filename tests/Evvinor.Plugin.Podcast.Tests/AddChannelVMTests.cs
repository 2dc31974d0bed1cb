/*
 * Checks that AddChannelVM.Next still hands AsyncFeedRss a feed task for the typed address when
 * the main module already knows a channel at that address but it is no longer subscribed.
 */
using Evvinor.Plugin.Podcast.ViewModel;
using Xunit;

namespace Evvinor.Plugin.Podcast.Tests
{
    public class AddChannelVMTests
    {
        [Fact]
        public void AnUnsubscribedChannelCanBeAddedAgainByItsAddress()
        {
            string folder;
            TestHost.Start(out folder);
            PodcastChannelInfo channel = PodcastDBHelperTests.NewChannel("http://example.org/feed.xml", -1);
            // The stored channel is left unsubscribed, so the address matches a known channel that
            // the view model must still feed again.
            channel.SubscriptChannel = false;
            TestMainModule main = new TestMainModule { Existing = channel };

            new AddChannelVM(main) { URL = "http://example.org/feed.xml" }.Next();

            Assert.Equal("http://example.org/feed.xml", main.FeedTask.Url);
        }
    }
}
