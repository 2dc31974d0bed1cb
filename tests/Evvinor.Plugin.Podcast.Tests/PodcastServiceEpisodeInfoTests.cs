/*
 * Checks that PodcastServiceEpisodeInfo, given the Channel node of a service download message,
 * reads each attribute of the Episode child into a string property unchanged, dates and durations
 * included. A Channel with no Episode gives an empty title.
 */
using System.Xml;
using Xunit;

namespace Evvinor.Plugin.Podcast.Tests
{
    public class PodcastServiceEpisodeInfoTests
    {
        // The podcast service's one-click download message, as Podcast.OnReceivePluginMessage receives it.
        private static XmlNode ChannelNode(string episode)
        {
            XmlDocument message = new XmlDocument();
            message.LoadXml("<Podcast><Action IsEpisodeDownload=\"true\" IsSubscription=\"false\">"
                + "<Channel url=\"http://example.org/feed.xml\">" + episode + "</Channel></Action></Podcast>");
            // Returns the Channel node rather than the message root; PodcastServiceEpisodeInfo
            // looks for the Episode beneath it.
            return message.SelectSingleNode("Podcast/Action").SelectSingleNode("./Channel");
        }

        [Fact]
        public void EpisodeIsReadFromTheServiceMessage()
        {
            PodcastServiceEpisodeInfo info = new PodcastServiceEpisodeInfo(ChannelNode(
                "<Episode title=\"Episode 7\" url=\"http://example.org/ep7.mp3\" pubDate=\"Tue, 10 Jun 2003 04:00:00 GMT\" author=\"Anna\""
                + " type=\"audio/mpeg\" description=\"about it\" subTitle=\"sub\" duration=\"00:30:00\" summary=\"sum\"/>"));

            Assert.Equal("Episode 7", info.ServiceEpisodeTitle);
            Assert.Equal("http://example.org/ep7.mp3", info.ServiceEpisodeUrl);
            Assert.Equal("Tue, 10 Jun 2003 04:00:00 GMT", info.ServiceEpisodePubDate);
            Assert.Equal("Anna", info.ServiceEpisodeAuthor);
            Assert.Equal("audio/mpeg", info.ServiceEpisodeType);
            Assert.Equal("about it", info.ServiceEpisodeDescription);
            Assert.Equal("sub", info.ServiceEpisodeSubTitle);
            Assert.Equal("00:30:00", info.ServiceEpisodeDuration);
            Assert.Equal("sum", info.ServiceEpisodeSummary);

            // With no Episode element, the title is an empty string, not null.
            Assert.Equal("", new PodcastServiceEpisodeInfo(ChannelNode("")).ServiceEpisodeTitle);
        }
    }
}
