/*
 * Exercises how PodcastChannelInfo derives its state and totals from its episodes. ChannelState,
 * the download flags, the not-downloaded count and the total file length follow each episode's
 * Status and Media.Length as those change. A change to SubscriptChannel takes effect only after
 * UpdateChannelState is called. The tests also fix the order of precedence between Downloading,
 * Cancel, New and a feed error set by hand.
 */
using System.Collections.ObjectModel;
using Xunit;

namespace Evvinor.Plugin.Podcast.Tests
{
    public class PodcastChannelInfoTests
    {
        private static PodcastChannelInfo ChannelOf(params PodcastPostItem[] posts)
        {
            PodcastChannelInfo channel = new PodcastChannelInfo
            {
                ChannelItemCollection = new ObservableCollection<PodcastPostItem>(),
                SubscriptChannel = true,
            };
            foreach (PodcastPostItem post in posts)
            {
                channel.ChannelItemCollection.Add(post);
            }
            // Brings the derived values up to date with the episodes added above. The tests then
            // change Status without calling this again and expect the channel to follow.
            channel.UpdateChannelState();
            return channel;
        }

        private static PodcastPostItem Post(PodcastPostItemStatus status, long length)
        {
            PodcastPostItem post = new PodcastPostItem { Status = status };
            // Length is set on the episode's Media; the channel reads it for TotalFileLength once
            // the episode counts as downloaded.
            post.Media.Length = length;
            return post;
        }

        [Fact]
        public void ChannelFollowsItsEpisodesThroughADownload()
        {
            PodcastPostItem first = Post(PodcastPostItemStatus.NotDownloaded, 100);
            PodcastPostItem second = Post(PodcastPostItemStatus.NotDownloaded, 200);
            PodcastChannelInfo channel = ChannelOf(first, second);
            Assert.Equal(ChannelStatus.Normal, channel.ChannelState);
            Assert.Equal(2, channel.NotDownloadCount);
            Assert.True(channel.IsExistUpdatePostItem);
            Assert.False(channel.IsPlayEnabled);
            // Nothing is downloaded yet, so neither 100 nor 200 counts towards the size.
            Assert.Equal(0, channel.TotalFileLength);

            // The agent queues the episode, fetches it, marks it New and stores the fetched length.
            first.Status = PodcastPostItemStatus.DownloadStandby;
            // There is no UpdateChannelState call between the Status change and this assertion, so
            // the channel has to pick up each Status change on its own.
            Assert.Equal(ChannelStatus.Downloading, channel.ChannelState);
            Assert.True(channel.IsDownloading);
            first.Status = PodcastPostItemStatus.Downloading;
            Assert.True(channel.IsDownloading);
            first.Status = PodcastPostItemStatus.New;
            first.Media.Length = 150;
            // Once the episode is New, its 150 counts towards the size and the number left to
            // fetch drops from 2 to 1.
            Assert.Equal(ChannelStatus.New, channel.ChannelState);
            Assert.False(channel.IsDownloading);
            Assert.Equal(1, channel.NotDownloadCount);
            Assert.True(channel.IsPlayEnabled);
            Assert.Equal(150, channel.TotalFileLength);

            // Played, then the subscription is cancelled.
            first.Status = PodcastPostItemStatus.Default;
            Assert.Equal(ChannelStatus.Normal, channel.ChannelState);
            channel.SubscriptChannel = false;
            // Unlike a Status change, clearing SubscriptChannel needs this call before
            // ChannelState shows Cancel.
            channel.UpdateChannelState();
            Assert.Equal(ChannelStatus.Cancel, channel.ChannelState);
        }

        [Fact]
        public void ChannelStateAndTotalsFollowTheirRules()
        {
            // Only downloaded episodes (New, Default) count towards the size.
            PodcastChannelInfo channel = ChannelOf(Post(PodcastPostItemStatus.New, 1), Post(PodcastPostItemStatus.Default, 10),
                Post(PodcastPostItemStatus.NotDownloaded, 100), Post(PodcastPostItemStatus.Downloading, 1000), Post(PodcastPostItemStatus.DownloadStandby, 10000));
            // 1 + 10 = 11: the New and Default episodes count, while the 100, 1000 and 10000 of
            // the others are left out.
            Assert.Equal(11, channel.TotalFileLength);
            // The NotDownloaded, Downloading and DownloadStandby episodes make up the 3.
            Assert.Equal(3, channel.NotDownloadCount);

            // A download outranks a cancelled subscription, which outranks new episodes.
            Assert.Equal(ChannelStatus.Downloading, channel.ChannelState);
            channel.SubscriptChannel = false;
            channel.UpdateChannelState();
            // The state is still Downloading after the subscription is cleared and updated, so a
            // download outranks Cancel.
            Assert.Equal(ChannelStatus.Downloading, channel.ChannelState);
            PodcastChannelInfo cancelled = ChannelOf(Post(PodcastPostItemStatus.New, 1));
            cancelled.SubscriptChannel = false;
            cancelled.UpdateChannelState();
            // One New episode with a cleared subscription gives Cancel, so Cancel outranks New.
            Assert.Equal(ChannelStatus.Cancel, cancelled.ChannelState);

            // A feed error stays until something else is to be shown; with every episode downloaded there is nothing to fetch.
            PodcastChannelInfo broken = ChannelOf(Post(PodcastPostItemStatus.Default, 1));
            broken.ChannelState = ChannelStatus.InvalidRssError;
            broken.UpdateChannelState();
            // The only episode is Default, which gives UpdateChannelState nothing else to show, so
            // the error set by hand stays.
            Assert.Equal(ChannelStatus.InvalidRssError, broken.ChannelState);
            Assert.False(broken.IsExistUpdatePostItem);
        }

        [Fact]
        public void FreshChannelTakesItsRatingThenFollowsACollectionThatAlreadyHoldsEpisodes()
        {
            PodcastPostItem post = Post(PodcastPostItemStatus.NotDownloaded, 100);
            // Rating is set first, and the collection is assigned already holding its episode
            // instead of being filled after assignment.
            PodcastChannelInfo channel = new PodcastChannelInfo { Rating = 4, SubscriptChannel = true };
            channel.ChannelItemCollection = new ObservableCollection<PodcastPostItem> { post };

            post.Status = PodcastPostItemStatus.Downloading;
            // There is no UpdateChannelState call here; assigning a non-empty collection alone has
            // to make the channel follow that episode's Status.
            Assert.Equal(ChannelStatus.Downloading, channel.ChannelState);
        }
    }
}
